// Stand-in for DOTween (Demigiant): the static entry points and the chainable settings.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// Only hooks the frame update here, while DOTween's Init takes optional recycling,
        /// safe-mode and log settings and returns an IDOTweenInit for further setup.
        /// </summary>
        public static void Init()
        {
            TweenManager.EnsureHooked();
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener(null, duration, tw =>
            {
                tw.distance = Math.Abs(to - from);
                return v => onVirtualUpdate(from + (to - from) * v);
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (!t.started)
            {
                t.speedBased = isSpeedBased;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (!t.started)
            {
                t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.isComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            t.Kill(complete);
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && t.isPlaying;
        }

        // Lets a coroutine wait until the tween completes or is killed.
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new YieldInstruction(() => t.active && !t.isComplete);
        }
    }
}
