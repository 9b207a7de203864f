// Stand-in for the Unity engine's Physics: axis-aligned box colliders, trigger enter/exit, raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Collider : Component {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        // World centre = position + center; extents = size * lossy scale / 2 (rotation ignored).
        internal void Box(out Vector3 c, out Vector3 e) {
            var t = transform;
            var s = Vector3.Scale(size, t.lossyScale);
            c = t.position + center;
            e = new Vector3(Math.Abs(s.x) / 2, Math.Abs(s.y) / 2, Math.Abs(s.z) / 2);
        }
    }

    public struct RaycastHit {
        public float distance;
        public Collider collider;
    }

    public static class Physics {
        static Dictionary<long, (Collider a, Collider b)> pairs = new Dictionary<long, (Collider, Collider)>();

        static long Key(Collider a, Collider b) => a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
        static bool Live(Collider c) => !c.destroyed && c.go.activeInHierarchy;
        static List<Collider> Colliders() {
            var l = new List<Collider>();
            foreach (var g in Engine.objects) if (!g.destroyed && g.activeInHierarchy) foreach (var c in g.comps) if (c is Collider col) l.Add(col);
            return l;
        }

        internal static void Forget(Collider c) { foreach (var k in pairs.Where(p => p.Value.a == (object)c || p.Value.b == (object)c).Select(p => p.Key).ToArray()) pairs.Remove(k); }
        internal static void Clear() => pairs.Clear();

        // Overlapping pairs of active colliders (not two on one object): OnTriggerEnter on new ones, OnTriggerExit on ended ones.
        internal static void Step() {
            // isTrigger is never read, and OnTriggerStay is never sent. Any two overlapping active
            // colliders on different objects get enter and exit messages. Unity sends trigger
            // messages only when one of the colliders is a trigger and a Rigidbody is involved,
            // and it sends OnTriggerStay on each physics step while they overlap.
            var cols = Colliders();
            var boxes = cols.Select(c => { c.Box(out var ctr, out var ext); return (ctr, ext); }).ToArray();
            var now = new Dictionary<long, (Collider a, Collider b)>();
            var events = new List<(Collider to, string msg, Collider other)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++) {
                    if (ReferenceEquals(cols[i].go, cols[j].go) || !Overlap(boxes[i], boxes[j])) continue;
                    long k = Key(cols[i], cols[j]);
                    now[k] = (cols[i], cols[j]);
                    if (!pairs.ContainsKey(k)) { events.Add((cols[i], "OnTriggerEnter", cols[j])); events.Add((cols[j], "OnTriggerEnter", cols[i])); }
                }
            foreach (var p in pairs)
                if (!now.ContainsKey(p.Key) && Live(p.Value.a) && Live(p.Value.b)) {
                    events.Add((p.Value.a, "OnTriggerExit", p.Value.b)); events.Add((p.Value.b, "OnTriggerExit", p.Value.a));
                }
            pairs = now;
            foreach (var (to, msg, other) in events) Engine.SendAll(to.go, msg, other);
        }
        static bool Overlap((Vector3 c, Vector3 e) a, (Vector3 c, Vector3 e) b) =>
            Math.Abs(a.c.x - b.c.x) < a.e.x + b.e.x && Math.Abs(a.c.y - b.c.y) < a.e.y + b.e.y && Math.Abs(a.c.z - b.c.z) < a.e.z + b.e.z;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(origin, direction, out hitInfo, float.PositiveInfinity, ~(1 << 2));

        // Nearest box hit along the ray within maxDistance, on a layer in layerMask; boxes containing the origin are ignored.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = default;
            var d = direction.normalized;
            bool hit = false;
            foreach (var c in Colliders()) {
                if ((layerMask & (1 << c.go.layer)) == 0) continue;
                c.Box(out var ctr, out var e);
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                if (!Slab(origin.x, d.x, ctr.x, e.x, ref tmin, ref tmax) || !Slab(origin.y, d.y, ctr.y, e.y, ref tmin, ref tmax)
                    || !Slab(origin.z, d.z, ctr.z, e.z, ref tmin, ref tmax) || tmin < 0 || tmin > maxDistance || hit && tmin >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { distance = tmin, collider = c };
                hit = true;
            }
            return hit;
        }
        static bool Slab(float o, float d, float c, float e, ref float tmin, ref float tmax) {
            if (Math.Abs(d) < 1e-9f) return Math.Abs(o - c) <= e;
            float t1 = (c - e - o) / d, t2 = (c + e - o) / d;
            tmin = Math.Max(tmin, Math.Min(t1, t2));
            tmax = Math.Min(tmax, Math.Max(t1, t2));
            return tmin <= tmax;
        }
    }
}
