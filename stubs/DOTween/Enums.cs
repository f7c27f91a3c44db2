// Stand-in for DOTween (Demigiant): enums, callback delegates and the easing curves.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        OutQuad,
        OutQuart
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Ignore,
        Full3D
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    internal static class EaseCurve
    {
        // Maps the linear progress t (0..1) through the curve.
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.OutQuart:
                    float u = t - 1f;
                    return 1f - u * u * u * u;
                default:
                    return t;
            }
        }
    }
}

namespace DG.Tweening.Core
{
    // Root of everything that can sit on a Sequence's timeline.
    public abstract class ABSSequentiable
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Options of tweens whose plugin takes none.
    public struct NoOptions
    {
    }
}
