/*
 * Fades a full-screen dim overlay in and out with DOTween on its CanvasGroup and forwards clicks
 * on it. Init must run first: it caches the CanvasGroup, Image color and Button and hides the
 * object. showDim and hidDim share the dimmingToVisible and startDimming flags. Each fade's
 * completion handler checks dimmingToVisible to decide whether to deactivate, so the last
 * direction requested wins.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SolneDex.Bubble
{
    public class DimLayer : MonoBehaviour
    {
        [System.Serializable]
        public class OnDimLayerClicked : UnityEvent { }

        public float durationTime = 0.5f;
        private float timeThisShade;
        private Color fromColor;
        private Color toColor;
        private CanvasGroup canvasGroup;
        private Button dimButton;
        public OnDimLayerClicked onDimClicked;
        private Color FromColor { get { return dimmingToVisible ? fromColor : toColor; } }
        private Color ToColor { get { return dimmingToVisible ? toColor : fromColor; } }
        private bool dimmingToVisible;
        private bool startDimming;

        /// <summary>
        /// callback
        /// </summary>
        private Action completedCallback;

        /// <summary>
        /// A callback called when the shade is completed.
        /// </summary>
        public event Action OnCompleted
        {
            add { completedCallback += value; }
            remove { completedCallback -= value; }
        }

        public void Init()
        {
            canvasGroup = this.GetComponent<CanvasGroup>();
            toColor = this.GetComponent<Image>().color;
            dimButton = GetComponent<Button>();
            if (onDimClicked == null)
            {
                onDimClicked = new OnDimLayerClicked();
            }
            timeThisShade = 0f;
            startDimming = false;
            dimmingToVisible = false;

            fromColor = new Color(toColor.r, toColor.g, toColor.b, 0.4f);
            this.gameObject.SetActive(false);

        }

        public void OnDimClicked()
        {
            if (dimButton != null)
            {
                // The button stays disabled until the next show or hide fade completes, so
                // repeated clicks during a transition are ignored.
                dimButton.enabled = false;
            }

            // GetPersistentEventCount counts only listeners set in the inspector, so listeners
            // added at runtime with AddListener alone never fire here.
            if (onDimClicked != null && onDimClicked.GetPersistentEventCount() != 0)
            {
                onDimClicked.Invoke();
            }
        }

        public bool isVisibled()
        {
            // Unity's == treats a destroyed object as null, so this returns false instead of
            // throwing.
            return gameObject == null ? false : gameObject.activeSelf;
        }
        /// <summary>
        /// shade the specified time isTransparent delayTime.
        /// </summary>
        /// <param name="isTransparent">If set to <c>true</c> is transparent.</param>
        /// <param name="delayTime">Delay time.</param>
        internal void showDim(bool isTransparent = false, float delayTime = 0.2f)
        {
            // Ignored while the layer is already active or a fade is running, so a second show
            // cannot restart the fade.
            if (this.gameObject.activeSelf || startDimming)
            {
                Debug.Log($"show dim startDimming is {startDimming}");

                return;
            }

            float alpha = 0.8f;

            // The fade starts from alpha 0 and reaches 0.8. With isTransparent set it stays at 0,
            // but the layer and its click handling are still activated.
            canvasGroup.alpha = 0f;
            this.gameObject.SetActive(true);
            dimmingToVisible = true;
            startDimming = true;

            if (isTransparent)
            {
                alpha = 0f;
            }
            canvasGroup.DOFade(alpha, delayTime).OnComplete(() =>
            {
                // completedCallback fires after both show and hide fades.
                if (completedCallback != null)
                {
                    completedCallback();
                }
                if (!dimmingToVisible)
                {
                    this.gameObject.SetActive(false);
                }
                startDimming = false;
                timeThisShade = 0f;

                if (dimButton != null)
                {
                    dimButton.enabled = true;
                }
            });
        }

        public void hidDim(float delayTime = 0.01f)
        {
            if (!this.gameObject.activeSelf)
            {
                return;
            }

            // Killing the running tween without completing it means a pending show's completion
            // handler never runs, so only this hide's handler resets the flags.
            canvasGroup.DOKill();
            dimmingToVisible = false;
            startDimming = true;
            canvasGroup.DOFade(0, delayTime).OnComplete(() =>
            {
                if (completedCallback != null)
                {
                    completedCallback();
                }
                if (!dimmingToVisible)
                {
                    this.gameObject.SetActive(false);
                }
                startDimming = false;
                timeThisShade = 0f;

                if (dimButton != null)
                {
                    dimButton.enabled = true;
                }
            });
        }
    }
}
