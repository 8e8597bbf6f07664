// The host's part: registers the game's scenes, loads the title and plays the player's input,
// one command a line from standard input, through the engine stand-in of stubs/.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays a script of player input against the scene the host has loaded. Main fills Host.scenes,
/// loads the title, then reads commands line by line. Each input command writes the Host's input
/// fields, runs one or more frames, and then clears whatever should last a single frame. The show
/// command prints objects and their components through reflection, and Text renders each value.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.Load("TitleScene");
        Run(Console.In);
    }

    /// <summary>Runs commands until the input ends, `quit` is read or the game quits.</summary>
    public static void Run(TextReader input)
    {
        string line;
        // The loop stops at the end of input, on a line that trims to "quit", or once Host.quit is
        // set, for example by Application.Quit during a frame.
        while (!Host.quit && (line = input.ReadLine()) != null && line.Trim() != "quit")
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line splits into no words, so it is skipped without running a frame.
            if (w.Length > 0) Do(w);
        }
    }

    /// <summary>
    /// Invariant culture means "0.5" parses the same whatever the machine's locale; a malformed
    /// number throws FormatException, and nothing here catches it.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Wait(float seconds)
    {
        // Seconds become whole frames, so "wait 1" at a 0.02 step runs 50 frames. Math.Round
        // rounds halves to even, so "wait 0.01" gives Round(0.5) = 0 and runs none.
        for (int i = (int)Math.Round(seconds / Host.step); i > 0 && !Host.quit; i--) Host.Frame();
    }

    /// <summary>One frame with the input that set puts in place, which is then taken away.</summary>
    static void Once(Action set)
    {
        set();
        Host.Frame();
        // Clearing right after the frame means a key or click is seen by exactly one frame, so
        // GetKeyDown and GetMouseButtonDown fire once.
        Host.keys.Clear(); Host.keysDown.Clear();
        Host.buttonsDown[0] = Host.buttonsDown[1] = Host.buttons[0] = Host.buttons[1] = false;
        Host.axes.Remove("Mouse X"); Host.axes.Remove("Mouse Y"); Host.axes.Remove("Mouse ScrollWheel");
    }

    static void Do(string[] w)
    {
        switch (w[0])
        {
            case "wait": Wait(F(w[1])); break;
            case "mouse": Once(() => { Host.axes["Mouse X"] = F(w[1]); Host.axes["Mouse Y"] = F(w[2]); }); break;
            // Unlike the mouse and scroll axes that Once removes, a value set with "axis" stays in
            // place for every later frame until it is set again.
            case "axis": Host.axes[w[1]] = F(w[2]); break;
            case "click": Once(() => Host.buttons[0] = Host.buttonsDown[0] = true); break;
            case "rclick": Once(() => Host.buttons[1] = Host.buttonsDown[1] = true); break;
            case "drag":
                // drag 0.5 runs 1 frame with the button down and pressed, then Wait(0.48) for 24
                // frames held, then Once's frame still held. The button reads released only from
                // the frame after that.
                Host.buttons[0] = Host.buttonsDown[0] = true;
                Host.Frame();
                Host.buttonsDown[0] = false;
                Wait(F(w[1]) - Host.step);
                Once(() => { });
                break;
            case "scroll": Once(() => Host.axes["Mouse ScrollWheel"] = F(w[1])); break;
            // An unknown key name makes Enum.Parse throw ArgumentException.
            case "key": Once(() => { var k = Enum.Parse<KeyCode>(w[1]); Host.keys.Add(k); Host.keysDown.Add(k); }); break;
            // Joining the remaining words gives back names that contain spaces, though runs of
            // spaces collapse into one.
            case "show": foreach (var g in Host.Find(string.Join(" ", w.Skip(1)))) Show(g); break;
            default: Host.Print("unknown command " + w[0]); break;
        }
    }

    static void Show(GameObject g)
    {
        var t = g.transform;
        Host.Print(string.Format("{0}: active {1}, position {2}, rotation {3}, scale {6}, tag {4}, parent {5}",
            g.name, g.activeSelf, t.position, t.rotation, g.tag, t.parent == null ? "none" : t.parent.name, t.lossyScale));
        foreach (var c in g.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            // Only properties declared on Component subclasses are listed, and indexers are
            // skipped. transform and gameObject are left out so the object is not printed again.
            var values = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + " " + Text(f.GetValue(c)))
                .Concat(c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.DeclaringType.IsSubclassOf(typeof(Component)) && p.GetIndexParameters().Length == 0 && p.Name != "transform" && p.Name != "gameObject")
                    .Select(p => p.Name + " " + Text(p.GetValue(c))));
            // The first four layer weights and the "listlessness" integer are animator state, not
            // fields, so they are read explicitly.
            if (c is Animator a) values = values.Append("layer weights " + string.Join(" ", Enumerable.Range(0, 4).Select(i => a.GetLayerWeight(i)))).Append("listlessness " + a.GetInteger("listlessness"));
            Host.Print("  " + c.GetType().Name + ": " + string.Join(", ", values));
        }
    }

    static string Text(object v)
    {
        if (v == null) return "null";
        // A texture is summarized by its size and its count of pure black pixels; alpha is
        // ignored.
        if (v is Texture2D tex) return string.Format("{0}x{1} with {2} black", tex.width, tex.height, tex.GetPixels().Count(p => p.r == 0 && p.g == 0 && p.b == 0));
        if (v is UnityEngine.Audio.AudioMixer m) return "lpf " + (m.GetFloat("lpf", out float lpf) ? lpf.ToString() : "unset");
        // This second check uses the Object's own comparison, so an object that compares equal to
        // null prints "null" rather than a name.
        if (v is UnityEngine.Object o) return o == null ? "null" : o.name;
        // A string is itself IEnumerable, so it is excluded here and printed whole rather than as
        // characters.
        if (v is IEnumerable e && !(v is string)) return "[" + string.Join(", ", e.Cast<object>().Select(Text)) + "]";
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
