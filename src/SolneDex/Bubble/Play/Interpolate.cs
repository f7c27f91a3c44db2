using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Easing curves. Each curve maps (start, distance, elapsedTime, duration) to a value going
    /// from start to start + distance as elapsedTime goes from 0 to duration.
    /// </summary>
    public static class Interpolate
    {
        public enum EaseType
        {
            EaseInSine
        }

        public delegate float Function(float start, float distance, float elapsedTime, float duration);

        public static Function Ease(EaseType type)
        {
            switch (type)
            {
                case EaseType.EaseInSine:
                    return EaseInSine;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Starts slowly and speeds up; elapsedTime past duration gives the end value.
        /// </summary>
        private static float EaseInSine(float start, float distance, float elapsedTime, float duration)
        {
            if (elapsedTime > duration)
            {
                elapsedTime = duration;
            }
            return -distance * Mathf.Cos(elapsedTime / duration * (Mathf.PI / 2)) + distance + start;
        }
    }
}
