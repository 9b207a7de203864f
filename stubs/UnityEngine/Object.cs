// Stand-in for the Unity engine's Object base class: fake null, Instantiate (tree copy), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public class Object {
        static int ids;
        internal int id = ++ids;
        internal bool destroyed;
        string nm = "";

        public string name {
            get => this is Component c ? c.go.name : nm;
            set { if (this is Component c) c.go.name = value; else nm = value; }
        }

        public static bool operator ==(Object a, Object b) {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) { if (obj != null) Engine.doomed.Add(obj); }

        public static void DontDestroyOnLoad(Object target) {
            var g = target as GameObject ?? (target as Component)?.go;
            if (g == null) return;
            if (g.transform.parentT != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            g.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => Find<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Find<T>().ToArray();
        static IEnumerable<T> Find<T>() {
            foreach (var g in Engine.objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.comps.ToArray()) if (c is T t) yield return t;
        }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Clone(original, parent, worldPositionStays);

        static T Clone<T>(T original, Transform parent, bool stays) where T : Object {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            // Objects that are neither GameObjects nor components get a shallow memberwise copy
            // that keeps the original name. Unity copies their serialized state and appends
            // "(Clone)" to the name.
            if (src == null) { var o = (T)original.MemberwiseClone(); o.id = ++ids; return o; }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var kv in map.ToArray())
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            Transform st = src.transform, ct = copy.transform;
            if (parent == null || stays) { ct.localPosition = st.position; ct.localRotation = st.rotation; }
            if (parent != null && stays) ct.localScale = st.lossyScale;
            if (parent != null) ct.Reparent(parent, stays);
            Engine.Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map) {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
            g.self = s.self;
            map[s] = g;
            Transform st = s.transform, t = g.transform;
            if (st is RectTransform sr) {
                var r = (RectTransform)g.Add(typeof(RectTransform));
                r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.sizeDelta = sr.sizeDelta;
                t = r;
            }
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[st] = t;
            foreach (var c in s.comps) if (!(c is Transform)) map[c] = g.Add(c.GetType());
            foreach (var ch in st.children) if (!ch.destroyed) CopyTree(ch.go, map).transform.Reparent(t, false);
            return g;
        }

        // Serialized state: public non-readonly fields of serializable types in game classes; every field in engine classes.
        static readonly Assembly engine = typeof(Object).Assembly;

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
            if (from is Behaviour b) ((Behaviour)to).on = b.on;
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                CopyDeclared(t, from, to, map, 0);
        }

        static void CopyDeclared(Type t, object from, object to, Dictionary<Object, Object> map, int depth) {
            bool eng = t.Assembly == engine;
            // In game classes only public fields pass this test, so private fields marked
            // SerializeField are not copied. Unity copies those as well.
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (eng || f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType, true))
                    f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        static bool UserSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

        static bool Serializable(Type t, bool collection) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engine) return true;
            if (t.IsArray) return collection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return collection && Serializable(t.GetGenericArguments()[0], false);
            return UserSerializable(t) && !t.IsAbstract;
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth) {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
            if (v is Array a) {
                if (a.Rank != 1) return v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) n.Add(Copy(e, map, depth + 1));
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return Activator.CreateInstance(t, v);
            bool eng = t.Assembly == engine;
            if (eng && t.IsValueType || !eng && !UserSerializable(t)) return v;
            object c = t.IsValueType ? v : New(t);
            for (var bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType) CopyDeclared(bt, v, c, map, depth + 1);
            return c;
        }

        static object New(Type t) {
            try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }
}
