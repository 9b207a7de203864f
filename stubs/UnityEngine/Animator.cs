// Stand-in for the Unity engine's Animator: keeps parameters; clip events are registered by the host with AddEvent.
using System.Collections.Generic;

namespace UnityEngine {
    public class Animator : Behaviour {
        Dictionary<string, object> values = new Dictionary<string, object>();
        List<(string parameter, object value, float delay, string message)> events = new List<(string, object, float, string)>();
        static readonly List<(Animator a, string parameter, object value, double at, string message)> pending = new List<(Animator, string, object, double, string)>();

        // When SetBool(parameter, value) / SetTrigger(parameter) (value null) is called, send `message` to this
        // gameObject after `delay` seconds of unscaled time. Setting the bool to another value first cancels it
        // (the clip was interrupted).
        public void AddEvent(string parameter, object value, float delay, string message) => events.Add((parameter, value, delay, message));

        public void SetBool(string name, bool value) {
            values[name] = value;
            pending.RemoveAll(p => ReferenceEquals(p.a, this) && p.parameter == name && !Equals(p.value, value));
            Fire(name, value);
        }
        public void SetTrigger(string name) => Fire(name, null);
        public void SetFloat(string name, float value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0f;

        void Fire(string parameter, object value) {
            foreach (var e in events) if (e.parameter == parameter && Equals(e.value, value)) pending.Add((this, parameter, value, Time.rt + e.delay, e.message));
        }

        // Due events go to animators that are still alive, enabled and active.
        internal static void Tick() {
            foreach (var p in pending.ToArray()) {
                if (Time.rt < p.at - 1e-6) continue;
                pending.Remove(p);
                if (p.a != null && p.a.on && p.a.go.activeInHierarchy) p.a.go.SendMessage(p.message);
            }
        }
        internal static void Clear() => pending.Clear();
    }
}
