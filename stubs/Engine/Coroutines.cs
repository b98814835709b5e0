// Stand-in for the game engine's coroutine and Invoke scheduling (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        // Resume conditions: not before this frame, not before this game time, after that coroutine ended,
        // or at the end of the given frame.
        internal int m_ResumeFrame;
        internal float m_ResumeTime;
        internal Coroutine m_WaitFor;
        internal int m_EndOfFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }
    }

    internal static class Scheduler
    {
        private const float TimeEpsilon = 1e-4f;
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        // True from the start of a frame until its end-of-frame coroutines run.
        internal static bool s_BeforeEndOfFrame;

        private sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public int frame;
        }

        internal static void Clear()
        {
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_BeforeEndOfFrame = false;
        }

        internal static void Start(Coroutine co)
        {
            s_Coroutines.Add(co);
            Advance(co);
        }

        // Runs the coroutine up to its next wait.
        private static void Advance(Coroutine co)
        {
            co.m_WaitFor = null;
            co.m_EndOfFrame = -1;
            co.m_ResumeTime = 0;
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    EngineHost.LogException(ex);
                    co.Stop();
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.Stop();
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                co.m_ResumeFrame = Time.frameCount + 1;
                if (y is IEnumerator)
                {
                    co.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                // Any other yielded value, null included, only waits one frame here. Unity also
                // resumes after one frame for null, but waits for a yielded AsyncOperation to
                // complete.
                if (y is WaitForSeconds)
                {
                    co.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.m_EndOfFrame = s_BeforeEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                }
                else if (y is Coroutine && !((Coroutine)y).m_Done)
                {
                    co.m_WaitFor = (Coroutine)y;
                }
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            return !co.m_Done && co.m_EndOfFrame < 0 && Time.frameCount >= co.m_ResumeFrame
                && Time.time >= co.m_ResumeTime - TimeEpsilon && (co.m_WaitFor == null || co.m_WaitFor.m_Done);
        }

        internal static void RunCoroutines()
        {
            Coroutine[] snapshot = s_Coroutines.ToArray();
            foreach (Coroutine co in snapshot)
            {
                if (Ready(co))
                {
                    Advance(co);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void RunEndOfFrame()
        {
            s_BeforeEndOfFrame = false;
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (!co.m_Done && co.m_EndOfFrame >= 0 && co.m_EndOfFrame <= Time.frameCount)
                {
                    Advance(co);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            s_Invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + delay, frame = Time.frameCount });
        }

        internal static void RunInvokes()
        {
            if (s_Invokes.Count == 0)
            {
                return;
            }
            List<InvokeEntry> due = new List<InvokeEntry>();
            foreach (InvokeEntry e in s_Invokes)
            {
                if (Time.frameCount > e.frame && Time.time >= e.time - TimeEpsilon)
                {
                    due.Add(e);
                }
            }
            foreach (InvokeEntry e in due)
            {
                s_Invokes.Remove(e);
                MonoBehaviour mb = e.target;
                if (mb == null || !mb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                MethodInfo m = MessageCache.Find(mb.GetType(), e.method, 0);
                if (m is null)
                {
                    Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                EngineHost.CallMethod(mb, m, null);
            }
        }
    }
}
