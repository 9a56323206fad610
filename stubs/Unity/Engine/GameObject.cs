// Stands in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool _activeSelf = true;
        internal int _layer;
        internal string _tag = "Untagged";
        internal bool sceneRoot;
        readonly Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false)
        {
            Engine.AddRoot(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool _)
        {
            base.name = name;
            _transform = new Transform();
            Engine.objects.Add(this);
            Engine.Attach(this, _transform);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = _transform; ; t = t._parent)
                {
                    var g = t.gameObject;
                    if (!g._activeSelf) return false;
                    if (t._parent is null) return g.sceneRoot;
                }
            }
        }

        internal bool InScene
        {
            get
            {
                var t = _transform;
                while (t._parent is not null) t = t._parent;
                return t.gameObject.sceneRoot;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || destroyed) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was && !now) Engine.DeactivateTree(this);
            else if (!was && now && !Engine.loading) Engine.ActivateTree(this);
        }

        public int layer
        {
            get => _layer;
            set
            {
                if (value < 0 || value > 31) throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                _layer = value;
            }
        }

        /// <summary>
        /// Any string is accepted as a tag here, and null becomes "Untagged"; Unity throws when the
        /// tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
        /// <summary>
        /// This is a plain string comparison; Unity logs an error when the tag being compared is
        /// not defined.
        /// </summary>
        public bool CompareTag(string t) => _tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return null;
            var c = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, c);
            if (!Engine.loading && c is MonoBehaviour mb && activeInHierarchy) Engine.ActivateComponent(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in components) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            return FirstInTree<T>(this, includeInactive);
        }

        static T FirstInTree<T>(GameObject go, bool inactive)
        {
            foreach (var c in go.components) if (c is T t) return t;
            foreach (var ch in go._transform.children)
            {
                var cg = ch.gameObject;
                if (!inactive && !cg._activeSelf) continue;
                var r = FirstInTree<T>(cg, inactive);
                if (r != null) return r;
            }
            return default;
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            foreach (var c in GetComponentsInChildren<Component>(includeInactive)) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            if (includeInactive || activeInHierarchy) CollectTree(this, includeInactive, l);
            return l.ToArray();
        }

        static void CollectTree<T>(GameObject go, bool inactive, List<T> l)
        {
            foreach (var c in go.components) if (c is T t) l.Add(t);
            foreach (var ch in go._transform.children)
            {
                var cg = ch.gameObject;
                if (inactive || cg._activeSelf) CollectTree(cg, inactive, l);
            }
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = _transform; t is not null; t = t._parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components) if (c is T r) return r;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (var r in Engine.roots.ToArray())
                {
                    if (r.destroyed || !r._activeSelf || r.name != first) continue;
                    if (slash < 0) return r;
                    var t = r._transform.Find(path.Substring(slash + 1));
                    if (t is not null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var r in Engine.roots.ToArray())
            {
                var f = FindIn(r, name);
                if (f is not null) return f;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string name)
        {
            if (!go._activeSelf || go.destroyed) return null;
            if (go.name == name) return go;
            foreach (var ch in go._transform.children)
            {
                var f = FindIn(ch.gameObject, name);
                if (f is not null) return f;
            }
            return null;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        /// <summary>
        /// The options argument is ignored, and the shorter overloads default to
        /// DontRequireReceiver, so a message with no receiver passes silently; in Unity the default
        /// is RequireReceiver, which logs an error when no component has the method.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (destroyed || !activeInHierarchy) return;
            bool hasArg = value != null;
            foreach (var c in components.ToArray())
            {
                if (c is not MonoBehaviour mb || mb.destroyed) continue;
                var m = Messages.Find(mb.GetType(), methodName, value);
                if (m == null) continue;
                Engine.Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go is not null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => _enabled && go is not null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        internal readonly List<Coroutine> coroutines = new();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go is null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray()) c.Stop();
            coroutines.Clear();
        }

        public static void print(object message) => Debug.Log(message);
    }

    sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new();
        static readonly Dictionary<(Type, string), MethodInfo[]> named = new();

        /// <summary>
        /// Only these eight messages are ever looked up and called, so methods such as FixedUpdate,
        /// LateUpdate, OnApplicationPause or the collision and trigger callbacks never run here,
        /// unlike in Unity.
        /// </summary>
        public MethodInfo Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy, OnApplicationQuit;

        public static Messages For(Type t)
        {
            if (cache.TryGetValue(t, out var m)) return m;
            m = new Messages
            {
                Awake = Get(t, "Awake"), OnEnable = Get(t, "OnEnable"), Start = Get(t, "Start"), Update = Get(t, "Update"),
                OnGUI = Get(t, "OnGUI"), OnDisable = Get(t, "OnDisable"), OnDestroy = Get(t, "OnDestroy"),
                OnApplicationQuit = Get(t, "OnApplicationQuit"),
            };
            cache[t] = m;
            return m;
        }

        static MethodInfo Get(Type t, string name)
        {
            foreach (var mi in All(t, name)) if (mi.GetParameters().Length == 0) return mi;
            return null;
        }

        static MethodInfo[] All(Type t, string name)
        {
            if (named.TryGetValue((t, name), out var r)) return r;
            var l = new List<MethodInfo>();
            for (var bt = t; bt != null && bt != typeof(MonoBehaviour); bt = bt.BaseType)
                foreach (var mi in bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && !l.Exists(x => x.GetBaseDefinition() == mi.GetBaseDefinition()))
                        l.Add(mi);
            r = l.ToArray();
            named[(t, name)] = r;
            return r;
        }

        public static MethodInfo Find(Type t, string name, object value)
        {
            MethodInfo none = null;
            foreach (var mi in All(t, name))
            {
                var ps = mi.GetParameters();
                if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) return mi;
                if (ps.Length == 1 && value == null && !ps[0].ParameterType.IsValueType) return mi;
                if (ps.Length == 0 && none == null) none = mi;
            }
            return none;
        }
    }
}
