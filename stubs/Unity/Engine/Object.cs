// Stands in for the Unity engine: UnityEngine.Object, destruction, instantiation (cloning) and object queries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum FindObjectsInactive { Exclude, Include }
    public enum FindObjectsSortMode { None, InstanceID }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public class Object
    {
        static int nextId;
        internal readonly int instanceId = ++nextId;
        internal bool destroyed;
        internal bool destroyPending;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        public int GetInstanceID() => instanceId;

        internal static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.destroyPending) return;
            obj.destroyPending = true;
            Engine.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
            Engine.Compact();
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, position, rotation);

        static IEnumerable<Component> SceneComponents(Type type, bool includeInactive)
        {
            foreach (var c in Engine.components.ToArray())
            {
                if (c.destroyed || !type.IsInstanceOfType(c)) continue;
                var go = c.gameObject;
                if (includeInactive ? go.InScene : go.activeInHierarchy) yield return c;
            }
        }

        static IEnumerable<Object> SceneObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                foreach (var go in Engine.objects.ToArray())
                    if (!go.destroyed && (includeInactive ? go.InScene : go.activeInHierarchy)) yield return go;
                if (type == typeof(GameObject)) yield break;
            }
            foreach (var c in SceneComponents(type, includeInactive)) yield return c;
        }

        static Array ToTypedArray(Type type, List<Object> list)
        {
            var a = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return a;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in SceneObjects(type, false)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T FindFirstObjectByType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object[] FindObjectsOfType(Type type) => (Object[])ToTypedArray(type, new List<Object>(SceneObjects(type, false)));
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])ToTypedArray(typeof(T), new List<Object>(SceneObjects(typeof(T), false)));
        /// <summary>
        /// The sort mode is ignored here and results come in the engine's component order, whereas
        /// Unity sorts by instance ID when InstanceID is given.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsByType<T>(FindObjectsInactive.Exclude, sortMode);
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
            => (T[])ToTypedArray(typeof(T), new List<Object>(SceneObjects(typeof(T), findObjectsInactive == FindObjectsInactive.Include)));
    }

    static class Cloner
    {
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
                var copy = (Object)CloneValue(original, null, true, 0, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var root = CreateTree(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (src, dst) in pairs) CopyComponent(src, dst, map);

            Transform st = source.transform, rt = root.transform;
            Vector3 pos = position ?? st.position;
            Quaternion rot = rotation ?? st.rotation;
            rt.localScale = st.localScale;
            if (parent is null)
            {
                rt.localPosition = pos;
                rt.localRotation = rot;
                Engine.AddRoot(root);
            }
            else
            {
                rt._parent = parent;
                parent.children.Add(rt);
                if (position.HasValue || worldSpace)
                {
                    rt.position = pos;
                    rt.rotation = rot;
                    if (worldSpace && !position.HasValue) rt.localScale = Vector3.Scale(st.lossyScale, Transform.Inv(parent.lossyScale));
                }
                else
                {
                    rt.localPosition = st.localPosition;
                    rt.localRotation = st.localRotation;
                }
            }
            if (!Engine.loading && root.activeInHierarchy) Engine.ActivateTree(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CreateTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, false);
            go._activeSelf = src._activeSelf;
            go._layer = src._layer;
            go._tag = src._tag;
            map[src] = go;
            Transform st = src.transform, dt = go.transform;
            map[st] = dt;
            dt._localPosition = st._localPosition;
            dt._localRotation = st._localRotation;
            dt._localScale = st._localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                Engine.Attach(go, nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var child in st.children)
            {
                if (child.destroyed) continue;
                var cgo = CreateTree(child.gameObject, map, pairs);
                cgo.transform._parent = dt;
                dt.children.Add(cgo.transform);
            }
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst)._enabled = sb._enabled;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                CopyDeclaredFields(t, src, dst, map, 0);
        }

        static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            bool builtin = t.Assembly == engineAssembly;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                if (!builtin && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !IsSerializable(f.FieldType, 0))) continue;
                if (builtin && !IsBuiltinCopyable(f.FieldType)) continue;
                f.SetValue(dst, CloneValue(f.GetValue(src), map, builtin, depth, false));
            }
        }

        static bool IsBuiltinCopyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return t.Assembly != typeof(object).Assembly;
        }

        internal static bool IsSerializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && depth == 0 && IsSerializable(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && IsSerializable(t.GetGenericArguments()[0], 1);
            if (t.Assembly == engineAssembly) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, bool builtin, int depth, bool forceDeep)
        {
            switch (v)
            {
                case null: return null;
                case Object o when !forceDeep: return map != null && map.TryGetValue(o, out var m) ? m : o;
                case string: return v;
                case Delegate d: return RemapDelegate(d, map);
                case Array a:
                {
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, builtin, depth + 1, false), i);
                    return na;
                }
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in list) nl.Add(CloneValue(e, map, builtin, depth + 1, false));
                return nl;
            }
            if (depth > 10 || t.Assembly == typeof(object).Assembly) return v;
            if (t.IsValueType && t.Assembly == engineAssembly) return v;
            object copy;
            if (t.IsValueType) copy = v;
            else
            {
                try { copy = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
            }
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(Object); bt = bt.BaseType)
                CopyDeclaredFields(bt, v, copy, map, depth + 1);
            return copy;
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            if (map == null) return d;
            Delegate result = null;
            foreach (var one in d.GetInvocationList())
            {
                Delegate nd = one;
                if (one.Target is Object o && map.TryGetValue(o, out var m))
                    nd = Delegate.CreateDelegate(one.GetType(), m, one.Method);
                result = Delegate.Combine(result, nd);
            }
            return result;
        }
    }
}
