// Stand-in for the Unity player (UnityEngine): Host is the part that loads scenes and runs frames,
// which example/ drives; Time, Application, Input and Cursor are Unity's names for what the game
// reads of it. Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float step = 0.02f;
        public static System.IO.TextWriter Out = System.Console.Out;
        /// <summary>The scene builders by name; a builder makes the scene's objects and sets their fields.</summary>
        public static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        public static bool quit;
        /// <summary>The player's input for the next frame.</summary>
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        public static readonly bool[] buttons = new bool[2], buttonsDown = new bool[2];
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(float due, MonoBehaviour owner, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool building;
        internal static int frame, levelStart;
        static string pendingScene;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float at;
            public bool endOfFrame;

            /// <summary>Runs to the next yield; false once the coroutine has ended.</summary>
            public bool Step()
            {
                if (!body.MoveNext()) return false;
                endOfFrame = body.Current is WaitForEndOfFrame;
                at = Time.time + (body.Current is WaitForSeconds w ? w.seconds : step);
                return true;
            }
        }

        public static void Print(string line) { Out.WriteLine(line); }

        /// <summary>Drops the current scene and builds the named one; its scripts wake once the builder returns.</summary>
        public static void Load(string name)
        {
            foreach (var g in objects) Kill(g);
            objects.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); Physics.touching.Clear();
            pendingScene = null;
            levelStart = frame;
            building = true;
            scenes[name]();
            building = false;
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) Wake(g);
        }

        internal static void LoadAtFrameEnd(string name) { pendingScene = name; }

        /// <summary>Marks an object, and so its children, as a prefab: out of the scene, an original for Instantiate.</summary>
        public static void MakePrefab(GameObject g) { g.prefab = true; }

        /// <summary>The scene's objects of that name, active or not.</summary>
        public static List<GameObject> Find(string name) { return objects.Where(g => g.inScene && g.name == name).ToList(); }

        public static void Frame()
        {
            // One physics step runs at the start of every frame in this stub, unlike Unity, where
            // the number of fixed steps per frame depends on the elapsed time.
            Physics.Step();
            foreach (var b in Live()) if (!b.started) { b.started = true; Send(b, "Start"); }
            foreach (var b in Live()) if (b.started) Send(b, "Update");
            foreach (var i in invokes.Where(i => Time.time >= i.due - 1e-4f).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) Send(i.owner, i.method);
            }
            RunRoutines(false);
            foreach (var b in Live()) if (b.started) Send(b, "LateUpdate");
            RunRoutines(true);
            foreach (var o in destroyQueue.ToList())
            {
                if (o is GameObject g) { Kill(g); g.transform.parent?.children.Remove(g.transform); }
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            destroyQueue.Clear();
            objects.RemoveAll(g => g.destroyed);
            routines.RemoveAll(r => r.owner.destroyed);
            frame++;
            if (pendingScene != null) Load(pendingScene);
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToList())
            {
                if (r.endOfFrame != endOfFrame || (!endOfFrame && Time.time < r.at - 1e-4f) || !routines.Contains(r)) continue;
                if (!r.Step()) routines.Remove(r);
            }
        }

        /// <summary>The scripts of the live objects as they stand now, each checked again as it is reached.</summary>
        static IEnumerable<MonoBehaviour> Live()
        {
            return objects.Where(g => g.live).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()
                .Where(b => b.enabled && !b.destroyed && b.gameObject.live);
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (Transform t in g.transform) Kill(t.gameObject);
        }

        /// <summary>Calls a script's message or method by name, public or private; null when it has none.</summary>
        internal static object Send(MonoBehaviour target, string method, params object[] args)
        {
            if (target.destroyed || target.gameObject.destroyed) return null;
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length != args.Length) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
        }

        internal static void SendAll(GameObject g, string method, object arg)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Send(b, method, arg);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled) Send(b, "OnEnable");
        }

        /// <summary>Awake (the first time) and OnEnable for the scripts of a newly live object and its children.</summary>
        internal static void Wake(GameObject g)
        {
            if (!g.live) return;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Wake(b);
            foreach (Transform t in g.transform) Wake(t.gameObject);
        }

        /// <summary>Instantiate: copies the tree with every component's fields, pointing references inside it at the copies.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            bool was = building;
            building = true;
            var root = Copy(original, null, map);
            building = was;
            root.name = original.name + "(Clone)";
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(c);
                        if (v is Object o && map.TryGetValue(o, out var copy)) f.SetValue(c, copy);
                        else if (v is Object[] a && a.Any(e => e != null && map.ContainsKey(e)))
                        {
                            var b = (System.Array)a.Clone();
                            for (int i = 0; i < a.Length; i++) if (a[i] != null && map.TryGetValue(a[i], out var e)) b.SetValue(e, i);
                            f.SetValue(c, b);
                        }
                    }
            if (!building) Wake(root);
            return root;
        }

        static GameObject Copy(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(o.name) { tag = o.tag, layer = o.layer, isStatic = o.isStatic };
            g.SetActive(o.activeSelf);
            map[o] = g;
            map[o.transform] = g.transform;
            if (parent != null) g.transform.Attach(parent);
            g.transform.localPosition = o.transform.localPosition;
            g.transform.localRotation = o.transform.localRotation;
            g.transform.localScale = o.transform.localScale;
            foreach (var c in o.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var k = (Component)c.Copy();
                k.gameObject = g;
                if (k is MonoBehaviour b) b.awoken = b.started = false;
                g.components.Add(k);
                map[c] = k;
            }
            foreach (Transform t in o.transform) Copy(t.gameObject, g.transform, map);
            return g;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly step (0.02 s) in this stub, unlike Unity, where deltaTime is
        /// the measured length of the last frame. time and timeSinceLevelLoad are frame counts
        /// times that step.
        /// </summary>
        public static float deltaTime { get { return Host.step; } }
        public static float time { get { return Host.frame * Host.step; } }
        public static float timeSinceLevelLoad { get { return (Host.frame - Host.levelStart) * Host.step; } }
    }

    public static class Application
    {
        /// <summary>Prints "scene NAME"; the scene changes at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            Host.Print("scene " + name);
            Host.LoadAtFrameEnd(name);
        }

        public static void Quit()
        {
            // Here quitting prints "quit" and sets Host.quit, which stops Program.Run; Unity
            // closes the player instead.
            Host.Print("quit");
            Host.quit = true;
        }
    }

    /// <summary>
    /// Only Escape is defined, unlike Unity's KeyCode, which lists every key; any other name fails
    /// Enum.Parse.
    /// </summary>
    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Host.keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return Host.buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return Host.buttonsDown[button]; }
        /// <summary>
        /// An axis with no value gives 0 in this stub, unlike Unity, which throws ArgumentException
        /// for an axis name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return Host.axes.TryGetValue(axisName, out float v) ? v : 0; }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }
}
