using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics, as a Unity player has one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads a scene as example/ builds it and plays the example's commands; returns what was printed.</summary>
public static class Game
{
    public static string Play(string scene, params string[] commands)
    {
        Scenes.Register();
        Host.quit = false;
        Host.axes.Clear();
        var output = new StringWriter();
        Host.Out = output;
        Host.Load(scene);
        return Then(commands);
    }

    /// <summary>Goes on playing the loaded scene.</summary>
    public static string Then(params string[] commands)
    {
        var output = (StringWriter)Host.Out;
        int start = output.GetStringBuilder().Length;
        Program.Run(new StringReader(string.Join("\n", commands)));
        return output.ToString().Substring(start);
    }

    public static GameObject One(string name) { return Host.Find(name).Single(); }
    public static CameraScript Player { get { return One("player").GetComponent<CameraScript>(); } }

    /// <summary>The mouse command that turns the head from where it looks now to aim at the point.</summary>
    public static string AimAt(Vector3 point)
    {
        var d = (point - Scenes.eye).normalized;
        float yaw = Mathf.Asin(d.x) * Mathf.Rad2Deg, pitch = Mathf.Atan2(-d.y, d.z) * Mathf.Rad2Deg;
        var cam = Player;
        float x = cam.head.localEulerAngles.y, y = cam.neck.localEulerAngles.x;
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", yaw - (x > 180 ? x - 360 : x), pitch - (y > 180 ? y - 360 : y));
    }

    /// <summary>Aims at the first object of that name and clicks: picks it up, or throws what is held at it.</summary>
    public static string ClickAt(string name) { return Then(AimAt(Host.Find(name)[0].transform.position), "click"); }

    /// <summary>Picks up the first object of that name and right-clicks it; returns what the right-click printed.</summary>
    public static string Open(string name)
    {
        ClickAt(name);
        return Then("rclick");
    }
}
