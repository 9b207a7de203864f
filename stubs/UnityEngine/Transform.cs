// Stand-in for the Unity engine's Transform and RectTransform: a parent hierarchy with local/world pose.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent => parentT;

        public Vector3 position {
            get => parentT is null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        internal Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p) {
            var v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT is null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p) {
            if (!(parentT is null)) p = parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays) {
            bool was = go.activeInHierarchy;
            Reparent(parent, worldPositionStays);
            go.HierarchyChanged(was);
        }
        internal void Reparent(Transform p, bool stays) {
            Vector3 pos = position, sc = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.RemoveAll(c => ReferenceEquals(c, this));
            // Nothing stops p from being this transform or one of its descendants. Unity refuses
            // such a parent.
            parentT = p;
            p?.children.Add(this);
            if (!stays) return;
            position = pos; rotation = rot;
            localScale = p is null ? sc : Div(sc, p.lossyScale);
        }

        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string name) {
            var t = this;
            foreach (var part in name.Split('/')) if ((t = t.children.Find(c => c.name == part)) is null) return null;
            return t;
        }
        /// <summary>
        /// Every root reports 0, and SetSiblingIndex leaves roots untouched. Unity orders root
        /// objects within their scene.
        /// </summary>
        public int GetSiblingIndex() => parentT is null ? 0 : parentT.children.FindIndex(c => ReferenceEquals(c, this));
        public void SetSiblingIndex(int index) {
            if (parentT is null) return;
            var l = parentT.children;
            l.RemoveAll(c => ReferenceEquals(c, this));
            l.Insert(Math.Clamp(index, 0, l.Count), this);
        }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    // Roots take the screen size (as a root canvas does); children size from anchors and sizeDelta; pivot is the centre.
    public class RectTransform : Transform {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        Vector2 Size { get {
            if (!(parentT is RectTransform p)) return new Vector2(Screen.width, Screen.height);
            var s = p.Size;
            return new Vector2((anchorMax.x - anchorMin.x) * s.x + sizeDelta.x, (anchorMax.y - anchorMin.y) * s.y + sizeDelta.y);
        } }
        public Rect rect { get { var s = Size; return new Rect(-s.x / 2, -s.y / 2, s.x, s.y); } }

        Vector2 AnchorRef { get {
            if (!(parentT is RectTransform p)) return Vector2.zero;
            var s = p.Size;
            return new Vector2(((anchorMin.x + anchorMax.x) / 2 - 0.5f) * s.x, ((anchorMin.y + anchorMax.y) / 2 - 0.5f) * s.y);
        } }
        public Vector2 anchoredPosition {
            get => (Vector2)localPosition - AnchorRef;
            set { var v = value + AnchorRef; localPosition = new Vector3(v.x, v.y, localPosition.z); }
        }
    }
}
