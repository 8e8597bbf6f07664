/*
 * Plays each bottle in MainScene through the Game helpers and checks what using it does, judged by
 * the printed sound lines and by the state left on CameraScript, BottleStuff and scene objects.
 * Game.Open picks up the first object with a name and returns only what the following right-click
 * printed. Any later right-clicks in a test go through Game.Then with "rclick". Every test begins
 * with Start, which reloads the scene and clears the output, axes and quit flag through Game.Play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BottleTests
{
    /// <summary>
    /// Loads MainScene and lets 0.1 s of game time pass before the test acts, then returns the
    /// player's CameraScript so tests can read its fields directly.
    /// </summary>
    static CameraScript Start() { Game.Play("MainScene", "wait 0.1"); return Game.Player; }
    /// <summary>
    /// Game.One uses Single, so this throws unless exactly one object has the name.
    /// </summary>
    static BottleStuff Stuff(string name) { return Game.One(name).GetComponent<BottleStuff>(); }
    /// <summary>
    /// The main camera's transform is the hand: held objects are parented to it, which tests check
    /// with Assert.Same on the parent.
    /// </summary>
    static Transform Hand { get { return Game.One("Main Camera").transform; } }

    [Fact]
    public void AScrewCapFliesOffOnceAHingedLidTogglesAndABottleWithNoEffectIsThrown()
    {
        Start();
        var shampoo = Stuff("shampoo");
        // The cap is kept before opening because the open sets shampoo.cap to null while the cap
        // object stays in the scene, unparented and with a Rigidbody.
        var cap = shampoo.cap;
        // A bottle with no effect is opened and thrown on the same right-click, so both sound
        // lines come from one call.
        Assert.Equal("sound bottle open\nsound throw\n", Game.Open("shampoo"));
        Assert.Null(shampoo.cap);
        Assert.Null(cap.transform.parent);
        Assert.NotNull(cap.GetComponent<Rigidbody>());
        var ne = Stuff("nervous_energy");
        Game.Then("wait 0.2");
        Game.Open("nervous_energy");
        // The first use opens the hinged lid, so the open and closed lid models swap visibility.
        Assert.True(ne.open && ne.lidOpen.activeSelf && !ne.lidClosed.activeSelf);
        Game.Then("rclick");
        // A second right-click toggles the lid back.
        Assert.True(!ne.open && !ne.lidOpen.activeSelf && ne.lidClosed.activeSelf);
    }

    [Fact]
    public void EachBodyBoxShowsTheNextBodyPartUntilAllShowThenItIsThrown()
    {
        var cs = Start();
        // The first body box also starts the king music and prints the first part's number.
        Assert.Equal("sound bottle open\nsound king music\nsound king 1\n", Game.Open("body_box"));
        Assert.True(cs.bodyParts[0].activeSelf && !cs.bodyParts[1].activeSelf);
        // Both body_box objects are still in the scene after one use.
        Assert.Equal(2, Host.Find("body_box").Count);
        Game.Open("body_box");
        Assert.True(cs.bodyParts[1].activeSelf);
        // By the third use the test expects the output to end with a throw.
        Assert.EndsWith("sound throw\n", Game.Open("body_box"));
    }

    [Fact]
    public void ExfoliatePeelsOneMorePieceOfSkinEachTime()
    {
        var cs = Start();
        Game.Open("exfoliate");
        // Open gave one right-click and this gives a second, so two skin renderers turn exfoliated
        // while the third keeps the skin material, with 20 skin particles after the two peels.
        Game.Then("rclick");
        Assert.Equal(new[] { "exfoliated", "exfoliated", "skin" }, cs.skinObjects.Select(r => r.sharedMaterial.name));
        Assert.Equal(20, cs.skinParticles.particleCount);
    }

    [Fact]
    public void BiggererGrowsTheBottleAndTheTenthTimeExplodesAndFreesTheHand()
    {
        Start();
        Game.Open("biggerer");
        // Open counted as the first right-click and eight more make nine, so the scale is 1.1^9,
        // about 2.358, checked to three decimals.
        Game.Then(Enumerable.Repeat("rclick", 8).ToArray());
        Assert.Equal(System.Math.Pow(1.1, 9), Game.One("biggerer").transform.localScale.x, 3);
        // The tenth right-click explodes the bottle. After 1.1 s it is gone, one explosion clone
        // is left, and the empty hand can pick up the sponge.
        Game.Then("rclick", "wait 1.1");
        Assert.Empty(Host.Find("biggerer"));
        Assert.Single(Host.Find("explosion(Clone)"));
        Assert.Equal("sound pick up\n", Game.ClickAt("sponge"));
    }

    [Fact]
    public void NervousEnergyRaisesListlessnessAndStaysInTheHand()
    {
        var cs = Start();
        Game.Open("nervous_energy");
        Game.Then("rclick", "rclick");
        Assert.Equal(2, cs.animator.GetInteger("listlessness"));
        // This bottle is not thrown, so its parent is still the hand.
        Assert.Same(Hand, Game.One("nervous_energy").transform.parent);
    }

    [Fact]
    public void ResetHairReloadsTheSceneWithGravityAndStaticsReset()
    {
        var cs = Start();
        Game.Open("no_gravity");
        // The click throws the held bottle, and gravity stays flipped upward after it leaves the
        // hand.
        Game.Then("click");
        Assert.True(Physics.gravity.y > 0);
        Assert.Contains("scene MainScene\n", Game.Open("reset_hair"));
        // Unity's == reports the destroyed old CameraScript as null after the reload, while a new
        // player object exists.
        Assert.True(cs == null && Game.Player != null);
        // Gravity is back at -9.81 on y, so the flip does not survive the reload.
        Assert.Equal(-9.81f, Physics.gravity.y, 3);
    }

    [Fact]
    public void GreenGlobCopiesWhatItHits()
    {
        Start();
        Game.ClickAt("green_glob");
        // AimAt turns the head toward the sponge, and the right-click fires the glob. After 0.3 s
        // the hit has printed the glob sound and left a second sponge.
        Assert.Contains("sound glob\n", Game.Then(Game.AimAt(Game.One("sponge").transform.position), "rclick", "wait 0.3"));
        Assert.Equal(2, Host.Find("sponge").Count);
    }

    [Fact]
    public void SexyReflectionsPlaysTheOutsideShotThenGivesTheCameraAndBottleBack()
    {
        var cs = Start();
        Game.Open("sexy_reflections");
        // Right on opening, the player is marked busy and doorDongs shows.
        Assert.True(CameraScript.busy && cs.doorDongs.activeSelf);
        Game.Then("wait 1.4");
        // At 1.4 s the outside camera is live and the hand camera object is hidden.
        Assert.True(cs.outsidecam_live.activeSelf && !Hand.gameObject.activeSelf);
        Game.Then("wait 1.2");
        // By 2.6 s busy is cleared and the outside shot is over. The hand is back at Scenes.eye
        // with the bottle parented to it and closed.
        Assert.False(CameraScript.busy || cs.outsidecam_live.activeSelf);
        Assert.True(Hand.gameObject.activeSelf && cs.outsidecam_rt.GetComponent<Camera>().enabled);
        Assert.True((Hand.position - Scenes.eye).magnitude < 0.001f);
        Assert.Same(Hand, Game.One("sexy_reflections").transform.parent);
        Assert.False(Stuff("sexy_reflections").open);
    }

    [Fact]
    public void QuitBottleRaisesTheGooMovesAndFadesTheCameraAndQuits()
    {
        var cs = Start();
        Game.Open("quit_bottle");
        Game.Then("wait 5");
        // Five seconds in, the goo shows, layer 8 is in the hand camera's culling mask, and the
        // hand has moved to showerTop.
        Assert.True(cs.risingGoo.activeSelf && (Hand.GetComponent<Camera>().cullingMask & 1 << 8) != 0);
        Assert.True((Hand.position - cs.showerTop.position).magnitude < 0.01f);
        // Nothing prints up to 34.9 s and quit prints in the next second, so the quit falls
        // between 34.9 and 35.9 s after opening.
        Assert.Equal("", Game.Then("wait 29.9"));
        Assert.Equal("quit\n", Game.Then("wait 1"));
        Assert.True(Game.One("iTween Camera Fade").GetComponent<iTween>().alpha > 0.99f);
    }

    [Fact]
    public void PineappleBottleBreaksIntoAFullPineappleWhichSplitsIntoRings()
    {
        Start();
        Game.Open("pineapple_bottle");
        // Open's right-click broke the bottle into a full pineapple, and this click picks it up.
        Assert.Equal("sound pick up\n", Game.Then("click"));
        Assert.Same(Hand, Game.One("full_pineapple").transform.parent);
        // Right-clicking the held pineapple crushes it into three rings, each at world scale 0.13
        // on x.
        Assert.Equal("sound pineapple crush\n", Game.Then("rclick", "wait 0.1"));
        Assert.Empty(Host.Find("full_pineapple"));
        Assert.All(Host.Find("pineapple_ring"), r => Assert.Equal(0.13f, r.transform.lossyScale.x, 3));
        Assert.Equal(3, Host.Find("pineapple_ring").Count);
    }

    [Fact]
    public void SexyHairTogglesTheHairWhichHidesAfterItsTimeOut()
    {
        var cs = Start();
        Game.Open("sexy_hair");
        Assert.True(cs.sexyhair.activeSelf && Stuff("sexy_hair").particles.enableEmission);
        // The hair still shows at 4.9 s and is hidden by 5.1 s, so its timeout lies between them.
        Game.Then("wait 4.9");
        Assert.True(cs.sexyhair.activeSelf);
        Game.Then("wait 0.2");
        Assert.False(cs.sexyhair.activeSelf);
    }

    [Fact]
    public void NoGravityFlipsGravityAndHidesTheWaterAndASecondUseBringsBothBack()
    {
        var cs = Start();
        // The shower runs for a second first, so the base water is showing when gravity flips.
        Game.ClickAt("showerHandle");
        Game.Then("wait 1");
        Assert.Equal("sound bottle open\nsound gravity down\n", Game.Open("no_gravity"));
        Assert.True(Physics.gravity.y > 0 && !cs.showerBaseWater.activeSelf);
        // Hiding the water also sets its local y to waterYMin.
        Assert.Equal(cs.waterYMin, cs.showerBaseWater.transform.localPosition.y, 3);
        Assert.Equal("sound bottle open\nsound gravity up\n", Game.Then("rclick"));
        Assert.True(Physics.gravity.y < 0 && cs.showerBaseWater.activeSelf);
    }

    [Fact]
    public void ShowerSurpriseIsThrownWithFishInTheWaterAreaAndSpidersOutOfIt()
    {
        var cs = Start();
        Game.ClickAt("shower_surprise");
        // Thrown at the plughole, it lands in the water area. Fish emit first, and a second later
        // spiders emit while the fish stop.
        Assert.Contains("sound throw\n", Game.Then(Game.AimAt(Game.One("plughole").transform.position), "rclick", "wait 0.1"));
        Assert.True(cs.buoyancy.shower_surprise_fish.enableEmission && !cs.buoyancy.shower_surprise_spiders.enableEmission);
        Game.Then("wait 1");
        Assert.True(!cs.buoyancy.shower_surprise_fish.enableEmission && cs.buoyancy.shower_surprise_spiders.enableEmission);
    }

    [Fact]
    public void TheHarpoonPushesTheFirstBodyItHitsPlaysItsSoundAndHides()
    {
        var cs = Start();
        Game.ClickAt("harpoon_bottle");
        var sponge = Game.One("sponge").GetComponent<Rigidbody>();
        Assert.Equal("sound bottle open\nsound harpoon hit\n", Game.Then(Game.AimAt(sponge.transform.position), "rclick", "wait 0.3"));
        Assert.False(cs.harpoon.activeSelf);
        Assert.True(cs.harpoon.GetComponent<HarpoonRB>().ignore);
        // The sponge ends up moving faster than 3 units per second against the hand's forward
        // direction.
        Assert.True(Vector3.Dot(sponge.velocity, Hand.forward) < -3);
    }

    [Fact]
    public void HairCubedTogglesTheReflectionsWhoseMirrorsCycleOver40Seconds()
    {
        var cs = Start();
        Game.Open("hair_cubed");
        var mirrors = cs.reflections.GetComponent<MirrorBorderScript>().mirrors;
        Game.Then("wait 1");
        // One mirror shows after one second, all of them by 11 s and none by 41 s.
        Assert.Single(mirrors, m => m.activeSelf);
        Game.Then("wait 10");
        Assert.All(mirrors, m => Assert.True(m.activeSelf));
        Game.Then("wait 30");
        Assert.All(mirrors, m => Assert.False(m.activeSelf));
        Game.Then("rclick");
        Assert.False(cs.reflections.activeSelf);
    }

    [Fact]
    public void MidasTurnsThePlayerTheBottleAndWhatIsPickedUpLaterGold()
    {
        var cs = Start();
        Game.Open("midas_bottle");
        // Opening turns midas mode on, tags the bottle GOLD and puts goldMat on every skin
        // renderer.
        Assert.True(cs.midasMode);
        Assert.Equal("GOLD", Game.One("midas_bottle").tag);
        Assert.All(cs.skinObjects, r => Assert.Equal(cs.goldMat, r.sharedMaterial));
        // The bottle is thrown first so the hand is free. The sponge picked up next turns GOLD and
        // gets the metal physics material on its collider.
        Game.Then("click", "wait 0.3");
        Game.ClickAt("sponge");
        Assert.Equal("GOLD", Game.One("sponge").tag);
        Assert.Equal(cs.metalPM, Game.One("sponge").GetComponent<Collider>().material);
    }

    [Fact]
    public void HimOrHerSwapsTheMaleAndFemalePartsEachUse()
    {
        var cs = Start();
        Game.Open("him_or_her");
        // The first use hides the female parts and shows the male ones, and the next use swaps
        // them back.
        Assert.True(!cs.femaleBits[0].activeSelf && cs.maleBits[0].activeSelf);
        Game.Then("rclick");
        Assert.True(cs.femaleBits[0].activeSelf && !cs.maleBits[0].activeSelf);
    }
}
