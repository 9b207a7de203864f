// Stand-in for the Unity engine's player loop: the host steps frames; lifecycle messages are sent by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        public static float FrameStep = 1f / 30f;
        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed).ToArray();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> built = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static int building;

        public static void Step() {
            Time.BeginFrame();
            Input.BeginFrame();
            DestroyDoomed();   // Destroy called between frames (host input) ends that frame, before a scene load
            SceneManager.ApplyPending();
            foreach (var mb in Behaviours()) if (!mb.started && mb.awoken && mb.on && Alive(mb)) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in Behaviours()) if (mb.started && mb.on && Alive(mb)) Send(mb, "Update");
            Coroutine.Tick(false);
            Animator.Tick();
            foreach (var mb in Behaviours()) if (mb.started && mb.on && Alive(mb)) Send(mb, "LateUpdate");
            // Physics runs once per frame after LateUpdate, with no FixedUpdate message; Unity
            // sends FixedUpdate and steps physics before Update at a fixed timestep, which may run
            // several times or not at all in one frame.
            Physics.Step();
            Coroutine.Tick(true);
            DestroyDoomed();
            Time.EndFrame();
            Input.EndFrame();
        }

        static void DestroyDoomed() {
            while (doomed.Count > 0) { var l = doomed.ToArray(); doomed.Clear(); foreach (var o in l) DestroyNow(o); }
            objects.RemoveAll(g => g.destroyed);
        }

        public static void Run(float seconds) { double end = Time.rt + seconds - 1e-6; while (Time.rt < end) Step(); }

        public static void Pause(bool paused) { foreach (var mb in Behaviours()) if (mb.awoken && Alive(mb)) Send(mb, "OnApplicationPause", paused); }

        public static void Quit() {
            foreach (var mb in Behaviours()) if (mb.awoken && Alive(mb)) Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Reset() {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); built.Clear(); doomed.Clear(); building = 0;
            Coroutine.all.Clear(); Animator.Clear(); Physics.Clear(); SceneManager.Clear(); Input.Clear(); Time.Reset(); PlayerPrefs.Reload();
            QuitRequested = false;
        }

        static List<MonoBehaviour> Behaviours() {
            var l = new List<MonoBehaviour>();
            foreach (var g in objects) if (!g.destroyed) foreach (var c in g.comps) if (c is MonoBehaviour mb) l.Add(mb);
            return l;
        }
        static bool Alive(MonoBehaviour mb) => !mb.destroyed && mb.go.activeInHierarchy;

        // Most-derived method of that name on the type or its bases (private too), below MonoBehaviour.
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name) {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition);
            return methods[(type, name)] = m;
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args) {
            var m = FindMethod(mb.GetType(), message);
            if (m == null) return;
            try {
                // Any message whose method returns IEnumerator is run as a coroutine here, Awake
                // and Update included; Unity allows this for Start but not for Awake or Update.
                if (m.Invoke(mb, m.GetParameters().Length == 0 ? null : args) is IEnumerator e) mb.StartCoroutine(e);
            } catch (TargetInvocationException x) { LogException(x.InnerException); } catch (Exception x) { LogException(x); }
        }
        internal static void SendAll(GameObject g, string message, object arg) {
            if (g.destroyed) return;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, message, arg);
        }

        internal static void LogException(Exception e) => Console.WriteLine("EXCEPTION: " + e);

        internal static void WakeOne(MonoBehaviour mb) {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.on && !mb.live && !mb.destroyed && mb.go.activeInHierarchy) { mb.live = true; Send(mb, "OnEnable"); }
        }
        // g became active in the hierarchy: Awake (first time) and OnEnable down the tree.
        internal static void Wake(GameObject g) {
            if (g.deferred || g.destroyed || !g.activeInHierarchy) return;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb && g.activeInHierarchy) WakeOne(mb);
            foreach (var t in g.transform.children.ToArray()) if (t.go.self) Wake(t.go);
        }
        // g became inactive: its routines end, OnDisable, trigger pairs are forgotten (no OnTriggerExit).
        internal static void Sleep(GameObject g) {
            foreach (var c in g.comps.ToArray()) {
                if (c is Collider col) Physics.Forget(col);
                if (c is MonoBehaviour mb) { Coroutine.StopAll(mb); if (mb.live) { mb.live = false; Send(mb, "OnDisable"); } }
            }
            foreach (var t in g.transform.children.ToArray()) if (t.go.self) Sleep(t.go);
        }

        // Runs a scene builder; Awake of everything it created, then OnEnable, after it returns.
        internal static void Build(Action build) {
            building++;
            try { build(); } catch (Exception e) { LogException(e); } finally { building--; }
            if (building > 0) return;
            var list = built.ToArray();
            built.Clear();
            foreach (var g in list) g.deferred = false;
            // Every Awake in the batch runs before any OnEnable here; Unity calls each script's
            // OnEnable right after its own Awake.
            foreach (var g in list)
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb && !mb.awoken && !g.destroyed && g.activeInHierarchy) { mb.awoken = true; Send(mb, "Awake"); }
            foreach (var g in list) if (!g.destroyed && g.activeInHierarchy) Wake(g);
        }

        // Single scene load: every root not marked DontDestroyOnLoad goes at once.
        internal static void Unload() {
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parentT is null && !g.keep) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
        }

        internal static void DestroyNow(Object o) {
            if (o.destroyed) return;
            if (o is GameObject g) {
                foreach (var t in g.transform.children.ToArray()) DestroyNow(t.go);
                foreach (var c in g.comps.ToArray()) Kill(c);
                g.transform.parentT?.children.RemoveAll(t => ReferenceEquals(t, g.transform));
                g.destroyed = true;
            } else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c) { Kill(c); c.go.comps.RemoveAll(x => ReferenceEquals(x, c)); }
            else o.destroyed = true;
        }
        static void Kill(Component c) {
            if (c is Collider col) Physics.Forget(col);
            if (c is MonoBehaviour mb) {
                Coroutine.StopAll(mb);
                if (mb.live) { mb.live = false; Send(mb, "OnDisable"); }
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }
    }
}
