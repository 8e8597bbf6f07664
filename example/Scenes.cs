// The game's three scenes, built in code in place of Unity's scene files: each object with its
// scripts and every inspector value they read. Art and sound are named placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds the title, game-over and main scenes as code. Register stores each builder in
/// Host.scenes, and Host.Load runs it. MainScene creates objects with Make, Thing and Particles,
/// then writes references and numbers into the CameraScript and other scripts before any of them
/// wake. Most placements come from Aim, relative to the eye point. Objects passed through Prefab
/// are templates that the game copies later.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The neck, head and main camera all sit at this point, so turning the neck or head pivots the
    /// view around the camera itself.
    /// </summary>
    public static readonly Vector3 eye = new Vector3(0, 1.6f, 0);

    public static void Register()
    {
        Host.scenes["TitleScene"] = Title;
        // The game-over scene is a single object carrying EndScript.
        Host.scenes["GameOver"] = () => Make("end").AddComponent<EndScript>();
        Host.scenes["MainScene"] = MainScene;
    }

    /// <summary>Where the player looks, at that distance, with the head turned by yaw and pitch (the neck pitches, the head yaws).</summary>
    static Vector3 Aim(float yaw, float pitch, float distance)
    {
        // Using Unity's convention that positive pitch looks down, Aim(0, 60, 1.6) gives (0,
        // -0.866, 0.5) × 1.6 + eye ≈ (0, 0.21, 0.8). Aim(-50, 0, 1) gives ≈ (-0.77, 1.6, 0.64).
        return eye + Quaternion.Euler(pitch, 0, 0) * (Quaternion.Euler(0, yaw, 0) * Vector3.forward) * distance;
    }

    static GameObject Make(string name, Vector3 position = default(Vector3), GameObject parent = null, int layer = 0)
    {
        var g = new GameObject(name) { layer = layer };
        if (parent != null) g.transform.parent = parent.transform;
        // The position is set after parenting, so it is a world position whatever the parent's
        // placement.
        g.transform.position = position;
        return g;
    }

    static GameObject Hidden(GameObject g) { g.SetActive(false); return g; }
    /// <summary>
    /// The object is returned so the call can wrap a Make or Thing inline and still be assigned to
    /// a field.
    /// </summary>
    static GameObject Prefab(GameObject g) { Host.MakePrefab(g); return g; }
    /// <summary>
    /// The clip carries only a name.
    /// </summary>
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static AudioSource Source(GameObject g, string clip)
    {
        var s = g.AddComponent<AudioSource>();
        s.clip = Clip(clip);
        return s;
    }

    static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false)
    {
        var c = g.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>A box with a body, lying still until something moves it.</summary>
    static GameObject Thing(string name, Vector3 position, float size, int layer = 12, GameObject parent = null)
    {
        var g = Make(name, position, parent, layer);
        Box(g, Vector3.one * size);
        g.AddComponent<Rigidbody>();
        return g;
    }

    static ParticleSystem Particles(string name, GameObject parent = null)
    {
        // The system starts at its parent's position with emission off, so nothing emits until a
        // script turns it on.
        var p = Make(name, parent == null ? Vector3.zero : parent.transform.position, parent).AddComponent<ParticleSystem>();
        p.gameObject.AddComponent<ParticleSystemRenderer>();
        p.enableEmission = false;
        return p;
    }

    static Renderer Skin(GameObject g, Material material)
    {
        var r = g.AddComponent<Renderer>();
        r.sharedMaterial = material;
        return r;
    }

    static GameObject[] Children(GameObject parent, string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Make(name, parent.transform.position, parent)).ToArray();
    }

    static void Title()
    {
        var start = Make("title").AddComponent<StartScript>();
        start.text = Make("text");
        start.doorClip = Source(Make("door"), "door");
    }

    /// <summary>The bottles and things on the shelf, seven a row; the README lists their head angles.</summary>
    static readonly string[] shelf = {
        "body_box", "body_box", "body_box", "exfoliate", "biggerer", "nervous_energy", "reset_hair",
        "green_glob", "sexy_reflections", "quit_bottle", "pineapple_bottle", "sexy_hair", "no_gravity", "shower_surprise",
        "harpoon_bottle", "hair_cubed", "midas_bottle", "him_or_her", "shampoo", "sponge", "brush" };
    /// <summary>
    /// Bottles named here get a single cap object; every other bottle gets a lid_closed and a
    /// lid_open pair.
    /// </summary>
    static readonly string[] screwCaps = { "shampoo", "quit_bottle", "pineapple_bottle", "shower_surprise", "green_glob", "harpoon_bottle" };

    static void MainScene()
    {
        // One Material instance becomes the sharedMaterial of every skin renderer below: body,
        // arms and all the bits.
        var skin = new Material { name = "skin" };
        var player = Make("player");
        var cs = player.AddComponent<CameraScript>();
        player.AddComponent<ScreenWipe>();
        // This AudioSource is given no clip here.
        cs.asource = player.AddComponent<AudioSource>();
        // One unit of the mouse axis turns the head one degree: 1 / mouseSensitivity 0.25.
        cs.movMultiplier = 4;
        cs.turnSpeed = 45;
        cs.holdDist = 0.6f;
        cs.unlidspeed = 100;
        cs.globForce = 500;
        cs.harpoonForce = 500;
        cs.rotSpeed = 90;

        var bodyContainer = Make("bodyContainer", Vector3.zero, player);
        cs.bodyContainer = bodyContainer.transform;
        var body = Make("body", new Vector3(0, 1, 0), bodyContainer);
        cs.animator = body.AddComponent<Animator>();
        cs.neck = Make("neck", eye, bodyContainer).transform;
        // The head is a child of the neck at the same point, and the camera is a child of the
        // head, so both rotations carry the view.
        cs.head = Make("head", eye, cs.neck.gameObject).transform;
        var camera = Make("Main Camera", eye, cs.head.gameObject);
        // Unity's Camera.main looks up a camera by this tag.
        camera.tag = "MainCamera";
        // Layer 8 (the rising goo) stays out of view until the quit bottle shows it.
        camera.AddComponent<Camera>().cullingMask = ~(1 << 8);
        cs.blur = camera.AddComponent<BlurOptimized>();
        cs.vortex = camera.AddComponent<Vortex>();
        // Blur and vortex start off.
        cs.blur.enabled = cs.vortex.enabled = false;
        cs.lpf = camera.AddComponent<AudioLowPassFilter>();
        cs.arms = new[] { Make("arm_left", new Vector3(-0.3f, 1.3f, 0.2f), bodyContainer), Make("arm_right", new Vector3(0.3f, 1.3f, 0.2f), bodyContainer) };
        // Each tip is offset 0.5 along +x from its arm, giving (0.2, 1.3, 0.2) and (0.8, 1.3,
        // 0.2).
        cs.tips = cs.arms.Select(a => Make(a.name + "_tip", a.transform.position + new Vector3(0.5f, 0, 0), a)).ToArray();
        cs.skinMat = skin;
        cs.goldMat = new Material { name = "gold" };
        cs.exfoliateMaterial = new Material { name = "exfoliated" };
        cs.metalPM = new PhysicMaterial { name = "metal" };
        cs.skinObjects = new[] { Skin(body, skin), Skin(cs.arms[0], skin), Skin(cs.arms[1], skin) };
        cs.maleBits = new[] { Hidden(Make("male_bits", new Vector3(0, 0.9f, 0.1f), body)) };
        cs.femaleBits = new[] { Make("female_bits", new Vector3(0, 0.9f, 0.1f), body) };
        // At the start the female bits are shown, while the male bits and both body parts are
        // hidden.
        cs.bodyParts = new[] { Hidden(Make("body_part_1", new Vector3(0, 1.2f, 0), body)), Hidden(Make("body_part_2", new Vector3(0, 0.5f, 0), body)) };
        foreach (var g in cs.maleBits.Concat(cs.femaleBits).Concat(cs.bodyParts)) Skin(g, skin);
        cs.kingsounds = new[] { Clip("king 1"), Clip("king 2") };
        cs.kingMusic = Clip("king music");
        cs.ambientMusic = Source(Make("ambient music"), "ambient");
        cs.attentionParticles = Particles("attention").gameObject;
        cs.attentionParticleCount = 30;
        cs.poopParticles = Particles("poop particles");
        cs.skinParticles = Particles("skin particles");
        cs.poopClip = Clip("poop");
        cs.poopClip2 = Clip("poop seeded");
        cs.poopSplitClip = Clip("poop split");
        cs.pickUpClip = Clip("pick up");
        cs.soapPickUp = Clip("soap");
        cs.throwClip = Clip("throw");
        cs.showerActivate = Clip("shower on");
        cs.unMidas = Clip("unmidas");
        cs.waterTransitionTo = Clip("into water");
        cs.waterTransitionFrom = Clip("out of water");
        cs.gravityUp = Clip("gravity up");
        cs.gravityDown = Clip("gravity down");
        cs.pineappleCrush = Clip("pineapple crush");
        cs.waterDrops = Source(Make("drips"), "drips");
        // The mixer starts with no values, so reading "lpf" fails and prints "unset" until
        // something sets it.
        cs.amixer = new AudioMixer { name = "mixer" };
        cs.reverbzone = Make("reverb").AddComponent<AudioReverbZone>();

        // The shower: the water's surface sits at the shower's height plus its local height, and the
        // volume below it is what CollisionSound mutes.
        var shower = Make("shower", new Vector3(0, 2, 0.8f));
        cs.faucet = Make("faucet", new Vector3(-1, 2.1f, 0.8f), shower);
        cs.showerTop = Make("showerTop", new Vector3(0.3f, 2.4f, 0.9f), shower).transform;
        cs.waterthings = new[] { Particles("showerWater", shower).gameObject, Hidden(Make("steam", shower.transform.position, shower)) };
        cs.waterSplashParticles = Particles("splash", shower);
        cs.overflow = Particles("overflow", shower);
        cs.showerBaseWater = Hidden(Make("showerBaseWater", Vector3.zero, shower));
        // The script has not woken yet, so waterYMin still holds the value CameraScript gives it
        // before Awake or Start.
        cs.showerBaseWater.transform.localPosition = new Vector3(0, cs.waterYMin, 0);
        var volume = Make("waterVolume", Vector3.zero, cs.showerBaseWater);
        // The box is 4 tall and centred 2 below the water object, so it spans local -4..0 and its
        // top is the water surface. When the water moves, the box moves with it.
        volume.transform.localPosition = new Vector3(0, -2, 0);
        var waterCube = Box(volume, new Vector3(2.4f, 4, 2.4f), true);
        // This trigger is not parented to the water, so it stays fixed at y -4..1 around the
        // shower.
        cs.waterArea = Box(Make("waterArea", new Vector3(0, -1.5f, 0.8f)), new Vector3(2.4f, 5, 2.4f), true);
        // 64×64 gives 4096 pixels, which show reports with its black count.
        cs.condensationTex = new Texture2D(64, 64) { name = "condensation" };
        Box(Make("showerGlass", new Vector3(1.2f, 1.3f, 1), null, 13), new Vector3(0.05f, 2.6f, 3));
        // The handle sits on layer 14 at about (-0.77, 1.6, 0.64), 50° to the left at eye height.
        Box(Make("showerHandle", Aim(-50, 0, 1), null, 14), Vector3.one * 0.15f);
        cs.signPerson = Hidden(Make("signPerson", new Vector3(-2, 1, 3)));

        var floor = Make("floor", new Vector3(0, -0.2f, 0.8f));
        floor.isStatic = true;
        Box(floor, new Vector3(3, 0.4f, 3));
        var floorSound = floor.AddComponent<CollisionSound>();
        floorSound.hitSource = Source(Make("hit sound"), "hit");
        floorSound.poopHitSource = Source(Make("poop hit sound"), "poop hit");
        floorSound.waterCube = waterCube;

        // The stopper starts in the plughole, which seats it on the first physics step.
        var seat = Aim(0, 60, 1.6f);
        // The seat is ≈ (0, 0.21, 0.8), so the hole is at ≈ (0, 0.08, 0.8). Its 0.6-tall trigger
        // spans about y -0.22..0.38 and so encloses the stopper placed at the seat.
        var plughole = Make("plughole", seat - new Vector3(0, 0.135f, 0));
        Box(plughole, new Vector3(0.4f, 0.6f, 0.4f), true);
        var plug = plughole.AddComponent<PlugHoleTrigger>();
        plug.camerascript = cs;
        plug.plugSound = Clip("plug");
        Thing("plughole_stopper", seat, 0.15f);
        cs.plugHoleTarget = Make("plugHoleTarget", seat);
        cs.hairballPrefab = Prefab(Thing("hairball", Vector3.zero, 0.12f));
        // The hairball template is kinematic, so its copies do not fall until something changes
        // that.
        cs.hairballPrefab.GetComponent<Rigidbody>().isKinematic = true;
        Thing("soap", Aim(-40, 30, 1.2f), 0.1f);
        cs.poopSpawn = Make("poopSpawn", Aim(20, 45, 1.2f));
        // Both poop templates use layer 14, the same as the handle.
        cs.poopPrefab = Prefab(Thing("poop", Vector3.zero, 0.15f, 14));
        cs.poop_seededPrefab = Prefab(Thing("poop_seeded", Vector3.zero, 0.15f, 14));
        cs.brokenpoop = Prefab(Make("brokenpoop"));
        cs.brokenpoop_seeded = Prefab(Make("brokenpoop_seeded"));
        // These children are added after Prefab marks the parent, and the mark covers its
        // children. So a broken poop holds two chunks, and a seeded one holds a seed and a chunk.
        Thing("poo_chunk", Vector3.zero, 0.08f, 14, cs.brokenpoop);
        Thing("poo_chunk", new Vector3(0, 0.15f, 0), 0.08f, 14, cs.brokenpoop);
        Thing("seed", Vector3.zero, 0.05f, 14, cs.brokenpoop_seeded);
        Thing("poo_chunk", new Vector3(0, 0.15f, 0), 0.08f, 14, cs.brokenpoop_seeded);

        // What the bottles' effects reach.
        cs.explosionPrefab = Prefab(Particles("explosion").gameObject);
        // The glob template uses layer 0, unlike the default of 12 for things.
        cs.greenGlobPrefab = Prefab(Thing("green_glob_blob", Vector3.zero, 0.05f, 0));
        cs.greenGlobPrefab.AddComponent<GreenGlob>().globClip = Clip("glob");
        cs.outsidecam_rt = Make("outsidecam_rt", new Vector3(2, 1.6f, 3));
        // Both outside cameras share the spot (2, 1.6, 3). The render camera starts disabled, and
        // the live one starts hidden with a 40° field of view.
        cs.outsidecam_rt.AddComponent<Camera>().enabled = false;
        cs.outsidecam_live = Hidden(Make("outsidecam_live", new Vector3(2, 1.6f, 3)));
        cs.outsidecam_live.AddComponent<Camera>().fieldOfView = 40;
        cs.doorDongs = Hidden(Make("doorDongs", new Vector3(0, 1, -2)));
        cs.risingGoo = Hidden(Make("risingGoo", new Vector3(0, -3, 0.8f)));
        cs.pineapplebottlebrokenprefab = Prefab(Make("pineapple_bottle_broken"));
        cs.pineapplePrefab = Prefab(Thing("pineapple", Vector3.zero, 0.2f));
        cs.splitPineapplePrefab = Prefab(Make("split_pineapple"));
        // The three rings are 1-unit boxes at y 0, 1.5 and -1.5 within the template, which sits at
        // the origin.
        foreach (float y in new[] { 0, 1.5f, -1.5f }) Thing("pineapple_ring", new Vector3(0, y, 0), 1, 12, cs.splitPineapplePrefab);
        cs.sexyhair = Hidden(Make("sexyhair", new Vector3(0, 1.8f, 0), player));
        cs.sexyhair.AddComponent<HairScale>().timeOut = 5;
        cs.reflections = Hidden(Make("reflections", new Vector3(0, 1.6f, 2)));
        cs.reflections.AddComponent<MirrorBorderScript>().mirrors = Children(cs.reflections, "mirror", 4);
        cs.harpoon = Hidden(Thing("harpoon", Vector3.zero, 0.1f, 0));
        cs.harpoon.AddComponent<TrailRenderer>();
        var harpoon = cs.harpoon.AddComponent<HarpoonRB>();
        // The harpoon's own force is 5, separate from cs.harpoonForce of 500.
        harpoon.force = 5;
        harpoon.soundSource = Source(Make("harpoon sound"), "harpoon hit");

        for (int i = 0; i < shelf.Length; i++)
        {
            // Index i goes to column i % 7 and row i / 7. For example, midas_bottle at 16 is
            // column 2, row 2, so it gets yaw -10 and pitch 24, one unit from the eye.
            var g = Thing(shelf[i], Aim(-30 + 10 * (i % 7), 12 * (i / 7), 1), 0.1f);
            // The last two entries, sponge and brush, stay plain things with no BottleStuff.
            if (i >= shelf.Length - 2) continue;
            var bs = g.AddComponent<BottleStuff>();
            bs.particles = Particles(g.name + " particles", g);
            bs.audio = Make("open sound", g.transform.position, g);
            Source(bs.audio, "bottle open");
            // Held, a bottle's local -x points where the player looks.
            bs.opening = Make("opening", g.transform.position + new Vector3(-0.15f, 0, 0), g);
            // A yaw of -90 turns the opening's forward from +z to -x, the side it is offset
            // toward.
            bs.opening.transform.localRotation = Quaternion.Euler(0, -90, 0);
            // The cap sits 0.06 above the bottle.
            if (screwCaps.Contains(g.name)) bs.cap = Make("cap", g.transform.position + new Vector3(0, 0.06f, 0), g);
            else
            {
                bs.lidClosed = Make("lid_closed", g.transform.position, g);
                bs.lidOpen = Hidden(Make("lid_open", g.transform.position, g));
            }
            // green_glob starts with count 1; every other bottle keeps the default of 0.
            if (g.name == "green_glob") bs.count = 1;
            if (g.name == "sexy_reflections")
            {
                // Both targets are free objects behind the eye, at z -1 and -0.5, and do not move
                // with the bottle.
                bs.initTarget = Make("initTarget", new Vector3(0, 1.6f, -1));
                bs.initTarget_zoomed = Make("initTarget_zoomed", new Vector3(0, 1.6f, -0.5f));
            }
            if (g.name == "harpoon_bottle")
            {
                bs.harpoonStartPos = Make("harpoonStartPos", g.transform.position + new Vector3(-0.3f, 0, 0), g);
                // A yaw of +90 turns this point's forward to +x.
                bs.harpoonStartPos.transform.localRotation = Quaternion.Euler(0, 90, 0);
                harpoon.harpoonSpawnPoint = bs.harpoonStartPos;
            }
            if (g.name == "shower_surprise")
            {
                cs.spiderBottle = g;
                cs.buoyancy = g.AddComponent<Buoyancy>();
                cs.buoyancy.shower_surprise_fish = Particles("fish", g);
                // The spiders are the bottle's own particle system; the fish get a new one.
                cs.buoyancy.shower_surprise_spiders = bs.particles;
            }
        }

        // The other scene scripts: two crown slots, a ring target, the toilet and the decorations.
        var crowns = new Crown[2];
        for (int i = 0; i < crowns.Length; i++)
        {
            // i = 0 gives yaw -15 and i = 1 gives yaw 0, both with pitch -20 (looking up). For i =
            // 1 that places the slot at ≈ (0, 2.28, 1.88).
            var slot = Make("crown_slot_" + (i + 1), Aim(-15 + 15 * i, -20, 2));
            Box(slot, Vector3.one * 0.4f);
            crowns[i] = slot.AddComponent<Crown>();
            crowns[i].crown = Hidden(Make("crown", slot.transform.position, slot));
            crowns[i].pooCrown = Hidden(Make("poo_crown", slot.transform.position, slot));
            crowns[i].crownClipPA = Clip("crown pineapple");
            crowns[i].crownClipPO = Clip("crown poo");
            // Both Crown scripts get the same array, so each can reach the other slot.
            crowns[i].crowns = crowns;
        }
        var target = Make("ring_target", Aim(15, -20, 2));
        Box(target, Vector3.one * 0.4f);
        var ringTarget = target.AddComponent<PineappleRing>();
        ringTarget.hitClip = Clip("ring");
        ringTarget.cs = cs;
        ringTarget.ring = Hidden(Make("ring", target.transform.position, target));
        var toilet = Make("toilet", Aim(-25, 40, 1.6f));
        Box(toilet, Vector3.one * 0.5f, true);
        var flush = toilet.AddComponent<ToiletTrigger>();
        flush.aSource = Source(toilet, "toilet");
        flush.rainbow1Clip = Clip("rainbow");
        flush.rainbow2Clip = Clip("small rainbow");
        flush.lotusToiletClip = Clip("lotus");
        flush.rainbow = Hidden(Make("rainbow", toilet.transform.position, toilet));
        flush.smallRainbow = Hidden(Make("smallRainbow", toilet.transform.position, toilet));
        flush.flower = Hidden(Make("flower", toilet.transform.position, toilet));
        // The duck starts well below the shower and follows showerBaseWater.
        Make("duck", new Vector3(0.6f, -3.6f, 1.2f)).AddComponent<TrackWater>().target = cs.showerBaseWater;
        var bubble = Make("bubble", new Vector3(-0.5f, 2.2f, 1.5f)).AddComponent<MoveAbout>();
        bubble.amount = 0.1f;
        bubble.speed = 2;
        Make("fan", new Vector3(0.5f, 2.4f, 1.5f)).AddComponent<RotateAbout>();
    }
}
