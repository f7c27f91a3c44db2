/*
 * Shows a bucket's score popup for a set time, then raises and fades its text and despawns.
 * PlayAnim cancels any running animation and restarts from the start, so repeated calls keep the
 * popup up. IsInFadeOut tells whether the fade has begun, and OnScoreDespawnEvent fires once at
 * despawn and is then cleared.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Score popup above a bucket; catches add to it until it starts fading out.
    /// </summary>
    public class BucketScoreEntity : BubbleScoreEntityBase
    {
        [SerializeField]
        float _showTime = 0.8f;
        [SerializeField]
        float _fadeTime = 0.5f;
        [SerializeField]
        float yDelta = 0.5f;

        bool _isFadingOut;

        public event Action OnScoreDespawnEvent;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.BucketScore; }
        }

        public override void Reset()
        {
            base.Reset();
            _isFadingOut = false;
        }

        /// <summary>
        /// Shows the popup again for the full show time, after which it rises, fades and
        /// despawns.
        /// </summary>
        public void PlayAnim()
        {
            StopAllCoroutines();
            // Reset clears the fade flag, so IsInFadeOut reads false again while the restarted
            // popup is shown.
            Reset();
            StartCoroutine(Animate());
        }

        IEnumerator Animate()
        {
            yield return new WaitForSeconds(_showTime);
            _isFadingOut = true;
            for (float t = 0f; t < _fadeTime; t += Time.deltaTime)
            {
                // With yDelta 0.5 and _fadeTime 0.5, at t = 0.25 the text sits 0.25 up and its
                // alpha is 0.5.
                textMesh.transform.localPosition = new Vector3(0f, yDelta * t / _fadeTime, 0f);
                Color c = textMesh.color;
                textMesh.color = new Color(c.r, c.g, c.b, 1f - t / _fadeTime);
                yield return null;
            }
            Despawn();
        }

        public bool IsInFadeOut()
        {
            return _isFadingOut;
        }

        public override void OnDespawn()
        {
            // Stopping the coroutine first keeps a running Animate from moving or fading the text
            // after despawn. Clearing the handlers after they fire means a reused popup starts
            // with none.
            StopAllCoroutines();
            base.OnDespawn();
            if (OnScoreDespawnEvent != null)
            {
                OnScoreDespawnEvent();
            }
            OnScoreDespawnEvent = null;
        }
    }
}
