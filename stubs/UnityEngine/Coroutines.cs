// Stand-in for the Unity engine's coroutine scheduler, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Abstract with only isDone in this stub; Unity's AsyncOperation also has progress, priority,
    /// allowSceneActivation and a completed event.
    /// </summary>
    public abstract class AsyncOperation : YieldInstruction { public abstract bool isDone { get; } }

    // One running routine; a yielded IEnumerator runs nested on its stack, a yielded Coroutine is waited for.
    public sealed class Coroutine : YieldInstruction {
        enum Wait { Frame, Seconds, EndOfFrame, Async, Child }
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string byName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> waiters = new List<Coroutine>();
        Wait wait;
        double resumeAt;
        int frame;
        AsyncOperation op;
        bool done;

        Coroutine(MonoBehaviour owner, IEnumerator root, string byName) { this.owner = owner; this.root = root; this.byName = byName; stack.Push(root); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string byName) {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, byName);
            all.Add(c);
            c.Resume();
            return c;
        }

        // A stopped routine never resumes, and neither do routines waiting for it.
        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match) {
            foreach (var c in all) if (!c.done && ReferenceEquals(c.owner, owner) && match(c)) c.done = true;
        }
        internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);

        void Resume() {
            while (!done) {
                if (stack.Count == 0) { Finish(); return; }
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception e) { Engine.LogException(e); Finish(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                frame = Time.frameCount;
                switch (stack.Peek().Current) {
                    case WaitForSeconds w: wait = Wait.Seconds; resumeAt = Time.t + w.seconds; return;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
                    case Coroutine c when !c.done: wait = Wait.Child; c.waiters.Add(this); return;
                    case AsyncOperation a: wait = Wait.Async; op = a; return;
                    case IEnumerator nested: stack.Push(nested); continue;
                    default: wait = Wait.Frame; return;
                }
            }
        }

        void Finish() {
            done = true;
            foreach (var w in waiters) if (!w.done && w.wait == Wait.Child) { w.wait = Wait.Frame; w.Resume(); }
        }

        // endOfFrame: resume routines waiting for WaitForEndOfFrame; otherwise those waiting on null/seconds/async
        // that yielded in an earlier frame.
        internal static void Tick(bool endOfFrame) {
            foreach (var c in all.ToArray()) {
                if (c.done) continue;
                bool ready = endOfFrame ? c.wait == Wait.EndOfFrame : c.frame < Time.frameCount &&
                    (c.wait == Wait.Frame || c.wait == Wait.Seconds && Time.t >= c.resumeAt - 1e-6 || c.wait == Wait.Async && c.op.isDone);
                if (ready) c.Resume();
            }
            all.RemoveAll(c => c.done);
        }
    }
}
