/*
 * Drives the player in MainScene with mouse, axis, scroll, drag, click and key commands. It then
 * checks the camera rig, animator layers, held objects, shower, condensation texture and audio
 * state that result. Game.Then returns only what was printed during that call, so each sound is
 * checked against the command that caused it. Black and BlackAt read the condensation texture,
 * counting or testing pixels whose red channel is exactly zero.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Counts pixels whose red is exactly 0. A 64 by 64 texture with every pixel like that gives
    /// 4096.
    /// </summary>
    static int Black(Texture2D t) { return t.GetPixels().Count(p => p.r == 0); }
    /// <summary>
    /// GetPixels is row-major from the bottom row, so pixel (x, y) sits at y * width + x. For (25,
    /// 39) on a 64-wide texture that is index 2521.
    /// </summary>
    static bool BlackAt(Texture2D t, int x, int y) { return t.GetPixels()[y * t.width + x].r == 0; }

    [Fact]
    public void MouseLooksWithinLimitsHorizontalTurnsAndVerticalCrouches()
    {
        // The 100, -100 mouse move is clamped, so head yaw stops at 60 and neck pitch at 330, that
        // is -30.
        Game.Play("MainScene", "mouse 100 -100");
        var cs = Game.Player;
        Assert.Equal(60, cs.head.localEulerAngles.y, 2);
        Assert.Equal(330, cs.neck.localEulerAngles.x, 2);
        Game.Then("axis Horizontal 1", "wait 1", "axis Horizontal 0", "axis Vertical 1", "wait 0.5", "axis Vertical 0");
        // One second of Horizontal 1 turns the body 45 degrees.
        Assert.Equal(45, cs.bodyContainer.localEulerAngles.y, 1);
        // Turning the way the head already looks takes the head back by as much.
        Assert.Equal(15, cs.head.localEulerAngles.y, 1);
        // After half a second of Vertical 1, layer 1 is at full weight and layer 2 at 0.5, rounded
        // to three decimals.
        float[] weights = Enumerable.Range(0, 4).Select(i => cs.animator.GetLayerWeight(i)).ToArray();
        Assert.Equal(new[] { 0, 1, 0.5f, 0 }, weights.Select(w => (float)System.Math.Round(w, 3)));
    }

    [Fact]
    public void AFullCrouchDropsOnePoopAndTheFourthIsSeeded()
    {
        Game.Play("MainScene", "wait 0.1");
        // Two seconds of full crouch drop one poop, not one per frame.
        Assert.Equal("sound poop\n", Game.Then("axis Vertical 1", "wait 2"));
        string output = null;
        // Each loop stands up, then crouches again for 0.6 s to drop one more poop. Only the last
        // loop's output is kept, and that fourth poop is the seeded one.
        for (int i = 0; i < 3; i++) output = Game.Then("axis Vertical -1", "wait 0.5", "axis Vertical 1", "wait 0.6");
        Assert.Equal("sound poop seeded\n", output);
        Assert.All(new[] { "poop1", "poop2", "poop3", "poop_seeded" }, n => Assert.Single(Host.Find(n)));
        Game.Then("axis Vertical 0");
        // Right-clicking the held seeded poop replaces it with a broken clone.
        Game.ClickAt("poop_seeded");
        Assert.Equal("sound poop split\n", Game.Then("rclick", "wait 0.1"));
        Assert.Empty(Host.Find("poop_seeded"));
        Assert.Single(Host.Find("brokenpoop_seeded(Clone)"));
    }

    [Fact]
    public void AClickPicksUpTheWheelTurnsAndAClickThrowsButTheSoapJumps()
    {
        Game.Play("MainScene", "wait 0.1");
        Assert.Equal("sound pick up\n", Game.ClickAt("sponge"));
        var sponge = Game.One("sponge").transform;
        var cam = Camera.main.transform;
        Assert.Same(cam, sponge.parent);
        // A held object sits 0.6 units from the camera.
        Assert.Equal(0.6f, (sponge.position - cam.position).magnitude, 2);
        Vector3 before = sponge.up;
        Game.Then("scroll 1");
        Assert.True((sponge.up - before).magnitude > 0.01f);
        Assert.Equal("sound throw\n", Game.Then("click"));
        Assert.Null(sponge.parent);
        // A throw gives velocity 10 along the camera's forward, checked to whole units.
        Assert.Equal(10, Vector3.Dot(sponge.GetComponent<Rigidbody>().velocity, cam.forward), 0);
        // Clicking the soap does not pick it up; it stays unparented and is sent upward.
        Assert.Equal("sound soap\n", Game.ClickAt("soap"));
        Assert.Null(Game.One("soap").transform.parent);
        Assert.True(Game.One("soap").GetComponent<Rigidbody>().velocity.y > 0);
    }

    [Fact]
    public void TheHandleTurnsTheShowerOnAndOff()
    {
        Game.Play("MainScene", "wait 0.1");
        // Turning the shower on stops the drips and rotates the faucet to 330 degrees. Water and
        // steam start, and the glass has no black pixels yet.
        Assert.Equal("stop drips\nsound shower on\n", Game.ClickAt("showerHandle"));
        var cs = Game.Player;
        Assert.Equal(330, cs.faucet.transform.localEulerAngles.x, 1);
        Assert.True(Game.One("showerWater").GetComponent<ParticleSystem>().enableEmission);
        Assert.True(Game.One("steam").activeSelf);
        Assert.Equal(0, Black(cs.condensationTex));
        // The sign person appears between 29.8 and 30 s after the shower starts, with overflow
        // emitting.
        Game.Then("wait 29.8");
        Assert.False(cs.signPerson.activeSelf);
        Game.Then("wait 0.2");
        Assert.True(cs.signPerson.activeSelf);
        Assert.True(cs.overflow.enableEmission);
        // A plain click, still aimed at the handle, turns the shower off.
        Assert.Equal("sound drips\n", Game.Then("click"));
        Assert.Equal(0, cs.faucet.transform.localEulerAngles.x, 1);
        Assert.False(cs.overflow.enableEmission || Game.One("steam").activeSelf);
    }

    [Fact]
    public void DraggingOnTheFoggedGlassClearsThePixelUnderTheAimAndTheArmTouchesIt()
    {
        Game.Play("MainScene", "wait 0.1");
        Game.ClickAt("showerHandle");
        // With the shower on, a 0.1 drag aimed at this point turns exactly one pixel black, at
        // (25, 39). It also brings the arm tip tips[1] within 0.01 of the point.
        Game.Then(Game.AimAt(new Vector3(1.175f, 1.6f, 0.678f)), "drag 0.1");
        var cs = Game.Player;
        Assert.Equal(1, Black(cs.condensationTex));
        Assert.True(BlackAt(cs.condensationTex, 25, 39));
        Assert.True((cs.tips[1].transform.position - new Vector3(1.175f, 1.6f, 0.678f)).magnitude < 0.01f);
    }

    [Fact]
    public void PluggedTheWaterRisesAndOverflowsUnpluggedItDrainsPastAHairballAndHides()
    {
        Game.Play("MainScene", "wait 0.1");
        var cs = Game.Player;
        var water = cs.showerBaseWater.transform;
        Game.ClickAt("plughole_stopper");
        Assert.False(cs.plugged);
        // Throwing the held stopper into the plughole plays the plug sound and sets plugged.
        Assert.Equal("sound throw\nsound plug\n", Game.Then("click", "wait 0.3"));
        Assert.True(cs.plugged);
        Game.ClickAt("showerHandle");
        Game.Then("wait 3");
        // After 3 s of shower row 10 is black and row 50 is not. By 7 s all 4096 pixels are black,
        // with the water at waterYMax and overflowing.
        Assert.True(BlackAt(cs.condensationTex, 0, 10) && !BlackAt(cs.condensationTex, 0, 50));
        Game.Then("wait 4");
        Assert.True(water.localPosition.y >= cs.waterYMax && cs.overflow.enableEmission);
        Assert.Equal(64 * 64, Black(cs.condensationTex));
        Game.ClickAt("plughole_stopper");
        Game.Then("wait 0.5");
        // Pulling the stopper drops the water more than 0.4 in half a second, but the drain is
        // then blocked.
        Assert.True(water.localPosition.y < cs.waterYMax - 0.4f);
        Assert.True(cs.blocked);
        Game.ClickAt("showerHandle");
        // Picking up the hairball clears blocked.
        Game.ClickAt("hairball");
        Assert.False(cs.blocked);
        Game.ClickAt("showerHandle");
        // The half-second wait comes before a plain click, still aimed at the handle, turns it
        // off. Six more seconds hide the water.
        Game.Then("wait 0.5", "click");
        Assert.False(cs.handleActive);
        Game.Then("wait 6");
        Assert.False(water.gameObject.activeSelf);
    }

    [Fact]
    public void UnderTheWaterTheViewBlursTheSoundMufflesAndMidasModeEnds()
    {
        Game.Play("MainScene", "wait 0.1");
        Game.ClickAt("midas_bottle");
        // The midas bottle is opened and then thrown with a click, leaving midas mode on.
        Game.Then("rclick", "click");
        var cs = Game.Player;
        Assert.True(cs.midasMode);
        Game.ClickAt("showerHandle");
        string output = Game.Then("wait 7");
        // After 7 s of shower, midas mode ends before the underwater effects start. The mixer's
        // lpf then reads 15 and the reverb is Underwater.
        Assert.Equal("sound unmidas\nsound into water\n", output);
        Assert.True(cs.blur.enabled && cs.vortex.enabled && !cs.midasMode);
        Assert.Equal(cs.skinMat, cs.skinObjects[0].sharedMaterial);
        Assert.True(cs.amixer.GetFloat("lpf", out float lpf) && lpf == 15);
        Assert.Equal(AudioReverbPreset.Underwater, cs.reverbzone.reverbPreset);
        Game.ClickAt("plughole_stopper");
        // Within a second of clicking the stopper, blur and vortex are off, lpf is back to 22000
        // and the reverb is Bathroom.
        Assert.Equal("sound out of water\n", Game.Then("wait 1"));
        Assert.False(cs.blur.enabled || cs.vortex.enabled);
        Assert.True(cs.amixer.GetFloat("lpf", out lpf) && lpf == 22000);
        Assert.Equal(AudioReverbPreset.Bathroom, cs.reverbzone.reverbPreset);
    }

    [Fact]
    public void EscapeGoesBackToTheTitle()
    {
        Assert.EndsWith("scene TitleScene\n", Game.Play("MainScene", "key Escape"));
        Assert.Single(Host.Find("title"));
    }

    [Fact]
    public void RightClickSplitsAPoopBurstsAPooPieceAndThrowsAnythingElse()
    {
        Game.Play("MainScene", "axis Vertical 1", "wait 1.1", "axis Vertical 0");
        Game.ClickAt("poop1");
        // Right-clicking a held poop splits it into two poo_chunk objects.
        Assert.Equal("sound poop split\n", Game.Then("rclick", "wait 0.1"));
        Assert.Empty(Host.Find("poop1"));
        Assert.Equal(2, Host.Find("poo_chunk").Count);
        Game.Then("click");
        Assert.Same(Camera.main.transform, Host.Find("poo_chunk")[0].transform.parent);
        // Right-clicking a held chunk bursts it into 10 poop particles, leaving one chunk.
        Game.Then("rclick", "wait 0.1");
        Assert.Single(Host.Find("poo_chunk"));
        Assert.Equal(10, Game.Player.poopParticles.particleCount);
        Game.ClickAt("sponge");
        Assert.Equal("sound throw\n", Game.Then("rclick"));
    }
}
