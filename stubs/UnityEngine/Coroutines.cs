// Stand-in for UnityEngine's coroutine types (Unity can't run here): Coroutine and the yield instructions.
// A Coroutine keeps a stack of nested enumerators and what it waits for; PlayerLoop resumes it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines for the yield instructions shown: Step advances a coroutine's stack of
    /// nested enumerators until it yields something to wait for, PlayerLoop resumes it later, and a
    /// coroutine that ends or throws resumes the coroutines waiting on it.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Work that runs beside the frames; a coroutine that yields it resumes once it is done.</summary>
    public abstract class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This stub offers only isDone, unlike Unity's AsyncOperation, which also has progress,
        /// priority, allowSceneActivation and a completed event.
        /// </summary>
        public bool isDone { get { return IsDone(); } }

        internal abstract bool IsDone();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Coroutine, Operation, Done }

        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Wait wait;
        /// <summary>Frame from which a Frame or EndOfFrame wait may resume.</summary>
        internal int resumeFrame;
        /// <summary>Scaled time from which a Seconds wait may resume.</summary>
        internal double resumeTime;
        /// <summary>What an Operation wait waits for.</summary>
        internal AsyncOperation operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool IsDone { get { return wait == Wait.Done; } }

        /// <summary>Runs the routine until it yields something to wait for, or ends.</summary>
        internal void Step()
        {
            while (wait != Wait.Done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (wait == Wait.Done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is WaitForSeconds seconds)
                {
                    wait = Wait.Seconds;
                    resumeTime = Time.preciseTime + seconds.m_Seconds - 1e-6;
                    resumeFrame = Time.frameCount + 1;
                    return;
                }
                if (current is WaitForEndOfFrame)
                {
                    wait = Wait.EndOfFrame;
                    resumeFrame = Time.frameCount + (PlayerLoop.inEndOfFrame ? 1 : 0);
                    return;
                }
                if (current is Coroutine other)
                {
                    if (other.IsDone) continue;
                    wait = Wait.Coroutine;
                    other.waiters.Add(this);
                    return;
                }
                if (current is AsyncOperation op)
                {
                    if (op.isDone) continue;
                    wait = Wait.Operation;
                    operation = op;
                    return;
                }
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = Wait.Frame;
                resumeFrame = Time.frameCount + 1;
                return;
            }
        }

        internal void Stop()
        {
            wait = Wait.Done;
            PlayerLoop.coroutines.Remove(this);
        }

        private void Finish()
        {
            Stop();
            foreach (Coroutine waiter in waiters.ToArray())
            {
                if (waiter.wait != Wait.Coroutine) continue;
                waiter.wait = Wait.Frame;
                waiter.Step();
            }
            waiters.Clear();
        }
    }
}
