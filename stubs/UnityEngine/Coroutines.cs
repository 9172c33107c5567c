// Stand-in for Unity's coroutine scheduler (Coroutine, YieldInstruction, WaitForSeconds, CustomYieldInstruction,
// WaitUntil, WaitWhile): nested IEnumerators run at once, and a coroutine stops with its object.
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

    // As in Unity an IEnumerator whose MoveNext is keepWaiting: it runs as a nested routine, checked once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;          // what the routine yielded last
        internal double m_ResumeTime;    // WaitForSeconds: game time to resume at
        internal int m_YieldFrame;       // never resumes in the frame it yielded in
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        // Runs until the routine yields something to wait for, ends, throws or is stopped.
        internal void Advance()
        {
            m_Wait = null;
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); return; }
                    continue; // the parent goes on at once
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested) { m_Stack.Push(nested); continue; }
                if (yielded is Coroutine other && other.m_Done) continue;
                m_Wait = yielded;
                m_YieldFrame = Engine.FrameCount;
                if (yielded is WaitForSeconds wait) m_ResumeTime = Engine.Time + wait.m_Seconds;
                return;
            }
        }

        // Ended (finished, thrown, stopped): whatever waits on it resumes at once.
        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Stack.Clear();
            foreach (var waiter in Engine.Coroutines.ToArray())
            {
                if (!waiter.m_Done && ReferenceEquals(waiter.m_Wait, this)) waiter.Advance();
            }
        }

        internal bool ReadyToResume()
        {
            if (m_Done || m_YieldFrame >= Engine.FrameCount) return false;
            switch (m_Wait)
            {
                case WaitForSeconds _: return Engine.Time + 1e-6 >= m_ResumeTime;
                case Coroutine other: return other.m_Done;
                case AsyncOperation operation: return operation.isDone;
                default: return true;
            }
        }
    }

    internal static partial class Engine
    {
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (ReferenceEquals(co.m_Owner, owner) && !co.m_Done) co.Stop();
            }
        }

        internal static void StepCoroutines()
        {
            Coroutines.RemoveAll(co => co.m_Done);
            foreach (var co in Coroutines.ToArray())
            {
                if (HasQuit) return;
                if (co.ReadyToResume()) co.Advance();
            }
        }
    }
}
