// Stands in for Unity's player loop and Time; Host is the stand-in's own (host-side) control of it.
//
// Host-side API (not Unity's):
//   Host.Step()                  one frame: time advances 1/30 s (times Time.timeScale); Start for new components,
//                                Update, coroutine resumes (null, WaitForSeconds, WaitUntil, Coroutine, WWW...),
//                                LateUpdate, WaitForEndOfFrame resumes, then due Destroy calls.
//   Host.Run(float seconds)      Step() for that many seconds of unscaled time (30 frames a second).
//   Host.Reset()                 OnDisable/OnDestroy on everything, empties the scene (prefabs too), resets Time,
//                                clears the game's static events, then raises Host.OnReset, where other stand-ins clear their static state.
//   Host.BeginLoad()/EndLoad()   build a scene without messages; EndLoad sends Awake then OnEnable to each active
//                                scene component in creation order (Start comes on the next Step).
//   Host.Prefab(string name)     a GameObject outside the scene: it and anything parented under it get no messages
//                                and are not found by Find*; Instantiate of it makes scene objects. Parent a child
//                                (new GameObject + SetParent) before AddComponent, or build it inside BeginLoad/EndLoad.
//   Host.ApplicationPause(bool)  OnApplicationPause(paused) to every active component.
//   Host.Exceptions              exceptions thrown by messages and coroutines (logged and swallowed, as Unity does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = Host.FrameStep;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => (float)Host.unscaledTime;
        public static int frameCount { get; internal set; }
    }

    public static class Host
    {
        internal const float FrameStep = 1f / 30f;
        internal static double scaledTime, unscaledTime;
        internal static bool loading;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> pending = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static event Action OnReset;                                // host-side
        public static readonly List<Exception> Exceptions = new List<Exception>();  // host-side

        public static void Step()                                          // host-side
        {
            Time.frameCount++;
            unscaledTime += FrameStep;
            Time.deltaTime = FrameStep * Time.timeScale;
            scaledTime += Time.deltaTime;
            foreach (var c in components.ToArray()) if (c.m_on && !c.m_destroyed && !c.m_started) { c.m_started = true; Send(c, "Start"); }
            foreach (var c in components.ToArray()) if (c.m_on && !c.m_destroyed && c.m_started) Send(c, "Update");
            foreach (var co in coroutines.ToArray()) if (co.Ready()) co.Advance();
            foreach (var c in components.ToArray()) if (c.m_on && !c.m_destroyed && c.m_started) Send(c, "LateUpdate");
            foreach (var co in coroutines.ToArray()) if (!co.done && co.wait is WaitForEndOfFrame) co.Advance();
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pending.Where(p => p.due <= scaledTime + 1e-6).ToList();
                if (due.Count == 0) break;
                pending.RemoveAll(p => p.due <= scaledTime + 1e-6);
                foreach (var p in due) DestroyNow(p.obj);
            }
            coroutines.RemoveAll(co => co.done);
            Input.EndFrame();
        }

        public static void Run(float seconds)                             // host-side
        {
            for (int n = (int)Math.Ceiling(seconds / FrameStep - 1e-3); n > 0; n--) Step();
        }

        public static void Reset()                                         // host-side
        {
            loading = false;
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); components.Clear(); coroutines.Clear(); pending.Clear(); Exceptions.Clear();
            // A relaunch is a new process: the game's static events lose their subscribers.
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                if (a.GetName().Name == "Assembly-CSharp")
                    foreach (var t in a.GetTypes())
                        foreach (var e in t.GetEvents(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                            t.GetField(e.Name, BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
            scaledTime = unscaledTime = 0; Time.frameCount = 0; Time.timeScale = 1f; Time.deltaTime = FrameStep;
            OnReset?.Invoke();
        }

        public static void BeginLoad() { loading = true; UnityPlayerNative.Start(); } // host-side
        public static void EndLoad()                                       // host-side
        {
            loading = false;
            foreach (var c in components.ToArray()) Wake(c);
        }

        public static GameObject Prefab(string name) => new GameObject(name) { m_prefab = true };  // host-side

        public static void ApplicationPause(bool paused)                  // host-side
        {
            foreach (var c in components.ToArray()) if (c.m_awake && !c.m_destroyed && c.m_go.live) Send(c, "OnApplicationPause", paused);
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Console.WriteLine(e);
        }

        // Calls a message (private ones too, nearest class first); an IEnumerator result runs as a coroutine.
        internal static void Send(Component c, string name, object arg = null)
        {
            int arity = arg == null ? 0 : 1;
            var key = (c.GetType(), name + arity);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = c.GetType(); m == null && t != null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && !x.IsAbstract && !x.ContainsGenericParameters && x.GetParameters().Length <= 1)
                        .OrderBy(x => x.GetParameters().Length != arity).FirstOrDefault();
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e) { Report(e); }
        }

        // Awake (once) then OnEnable (if enabled) for a component whose object is active in the scene.
        internal static void Wake(Component c)
        {
            if (c.m_destroyed || !c.m_go.live || loading) return;
            if (!c.m_awake) { c.m_awake = true; Send(c, "Awake"); }
            if (!c.m_on && !c.m_destroyed && c.m_go.live && (!(c is Behaviour b) || b.enabled)) { c.m_on = true; Send(c, "OnEnable"); }
        }

        static IEnumerable<GameObject> Tree(GameObject g, bool activeOnly)
        {
            yield return g;
            foreach (var t in g.transform.children.ToArray())
                if (!activeOnly || t.gameObject.m_active) foreach (var x in Tree(t.gameObject, activeOnly)) yield return x;
        }

        internal static void Activate(GameObject g)
        {
            foreach (var x in Tree(g, true)) foreach (var c in x.components.ToArray()) Wake(c);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var x in Tree(g, false))
            {
                foreach (var c in x.components.ToArray()) { Disable(c); StopCoroutines(c); }
            }
        }

        internal static void Disable(Component c) { if (c.m_on) { c.m_on = false; Send(c, "OnDisable"); } }

        internal static void StopCoroutines(Component c)
        {
            if (c is MonoBehaviour) foreach (var co in coroutines) if (co.owner == c) co.Stop();
        }

        internal static IEnumerable<Component> SceneComponents(Type type) =>
            components.ToArray().Where(c => type.IsInstanceOfType(c) && !c.m_destroyed && c.m_go.live);

        internal static void ScheduleDestroy(Object obj, float t) => pending.Add((obj, scaledTime + Math.Max(0, t)));

        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            if (o is GameObject g)
            {
                var tree = Tree(g, false).ToList();
                foreach (var c in tree.SelectMany(x => x.components).ToArray()) Disable(c);
                foreach (var c in tree.SelectMany(x => x.components).ToArray()) { if (c.m_awake) Send(c, "OnDestroy"); StopCoroutines(c); }
                g.transform.Attach(null, -1);
                foreach (var x in tree) { x.m_destroyed = true; foreach (var c in x.components) c.m_destroyed = true; }
                objects.RemoveAll(x => x.m_destroyed);
                components.RemoveAll(c => c.m_destroyed);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Console.WriteLine("Destroying the transform component is not allowed."); return; }
                Disable(c);
                if (c.m_awake) Send(c, "OnDestroy");
                StopCoroutines(c);
                c.m_destroyed = true;
                c.m_go.components.Remove(c);
                components.Remove(c);
            }
            else o.m_destroyed = true;
        }
    }
}
