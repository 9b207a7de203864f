// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour classes.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        /// <summary>
        /// Read-only in this stub; Unity's Component.tag can also be set, which changes the
        /// GameObject's tag.
        /// </summary>
        public string tag => go.tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component {
        internal bool on = true;
        public bool enabled {
            get => on;
            set {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb && mb.awoken && !destroyed && go.activeInHierarchy) {
                    if (value) Engine.WakeOne(mb);
                    else if (mb.live) { mb.live = false; Engine.Send(mb, "OnDisable"); }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value) {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator e;
            try { e = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator; }
            catch (TargetInvocationException x) { Engine.LogException(x.InnerException); return null; }
            return Coroutine.Start(this, e, methodName);
        }
        public void StopCoroutine(string methodName) => Coroutine.Stop(this, c => c.byName == methodName);
        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(this, c => ReferenceEquals(c.root, routine));
        public void StopAllCoroutines() => Coroutine.StopAll(this);

        public static void print(object message) => Debug.Log(message);
    }
}
