// Stands in for the Unity engine: the player loop (lifecycle messages, frames, destruction, scene loading) and the host hooks.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<int> SceneLoader;
        public static TextWriter Out = Console.Out;
        public static TextWriter Log = Console.Error;

        internal static bool loading;
        // True during Step: an event the host runs between frames belongs to the next frame, as in Unity.
        internal static bool stepping;
        internal static readonly List<GameObject> roots = new();
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Component> components = new();
        internal static readonly List<MonoBehaviour> updaters = new();
        internal static readonly List<MonoBehaviour> guis = new();
        internal static readonly List<MonoBehaviour> pendingStarts = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<Object> destroyQueue = new();
        internal static int? pendingLevel;

        public static void BeginLoad() { loading = true; }

        public static void EndLoad()
        {
            loading = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) ActivateComponent(mb);
        }

        public static bool Busy
        {
            get
            {
                foreach (var co in coroutines) if (!co.done) return true;
                foreach (var mb in pendingStarts) if (!mb.destroyed && !mb.started && mb.live) return true;
                return false;
            }
        }

        public static void Step()
        {
            Time.frameCount++;
            // Game time is set from the frame count times deltaTime, so it advances only when Step
            // runs and ignores the wall clock, unlike Unity, where Time follows real elapsed time;
            // a WaitForSeconds therefore ends after enough Steps, however fast or slow they run.
            Time.timeAsDouble = Time.frameCount * (double)Time.deltaTime;
            stepping = true;
            Input.BeginFrame();

            RunStarts();

            foreach (var mb in updaters.ToArray())
                if (!mb.destroyed && mb.live && mb.started) Call(mb, Messages.For(mb.GetType()).Update);

            ResumeCoroutines(false);

            // OnGUI is called once per Step with no event in between, unlike Unity, which calls it
            // at least twice a frame (layout, then repaint) and again for each input event.
            foreach (var mb in guis.ToArray())
                if (!mb.destroyed && mb.live && mb.started) Call(mb, Messages.For(mb.GetType()).OnGUI);

            ResumeCoroutines(true);

            ProcessDestroys();

            if (pendingLevel.HasValue)
            {
                int level = pendingLevel.Value;
                pendingLevel = null;
                // Every scene root is destroyed before the new level loads, with no exception for
                // objects that Unity would carry across the load through DontDestroyOnLoad.
                foreach (var r in roots.ToArray()) DestroyNow(r);
                destroyQueue.Clear();
                Compact();
                pendingStarts.Clear();
                SceneLoader?.Invoke(level);
            }

            Input.EndFrame();
            stepping = false;
            bool network = false;
            foreach (var co in coroutines) if (co.WaitsForNetwork) { network = true; break; }
            if (network) Thread.Sleep(1);
        }

        public static void RunUntilIdle(float maxSimulatedSeconds = 30f, int maxRealMilliseconds = 30000)
        {
            var sw = Stopwatch.StartNew();
            double start = Time.timeAsDouble;
            do Step();
            while (Busy && Time.timeAsDouble - start < maxSimulatedSeconds && sw.ElapsedMilliseconds < maxRealMilliseconds);
        }

        // Lets that much real time pass, one frame each deltaTime.
        public static void Wait(float seconds)
        {
            var sw = Stopwatch.StartNew();
            int n = (int)Math.Ceiling(seconds / Time.deltaTime - 1e-4);
            for (int i = 0; i < n; i++)
            {
                Step();
                long attente = (long)((i + 1) * 1000.0 * Time.deltaTime) - sw.ElapsedMilliseconds;
                if (attente > 0) Thread.Sleep((int)attente);
            }
        }

        public static IEnumerable<GameObject> SceneRoots() => roots.ToArray();

        public static void Clear()
        {
            foreach (var co in coroutines) co.Stop();
            foreach (var c in components) c.destroyed = true;
            foreach (var go in objects) { go.destroyed = true; go.sceneRoot = false; }
            roots.Clear();
            objects.Clear();
            components.Clear();
            updaters.Clear();
            guis.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingLevel = null;
            loading = false;
            Resources.registry.Clear();
            Input.Reset();
            Screen.Reset();
        }

        // ---- internals ----

        internal static void AddRoot(GameObject go)
        {
            if (go.sceneRoot) return;
            go.sceneRoot = true;
            roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (!go.sceneRoot) return;
            go.sceneRoot = false;
            roots.Remove(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                var m = Messages.For(mb.GetType());
                if (m.Update != null) updaters.Add(mb);
                if (m.OnGUI != null) guis.Add(mb);
            }
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        internal static void ActivateComponent(MonoBehaviour mb)
        {
            var m = Messages.For(mb.GetType());
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, m.Awake);
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb._enabled && !mb.live)
            {
                mb.live = true;
                Call(mb, m.OnEnable);
                if (!mb.started && !pendingStarts.Contains(mb)) pendingStarts.Add(mb);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) ActivateComponent(mb);
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject._activeSelf) ActivateTree(ch.gameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is not MonoBehaviour mb) continue;
                mb.StopAllCoroutines();
                if (mb.live)
                {
                    mb.live = false;
                    Call(mb, Messages.For(mb.GetType()).OnDisable);
                }
            }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject._activeSelf) DeactivateTree(ch.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go is null) return;
            if (!mb._enabled)
            {
                if (!mb.live) return;
                mb.live = false;
                Call(mb, Messages.For(mb.GetType()).OnDisable);
            }
            else if (!loading && mb.awoken && !mb.live && mb.gameObject.activeInHierarchy)
            {
                mb.live = true;
                Call(mb, Messages.For(mb.GetType()).OnEnable);
                if (!mb.started && !pendingStarts.Contains(mb)) pendingStarts.Add(mb);
            }
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (var mb in batch)
                {
                    if (mb.destroyed || mb.started || !mb.live) continue;
                    mb.started = true;
                    var r = Call(mb, Messages.For(mb.GetType()).Start);
                    if (r is System.Collections.IEnumerator e && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            var snapshot = coroutines.ToArray();
            foreach (var co in snapshot)
            {
                if (co.done) continue;
                if (co.OwnerGone) { co.Stop(); continue; }
                bool ready;
                if (endOfFrame) ready = co.WaitsForEndOfFrame;
                else
                {
                    try { ready = co.Ready(); }
                    catch (Exception e) { Debug.LogException(e); co.Stop(); continue; }
                }
                if (ready) co.Advance();
            }
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (var co in coroutines.ToArray())
                {
                    if (!co.WaitsOnRoutine || !co.Ready()) continue;
                    if (co.OwnerGone) { co.Stop(); continue; }
                    co.Advance();
                    progress = true;
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            Compact();
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform:
                    o.destroyPending = false;
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        mb.StopAllCoroutines();
                        var m = Messages.For(mb.GetType());
                        if (mb.live) { mb.live = false; Call(mb, m.OnDisable); }
                        if (mb.awoken) Call(mb, m.OnDestroy);
                    }
                    c.gameObject?.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        mb.StopAllCoroutines();
                        if (mb.live) { mb.live = false; Call(mb, Messages.For(mb.GetType()).OnDisable); }
                    }
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, Messages.For(mb.GetType()).OnDestroy);
            var t = go.transform;
            if (t._parent is not null) { t._parent.children.Remove(t); t._parent = null; }
            else RemoveRoot(go);
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var ch in go.transform.children.ToArray()) Collect(ch.gameObject, all);
        }

        internal static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            updaters.RemoveAll(c => c.destroyed);
            guis.RemoveAll(c => c.destroyed);
            pendingStarts.RemoveAll(c => c.destroyed);
        }

        internal static void Quit()
        {
            // Only OnApplicationQuit runs before the process exits here; unlike a Unity player
            // shutting down, no OnDisable or OnDestroy is called on the remaining components.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    Call(mb, Messages.For(mb.GetType()).OnApplicationQuit);
            Out.Flush();
            Log.Flush();
            Environment.Exit(0);
        }
    }
}
