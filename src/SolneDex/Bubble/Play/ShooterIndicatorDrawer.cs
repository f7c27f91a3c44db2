/*
 * Turns the indicator's key points into pooled ShooterDot entities. StartDraw, StopDraw and
 * OnRefresh each store their input and rebuild every dot, so dots show only while drawing is on
 * and an indicator is set. SetColor recolours the current dots and keeps the colour for dots made
 * later.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Draws the aim line as shooter dots spaced by the indicator's gap along its key points.
    /// </summary>
    public class ShooterIndicatorDrawer : MonoBehaviour, IShooterIndicatorDrawer
    {
        readonly List<ShooterDot> _dots = new List<ShooterDot>();
        ShooterIndicator _indicator;
        Color _color = Color.white;
        bool _isDrawing;

        public List<ShooterDot> m_dots
        {
            get { return _dots; }
        }

        public void StartDraw()
        {
            _isDrawing = true;
            Redraw();
        }

        public void StopDraw()
        {
            _isDrawing = false;
            Redraw();
        }

        public void OnRefresh(ShooterIndicator indicator)
        {
            _indicator = indicator;
            Redraw();
        }

        public void SetColor(Color color)
        {
            _color = color;
            foreach (var dot in _dots)
            {
                dot.GetComponent<SpriteRenderer>().color = color;
            }
        }

        /// <summary>
        /// Returns all old dots to the pool, then walks the key points as one path, placing a dot
        /// every gap of path length, starting one gap in. A gap of zero or less would never
        /// advance, so nothing is drawn. For gap 1 with segments of 1.5 and 1, dots land at 1 and
        /// 2, the second halfway along the second segment.
        /// </summary>
        void Redraw()
        {
            foreach (var dot in _dots)
            {
                dot.Despawn();
            }
            _dots.Clear();
            if (!_isDrawing || _indicator == null || _indicator.gap <= 0f)
            {
                return;
            }
            var points = _indicator.keyPoint;
            float travelled = 0f;
            float next = _indicator.gap;
            for (int i = 1; i < points.Count; i++)
            {
                Vector2 from = points[i - 1];
                Vector2 to = points[i];
                float length = Vector2.Distance(from, to);
                // next always exceeds travelled here, so a zero-length segment is skipped and the
                // lerp never divides by zero.
                while (next <= travelled + length)
                {
                    var dot = SingletonMonoBehavior<BubbleEntityFactory>.Instance.SpawnEntity<ShooterDot>(EntityType.Type.ShooterDot);
                    dot.transform.SetParent(transform, false);
                    Vector2 p = Vector2.Lerp(from, to, (next - travelled) / length);
                    dot.transform.position = new Vector3(p.x, p.y, transform.position.z);
                    // Path length from the first key point.
                    dot.distance = next;
                    dot.GetComponent<SpriteRenderer>().color = _color;
                    _dots.Add(dot);
                    next += _indicator.gap;
                }
                travelled += length;
            }
        }
    }
}
