// Stand-in for DOTween (Demigiant): Tween, Tweener and Sequence, advanced by the engine's frame clock.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween : ABSSequentiable
    {
        internal object target;
        internal float delay;
        internal float delayElapsed;
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool started;
        internal bool isComplete;
        internal Sequence sequenceParent;
        internal TweenCallback onComplete;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        internal virtual void Startup()
        {
            started = true;
        }

        // Sets the state at time loopTime inside loop number loopIndex.
        internal abstract void ApplyAt(float loopTime, int loopIndex);

        // Goes to time t counted from the end of the delay; reaching the end completes the tween.
        internal void Goto(float t)
        {
            if (!started)
            {
                Startup();
            }
            elapsed = t;
            // The small allowance keeps float rounding of summed frame times from adding a frame.
            if (t >= FullDuration - 1e-4f)
            {
                ApplyAt(duration, loops - 1);
                if (!isComplete)
                {
                    isComplete = true;
                    isPlaying = false;
                    onComplete?.Invoke();
                }
                return;
            }
            int loop = duration > 0 ? (int)(t / duration) : 0;
            ApplyAt(t - loop * duration, loop);
        }

        // One frame of a top-level tween: the delay first, then the timeline.
        internal void Tick(float dt)
        {
            if (!isPlaying)
            {
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = delayElapsed - delay;
            }
            Goto(elapsed + dt);
        }

        internal void Complete()
        {
            if (!active || isComplete)
            {
                return;
            }
            if (!started)
            {
                Startup();
            }
            if (loops >= 0)
            {
                Goto(FullDuration);
            }
        }

        internal virtual void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Complete();
            }
            active = false;
            isPlaying = false;
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Func<Tweener, Action<float>> setup;
        private Action<float> apply;
        internal float distance;

        // setup runs when the tween starts: it reads the start value, sets distance and returns the
        // setter taking the eased progress.
        internal Tweener(object target, float duration, Func<Tweener, Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            base.Startup();
            apply = setup(this);
            if (speedBased && sequenceParent == null)
            {
                duration = distance > 0 ? distance / duration : 0f;
            }
        }

        internal override void ApplyAt(float loopTime, int loopIndex)
        {
            if (TargetGone)
            {
                return;
            }
            float t = duration > 0 ? Math.Min(1f, loopTime / duration) : 1f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                t = 1f - t;
            }
            apply(EaseCurve.Evaluate(ease, t));
        }

        internal static Tweener Float(object target, Func<float> getter, Action<float> setter, float end, float duration)
        {
            return new Tweener(target, duration, tw =>
            {
                float start = getter();
                tw.distance = Math.Abs(end - start);
                return v => setter(start + (end - start) * v);
            });
        }

        internal static Tweener Vector(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            return new Tweener(target, duration, tw =>
            {
                Vector3 start = getter();
                Vector3 delta = end - start;
                tw.distance = delta.magnitude;
                return v => setter(start + delta * v);
            });
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        private float lastInsertTime;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastInsertTime, t);
        }

        public Sequence AppendInterval(float interval)
        {
            lastInsertTime = duration;
            duration += interval;
            return this;
        }

        private Sequence Insert(float at, Tween t)
        {
            lastInsertTime = at;
            t.sequenceParent = this;
            at += t.delay;
            int index = items.FindIndex(p => p.Key > at);
            items.Insert(index < 0 ? items.Count : index, new KeyValuePair<float, Tween>(at, t));
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        /// <summary>
        /// Unlike DOTween, the sequence's own ease and Yoyo loops have no effect here, since
        /// loopIndex is unused. A child that completed in an earlier loop is skipped, so it is not
        /// replayed. DOTween replays nested tweens on each Restart loop and runs them backward on
        /// Yoyo.
        /// </summary>
        internal override void ApplyAt(float loopTime, int loopIndex)
        {
            foreach (KeyValuePair<float, Tween> item in items.ToArray())
            {
                Tween t = item.Value;
                if (t.active && !t.isComplete && loopTime >= item.Key)
                {
                    t.Goto(Math.Min(loopTime - item.Key, t.FullDuration));
                }
            }
        }

        internal override void Kill(bool complete)
        {
            base.Kill(complete);
            foreach (KeyValuePair<float, Tween> item in items)
            {
                item.Value.Kill(false);
            }
        }
    }

    // Holds the top-level tweens and advances them once a frame.
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static bool hooked;

        internal static void EnsureHooked()
        {
            if (hooked)
            {
                return;
            }
            hooked = true;
            StandIn.FrameHook += Update;
            StandIn.ResetHook += tweens.Clear;
        }

        internal static void Add(Tween t)
        {
            EnsureHooked();
            tweens.Add(t);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.sequenceParent == null && Equals(t.target, target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        private static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.sequenceParent != null)
                {
                    continue;
                }
                if (t.TargetGone)
                {
                    t.Kill(false);
                    continue;
                }
                try
                {
                    t.Tick(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.Kill(false);
                }
                if (t.isComplete)
                {
                    t.Kill(false);
                }
            }
            tweens.RemoveAll(t => !t.active || t.sequenceParent != null);
        }
    }
}
