// Part of the Unity engine stand-in: coroutines, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_Done;
        Action<AsyncOperation> m_Completed;
        public bool isDone { get { return m_Done; } }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (m_Done) value?.Invoke(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        internal void Complete()
        {
            if (m_Done) return;
            m_Done = true;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal bool m_Done, m_Running;
        internal int m_Phase;                 // 0: after Update, 1: after FixedUpdate, 2: end of frame
        internal long m_MinFrame;
        internal Func<bool> m_Ready;
        internal Coroutine m_WaitingOn;
        internal Coroutine() { }
    }

    static class Coroutines
    {
        internal const int AfterUpdate = 0, AfterFixed = 1, EndOfFrame = 2;
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Add(routine);
            all.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine c) { if (c != null && c.m_Owner == owner) Finish(c, false); }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in all.ToArray()) if ((object)c.m_Owner == owner) Finish(c, false);
        }

        static void Finish(Coroutine c, bool resumeWaiters)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Stack.Clear();
            if (!resumeWaiters) return;
            foreach (Coroutine w in all.ToArray())
                if (w.m_WaitingOn == c && !w.m_Done) { w.m_WaitingOn = null; if (Alive(w)) Step(w); }
        }

        static bool Alive(Coroutine c) { return !c.m_Owner.m_Destroyed && c.m_Owner.m_GameObject != null && c.m_Owner.m_GameObject.m_ActiveCached; }

        static void Step(Coroutine c)
        {
            if (c.m_Done || c.m_Running) return;
            c.m_Running = true;
            try
            {
                while (true)
                {
                    IEnumerator top = c.m_Stack[c.m_Stack.Count - 1];
                    bool more;
                    try { more = top.MoveNext(); }
                    catch (Exception e) { Debug.LogException(e, c.m_Owner); c.m_Running = false; Finish(c, true); return; }
                    if (c.m_Done) return;
                    if (!more)
                    {
                        c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
                        if (c.m_Stack.Count == 0) { c.m_Running = false; Finish(c, true); return; }
                        continue;
                    }
                    if (Wait(c, top.Current)) return;
                }
            }
            finally { c.m_Running = false; }
        }

        // Sets what the coroutine waits for; false = go on at once.
        static bool Wait(Coroutine c, object y)
        {
            c.m_Phase = AfterUpdate; c.m_Ready = null; c.m_WaitingOn = null;
            c.m_MinFrame = Time.frameCount + 1;
            switch (y)
            {
                case null: return true;
                case WaitForSeconds w:
                    double until = Time.s_Time + w.m_Seconds;
                    c.m_Ready = () => Time.s_Time >= until - 1e-6;
                    return true;
                case WaitForEndOfFrame _:
                    c.m_Phase = EndOfFrame;
                    c.m_MinFrame = World.inFrame && World.phase < World.PhaseEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                    return true;
                case WaitForFixedUpdate _:
                    c.m_Phase = AfterFixed;
                    c.m_MinFrame = Time.s_FixedSteps + 1;
                    return true;
                case Coroutine co:
                    if (co.m_Done) return false;
                    c.m_WaitingOn = co; c.m_Ready = () => co.m_Done; c.m_MinFrame = 0;
                    return true;
                case AsyncOperation op:
                    c.m_Ready = () => op.isDone;
                    return true;
                case CustomYieldInstruction cy:
                    if (!cy.keepWaiting) return false;
                    c.m_Ready = () => !cy.keepWaiting;
                    return true;
                case IEnumerable en when !(y is string) && !(y is ICollection):
                    c.m_Stack.Add(en.GetEnumerator());
                    return false;
                case IEnumerator e:
                    c.m_Stack.Add(e);
                    return false;
                default: return true;
            }
        }

        internal static void Resume(int phase)
        {
            long now = phase == AfterFixed ? Time.s_FixedSteps : Time.frameCount;
            int n = all.Count;
            for (int i = 0; i < n && i < all.Count; i++)
            {
                Coroutine c = all[i];
                if (c.m_Done || c.m_Running || c.m_Phase != phase || now < c.m_MinFrame) continue;
                if (!Alive(c)) { Finish(c, false); continue; }
                if (c.m_Ready != null)
                {
                    bool ready;
                    try { ready = c.m_Ready(); }
                    catch (Exception e) { Debug.LogException(e, c.m_Owner); Finish(c, true); continue; }
                    if (!ready) continue;
                }
                Step(c);
            }
        }

        internal static void StopInactive(GameObject go)
        {
            foreach (Coroutine c in all.ToArray())
                if (!c.m_Done && c.m_Owner.m_GameObject == go) Finish(c, false);
        }

        internal static void Compact() { all.RemoveAll(c => c.m_Done); }
    }
}
