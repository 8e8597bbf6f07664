/*
 * Checks the scene's trigger objects: floor hit sounds, crown slots, the ring target, the toilet,
 * the floating duck, and the bobbing and spinning decorations. ThrowAt aims with Game.AimAt,
 * clicks, and waits 0.3 s so the flight and landing print within the returned output. Rings makes
 * pineapple rings by opening the pineapple bottle, picking up the full pineapple and crushing it.
 */
using UnityEngine;
using Xunit;

public class SceneScriptTests
{
    static readonly Vector3 floor = new Vector3(0.5f, 0, 1.2f);

    /// <summary>Throws what is held at the point; returns what the throw and its flight printed.</summary>
    static string ThrowAt(Vector3 point) { return Game.Then(Game.AimAt(point), "click", "wait 0.3"); }
    /// <summary>
    /// The pickup's output is dropped, and only the throw and its flight are returned.
    /// </summary>
    static string ThrowAt(string thing, Vector3 point) { Game.ClickAt(thing); return ThrowAt(point); }
    static Vector3 At(string name) { return Game.One(name).transform.position; }

    static void Rings()
    {
        Game.Open("pineapple_bottle");
        // The click picks up the full pineapple, the right-click crushes it, and 0.1 s lets the
        // rings appear.
        Game.Then("click", "rclick", "wait 0.1");
    }

    [Fact]
    public void TheFloorSoundsAHitOrAPoopHitButNotAtFirstNorTwiceInATenthOfASecondNorInTheWater()
    {
        Game.Play("MainScene", "wait 0.1");
        // The first throw after loading plays no hit sound.
        Assert.Equal("sound throw\n", ThrowAt("sponge", floor));
        Game.Then("wait 1");
        Game.ClickAt("brush");
        Game.Then(Game.AimAt(floor), "click");
        // The brush lands first, and the shampoo's landing still prints exactly one hit line.
        Assert.Single(ThrowAt("shampoo", floor).Split('\n'), l => l == "sound hit");
        Game.Then("axis Vertical 1", "wait 1.1", "axis Vertical 0");
        // A poop landing plays the poop hit sound instead.
        Assert.EndsWith("sound poop hit\n", ThrowAt("poop1", floor));
        Game.ClickAt("showerHandle");
        Game.Then("wait 7");
        // After 7 s of shower the landing is in the water, so it is silent.
        Assert.Equal("sound throw\n", ThrowAt("body_box", floor));
        // The shared cooldown outlives a reload, but only by its tenth of a second.
        Game.Play("MainScene", "wait 1.1");
        Assert.EndsWith("sound hit\n", ThrowAt("sponge", floor));
    }

    [Fact]
    public void EachCrownSlotIsFilledOnceAndFillingThemAllLoadsGameOver()
    {
        Game.Play("MainScene", "wait 0.1");
        var slot = Game.One("crown_slot_1").GetComponent<Crown>();
        Rings();
        // The first ring in slot 1 shows its pineapple crown, not the poo crown. A second ring
        // there prints only the throw.
        Assert.Equal("sound throw\nsound crown pineapple\n", ThrowAt("pineapple_ring", At("crown_slot_1")));
        Assert.True(slot.crown.activeSelf && !slot.pooCrown.activeSelf);
        Assert.Equal("sound throw\n", ThrowAt("pineapple_ring", At("crown_slot_1")));
        Game.Then("axis Vertical 1", "wait 1.1", "axis Vertical 0");
        // A poop in slot 2 shows the poo crown, and with both slots filled GameOver loads.
        Assert.Equal("sound throw\nsound crown poo\nscene GameOver\n", ThrowAt("poop1", At("crown_slot_2")));
    }

    [Fact]
    public void AThrownRingShowsTheTargetsRingOnceAndGoldInMidasMode()
    {
        Game.Play("MainScene", "wait 0.1");
        var ring = Game.One("ring_target").GetComponent<PineappleRing>().ring;
        Rings();
        // The first ring on the target shows an untagged ring, and a second ring prints only the
        // throw.
        Assert.Equal("sound throw\nsound ring\n", ThrowAt("pineapple_ring", At("ring_target")));
        Assert.True(ring.activeSelf);
        Assert.Equal("Untagged", ring.tag);
        Assert.Equal("sound throw\n", ThrowAt("pineapple_ring", At("ring_target")));
        // After a reload with the midas bottle opened and thrown, the next ring hit shows a GOLD
        // ring.
        Game.Play("MainScene", "wait 0.1");
        Game.Open("midas_bottle");
        Game.Then("click", "wait 0.3");
        Rings();
        ThrowAt("pineapple_ring", At("ring_target"));
        Assert.Equal("GOLD", Game.One("ring").tag);
    }

    [Fact]
    public void TheToiletTakesASeedForAFlowerAPoopForARainbowAndOtherPooForASmallOne()
    {
        Game.Play("MainScene", "wait 0.1");
        // Four crouch-and-stand cycles drop poop1 to poop3 and the seeded poop. Opening the seeded
        // poop leaves a seed to throw.
        for (int i = 0; i < 4; i++) Game.Then("axis Vertical 1", "wait 1.1", "axis Vertical -1", "wait 0.5");
        Game.Then("axis Vertical 0");
        Game.Open("poop_seeded");
        var toilet = Game.One("toilet").GetComponent<ToiletTrigger>();
        // The seed grows the lotus flower and is used up. A poo chunk swaps it for the small
        // rainbow, and a whole poop swaps that for the full rainbow.
        Assert.Equal("sound throw\nsound lotus\n", ThrowAt("seed", At("toilet")));
        Assert.True(toilet.flower.activeSelf);
        Assert.Empty(Host.Find("seed"));
        Assert.Equal("sound throw\nsound small rainbow\n", ThrowAt("poo_chunk", At("toilet")));
        Assert.True(toilet.smallRainbow.activeSelf && !toilet.flower.activeSelf);
        Assert.Equal("sound throw\nsound rainbow\n", ThrowAt("poop1", At("toilet")));
        Assert.True(toilet.rainbow.activeSelf && !toilet.smallRainbow.activeSelf);
    }

    [Fact]
    public void TheDuckKeepsItsHeightAboveTheWaterAndGoesBackWhenTheWaterHides()
    {
        Game.Play("MainScene", "wait 0.1");
        Transform duck = Game.One("duck").transform, water = Game.Player.showerBaseWater.transform;
        float start = duck.position.y, above = start - water.position.y;
        Game.ClickAt("showerHandle");
        Game.Then("wait 2");
        // After 2 s of shower the duck has risen more than 1 unit yet keeps its starting height
        // above the water.
        Assert.Equal(above, duck.position.y - water.position.y, 3);
        Assert.True(duck.position.y > start + 1);
        Game.Open("no_gravity");
        Assert.Equal(start, duck.position.y, 3);
    }

    [Fact]
    public void DecorationsBobAndSpin()
    {
        Game.Play("MainScene", "wait 0.1");
        Transform bubble = Game.One("bubble").transform, fan = Game.One("fan").transform;
        float y = bubble.position.y, turn = fan.localEulerAngles.y;
        Game.Then("wait 0.5");
        Assert.NotEqual(y, bubble.position.y);
        // Half a second in, the bubble has moved but stays within 2.1 to 2.3. The fan has turned
        // 30 degrees, a rate of 60 degrees per second.
        Assert.InRange(bubble.position.y, 2.1f, 2.3f);
        Assert.Equal(turn + 30, fan.localEulerAngles.y, 2);
    }
}
