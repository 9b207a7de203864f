// Stand-in for the Unity engine's GameObject: components, active flags, tags, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, keep, deferred;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            this.name = name;
            Add(typeof(Transform));
            Engine.objects.Add(this);
            if (Engine.building > 0) { deferred = true; Engine.built.Add(this); }
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parentT is null || transform.parentT.go.activeInHierarchy);

        public void SetActive(bool value) {
            if (destroyed || self == value) return;
            bool was = activeInHierarchy;
            self = value;
            HierarchyChanged(was);
        }
        internal void HierarchyChanged(bool was) {
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) Engine.Wake(this); else Engine.Sleep(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) {
            var c = Add(componentType);
            if (c is MonoBehaviour mb && !deferred && activeInHierarchy) Engine.WakeOne(mb);
            return c;
        }

        // Adds without lifecycle messages; a RectTransform replaces the plain Transform in place.
        internal Component Add(Type t) {
            bool isT = typeof(Transform).IsAssignableFrom(t);
            if (isT && comps.Count > 0 && (t != typeof(RectTransform) || comps[0] is RectTransform)) return comps[0];
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            if (!isT || comps.Count == 0) { comps.Add(c); return c; }
            Transform old = (Transform)comps[0], n = (Transform)c;
            n.localPosition = old.localPosition; n.localRotation = old.localRotation; n.localScale = old.localScale;
            n.parentT = old.parentT;
            if (n.parentT != null) { var l = n.parentT.children; l[l.FindIndex(x => ReferenceEquals(x, old))] = n; }
            n.children.AddRange(old.children);
            foreach (var ch in n.children) ch.parentT = n;
            old.destroyed = true;
            comps[0] = n;
            return n;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(this, includeInactive, l); return l.ToArray(); }
        static void Collect<T>(GameObject g, bool inactive, List<T> l) {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (var c in g.comps) if (c is T t) l.Add(t);
            foreach (var ch in g.transform.children) Collect(ch.go, inactive, l);
        }

        /// <summary>
        /// A tag that is not defined finds nothing and gives null in this stub, unlike Unity, which
        /// throws for a tag missing from the Tag Manager.
        /// </summary>
        public static GameObject FindWithTag(string tag) {
            foreach (var g in Engine.objects) if (!g.destroyed && g.tag == tag && g.activeInHierarchy) return g;
            return null;
        }

        /// <summary>
        /// A method that no component has is silently skipped here; Unity's SendMessage requires a
        /// receiver by default and logs an error when none is found.
        /// </summary>
        public void SendMessage(string methodName) {
            foreach (var c in comps.ToArray()) if (c is MonoBehaviour mb) Engine.Send(mb, methodName);
        }
    }
}
