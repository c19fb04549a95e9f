// Stand-in for the Unity engine: MonoBehaviour (the base of the game's scripts), coroutines and the yield
// instructions. A coroutine's first step runs inside StartCoroutine; later steps run after Update each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_live, m_started;

        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Runtime.coroutines) if (c.m_owner == (object)this && c.m_root == routine) c.Stop(); }
        public void StopAllCoroutines() => Runtime.StopCoroutines(this);

        /// <summary>Calls the method of that name (any access, no parameters) after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) => Runtime.invokes.Add(new Runtime.InvokeTimer { owner = this, method = methodName, at = Time.s_time + time, frame = Time.s_frame });
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    /// <summary>A yield instruction that waits while keepWaiting is true (checked at once, then once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>Counts the host's time: the game's clock, since nothing scales it.</summary>
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_seconds;
        double m_until = -1;
        public WaitForSecondsRealtime(float time) { m_seconds = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0) m_until = Time.s_time + m_seconds;
                if (Time.s_time + 1e-5 < m_until) return true;
                m_until = -1;
                return false;
            }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => m_predicate();
    }

    /// <summary>A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        List<Coroutine> m_waiters;
        internal bool m_done;
        long m_readyFrame;
        double m_until = -1;
        Coroutine m_waitFor;
        AsyncOperation m_op;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_root = routine; m_stack.Push(routine); }

        internal bool OwnerRuns => m_owner.Alive && !m_owner.m_go.m_asset && m_owner.m_go.activeInHierarchy;

        internal bool Ready => !m_done && m_waitFor is null && Time.s_frame >= m_readyFrame
            && (m_until < 0 || Time.s_time + 1e-5 >= m_until) && (m_op is null || m_op.isDone);

        /// <summary>Runs until the next yield that waits.</summary>
        internal void Step()
        {
            m_until = -1;
            m_op = null;
            m_waitFor = null;
            while (!m_done)
            {
                if (m_stack.Count == 0) { Finish(); return; }
                IEnumerator top = m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Runtime.LogException(e, m_owner, "coroutine"); Finish(); return; }
                if (m_done) return;
                if (!moved) { m_stack.Pop(); continue; }
                object y = top.Current;
                m_readyFrame = Time.s_frame + 1;
                switch (y)
                {
                    case WaitForSeconds w: m_until = Time.s_time + w.m_seconds; return;
                    case Coroutine c:
                        if (c.m_done) continue;
                        m_waitFor = c;
                        (c.m_waiters ??= new List<Coroutine>()).Add(this);
                        return;
                    case AsyncOperation op: m_op = op; return;
                    case IEnumerator e: m_stack.Push(e); continue;
                    default: return;
                }
            }
        }

        internal void Stop() { m_done = true; m_stack.Clear(); }

        void Finish()
        {
            Stop();
            if (m_waiters is null) return;
            foreach (Coroutine w in m_waiters.ToArray())
                if (!w.m_done && w.m_waitFor == this && w.OwnerRuns) w.Step();
            m_waiters = null;
        }
    }
}
