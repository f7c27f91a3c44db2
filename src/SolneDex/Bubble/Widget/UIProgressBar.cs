/*
 * Set thresholds with SetStarValue, then call RequestUpdate to place the stars along the bar and
 * refresh it; setting ProgressValue afterwards only recomputes the mask fill and star states. The
 * star thresholds are the only state the layout, the fill and the reached checks read, and
 * MaxValue scans them each time. OnStarStateChangedEvent is raised from UpdateProgress only.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble.Widget
{
    /// <summary>
    /// Score bar with stars at score thresholds. The bar is full at the highest threshold; a star
    /// is reached once the value is at or above its threshold, and each change of a star's state
    /// is reported.
    /// </summary>
    public class UIProgressBar : MonoBehaviour
    {
        [SerializeField]
        private StarProgressBarMask _mask;

        [SerializeField]
        private StarProgressBarStar[] _stars;

        [SerializeField]
        private RectTransform _barRect;

        private int _value;

        public event Action<StarProgressBarStar, bool> OnStarStateChangedEvent;

        public int ProgressValue
        {
            get { return _value; }
            set
            {
                _value = value;
                UpdateProgress();
            }
        }

        /// <summary>
        /// Sets the threshold of every star with this index, since several stars may share one.
        /// Nothing changes on screen until RequestUpdate runs or ProgressValue is set.
        /// </summary>
        public void SetStarValue(int index, float value)
        {
            foreach (var star in _stars)
            {
                if (star.index == index)
                {
                    star.value = value;
                }
            }
        }

        /// <summary>
        /// Places each star along the bar at its share of the highest threshold.
        /// </summary>
        public void RequestUpdate()
        {
            float max = MaxValue();
            foreach (var star in _stars)
            {
                // Example: thresholds 1000, 2000 and 4000 give positions 0.25, 0.5 and 1. When no
                // threshold is positive, max stays 0 and every star sits at 0.
                star.position = max > 0 ? star.value / max : 0;
                if (_barRect != null)
                {
                    var starRect = star.transform as RectTransform;
                    if (starRect != null)
                    {
                        // Only x changes: the fraction times the bar's current width. The star
                        // keeps its vertical position.
                        starRect.anchoredPosition = new Vector2(star.position * _barRect.rect.width, starRect.anchoredPosition.y);
                    }
                }
            }
            UpdateProgress();
        }

        public void ResetProgress()
        {
            // Star states are cleared here without raising OnStarStateChangedEvent, unlike in
            // UpdateProgress.
            _value = 0;
            _mask.Value = 0;
            foreach (var star in _stars)
            {
                star.SetReached(false);
                star.SetStarImageOn(false);
            }
        }

        public int GetNumStarReached()
        {
            int count = 0;
            foreach (var star in _stars)
            {
                if (star.m_isReached)
                {
                    count++;
                }
            }
            return count;
        }

        private float MaxValue()
        {
            float max = 0;
            foreach (var star in _stars)
            {
                max = Mathf.Max(max, star.value);
            }
            return max;
        }

        private void UpdateProgress()
        {
            float max = MaxValue();
            // Example: value 3000 with top threshold 4000 fills 0.75; any value above 4000 is
            // clamped to a full bar. The int is divided by a float, so the division is not
            // truncated.
            _mask.Value = max > 0 ? Mathf.Clamp01(_value / max) : 0;
            foreach (var star in _stars)
            {
                // A star whose threshold is 0 or below is never reached, so an unset star stays
                // off even at score 0.
                bool reached = star.value > 0 && _value >= star.value;
                // Only changes of state are applied and reported, so repeated updates at the same
                // score raise no events.
                if (reached != star.m_isReached)
                {
                    star.SetReached(reached);
                    star.SetStarImageOn(reached);
                    if (OnStarStateChangedEvent != null)
                    {
                        OnStarStateChangedEvent(star, reached);
                    }
                }
            }
        }
    }
}
