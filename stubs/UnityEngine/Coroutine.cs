// Stand-in for UnityEngine (Unity engine): Coroutine and the scheduler that resumes coroutines each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal bool finished;
        internal int resumeFrame;
        internal double resumeTime = double.NegativeInfinity;
        internal Func<bool> waitCondition;
        internal Coroutine waitingOn;
        internal Coroutine waiter;
        internal string invokeName;

        internal Coroutine()
        {
        }
    }

    internal static class Scheduler
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            running.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object y = c.routine.Current;
                c.resumeFrame = Time.frameCount + 1;
                c.resumeTime = double.NegativeInfinity;
                c.waitCondition = null;
                if (y is Coroutine child)
                {
                    if (child.finished) continue;
                    Wait(c, child);
                    return;
                }
                if (y is WaitForSeconds w)
                {
                    c.resumeTime = Time.timeD + w.seconds;
                    return;
                }
                if (y is AsyncOperation op)
                {
                    if (op.isDone) continue;
                    c.waitCondition = () => !op.isDone;
                    return;
                }
                if (y is YieldInstruction yi && yi.keepWaiting != null)
                {
                    if (!yi.keepWaiting()) continue;
                    c.waitCondition = yi.keepWaiting;
                    return;
                }
                if (y is CustomYieldInstruction cy)
                {
                    if (!cy.keepWaiting) continue;
                    c.waitCondition = () => cy.keepWaiting;
                    return;
                }
                if (y is IEnumerator nested)
                {
                    Coroutine sub = Start(c.owner, nested);
                    if (sub.finished) continue;
                    Wait(c, sub);
                    return;
                }
                // Any other yielded value, null included, resumes in the coroutine phase of the
                // next frame after Update. So a WaitForEndOfFrame or WaitForFixedUpdate that
                // reaches this line resumes with the other coroutines, while Unity resumes them at
                // the end of the frame or after FixedUpdate.
                return;
            }
        }

        static void Wait(Coroutine parent, Coroutine child)
        {
            parent.waitingOn = child;
            child.waiter = parent;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.finished = true;
            Coroutine w = c.waiter;
            if (w != null && !w.done && w.waitingOn == c)
            {
                w.waitingOn = null;
                Advance(w);
            }
        }

        /// <summary>The coroutine phase of a frame: resumes every coroutine whose wait is over.</summary>
        internal static void Run()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || c.waitingOn != null || Time.frameCount < c.resumeFrame) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (Time.timeD < c.resumeTime - 1e-5) continue;
                if (c.waitCondition != null)
                {
                    bool wait;
                    try
                    {
                        wait = c.waitCondition();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        c.done = true;
                        continue;
                    }
                    if (wait) continue;
                }
                Advance(c);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running)
            {
                if (c.owner == owner && ReferenceEquals(c.routine, routine)) c.done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running)
            {
                if (ReferenceEquals(c.owner, owner)) c.done = true;
            }
        }

        internal static IEnumerator Delayed(MonoBehaviour owner, string methodName, float time)
        {
            if (time > 0f) yield return new WaitForSeconds(time);
            else yield return null;
            Messages.Call(owner, methodName, null, 0);
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running)
            {
                if (ReferenceEquals(c.owner, owner) && c.invokeName != null && (methodName == null || c.invokeName == methodName)) c.done = true;
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine c in running) c.done = true;
            running.Clear();
        }
    }
}
