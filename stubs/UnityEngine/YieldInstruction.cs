// Stand-in for UnityEngine (Unity engine): YieldInstruction, WaitForSeconds, CustomYieldInstruction, WaitUntil.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
        /// <summary>For other stand-ins (e.g. a tween's WaitForCompletion): a coroutine yielding this waits while it returns true.</summary>
        internal readonly Func<bool> keepWaiting;

        public YieldInstruction()
        {
        }

        internal YieldInstruction(Func<bool> keepWaiting)
        {
            this.keepWaiting = keepWaiting;
        }
    }

    /// <summary>Waits for this many seconds of scaled game time, and at least one frame.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting { get { return !predicate(); } }
    }

}
