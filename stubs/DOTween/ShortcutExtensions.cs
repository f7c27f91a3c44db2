// Stand-in for DOTween (Demigiant): the shortcut tweens on engine objects.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.Float(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Tweener.Float(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Tweener.Float(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(x, p.y, p.z);
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.Float(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.eulerAngles, e => target.eulerAngles = e, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localRotation.eulerAngles, e => target.localRotation = Quaternion.Euler(e), endValue, duration, mode);
        }

        // Moves the world position from where the transform stands through the waypoints at an even speed.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            // pathMode is never read in this stub, and in DOTween it only decides how SetLookAt
            // orients the target along the path.
            Vector3[] waypoints = (Vector3[])path.Clone();
            return new Tweener(target, duration, tw =>
            {
                List<Vector3> points = new List<Vector3> { target.position };
                points.AddRange(waypoints);
                List<Vector3> line = pathType == PathType.CatmullRom ? CatmullRom(points) : points;
                float[] lengths = new float[line.Count];
                for (int i = 1; i < line.Count; i++)
                {
                    lengths[i] = lengths[i - 1] + (line[i] - line[i - 1]).magnitude;
                }
                float total = lengths[line.Count - 1];
                tw.distance = total;
                return v => target.position = PointAt(line, lengths, total * v);
            });
        }

        private static Color WithAlpha(Color c, float a)
        {
            return new Color(c.r, c.g, c.b, a);
        }

        private static Tweener Rotate(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, tw =>
            {
                Vector3 start = getter();
                Vector3 delta = end - start;
                if (mode == RotateMode.Fast)
                {
                    delta = new Vector3(ShortAngle(delta.x), ShortAngle(delta.y), ShortAngle(delta.z));
                }
                tw.distance = delta.magnitude;
                return v => setter(start + delta * v);
            });
        }

        private static float ShortAngle(float a)
        {
            a %= 360f;
            if (a > 180f)
            {
                a -= 360f;
            }
            else if (a <= -180f)
            {
                a += 360f;
            }
            return a;
        }

        // Samples a Catmull-Rom spline through every point; the end tangents mirror the neighbours.
        private static List<Vector3> CatmullRom(List<Vector3> p)
        {
            // Fixed at ten samples per segment here, while DOTween's DOPath takes this as a
            // resolution argument whose default is 10.
            const int steps = 10;
            List<Vector3> line = new List<Vector3> { p[0] };
            int n = p.Count;
            for (int i = 0; i < n - 1; i++)
            {
                Vector3 p0 = i > 0 ? p[i - 1] : p[0] * 2f - p[1];
                Vector3 p1 = p[i];
                Vector3 p2 = p[i + 1];
                Vector3 p3 = i + 2 < n ? p[i + 2] : p2 * 2f - p1;
                for (int s = 1; s <= steps; s++)
                {
                    float t = s / (float)steps;
                    float t2 = t * t;
                    float t3 = t2 * t;
                    line.Add((p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f);
                }
            }
            return line;
        }

        private static Vector3 PointAt(List<Vector3> line, float[] lengths, float d)
        {
            for (int i = 1; i < line.Count; i++)
            {
                if (d <= lengths[i])
                {
                    float seg = lengths[i] - lengths[i - 1];
                    float f = seg > 0 ? (d - lengths[i - 1]) / seg : 1f;
                    return line[i - 1] + (line[i] - line[i - 1]) * f;
                }
            }
            return line[line.Count - 1];
        }
    }
}
