/*
 * Loading spinner for a UI Image. Start launches _LoadingAnim2, which keeps the image fully filled
 * and rotates it about z every frame until the coroutine stops with the object. _LoadingAnim is a
 * stepwise fill animation that reads _delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace SolneDex.Bubble
{
    public class SimpleLoadingProgress : MonoBehaviour
    {
        [SerializeField]
        private Image _loadingImage;

        [SerializeField]
        private float _delay = 0.3f;

        /// <summary>
        /// Degrees per second added to the z angle. The default of -360 makes one full turn per
        /// second with the angle decreasing.
        /// </summary>
        [SerializeField]
        private float _speed = -360f;

        void Start()
        {
            StartCoroutine(_LoadingAnim2());
        }

        void Update()
        {

        }

        IEnumerator _LoadingAnim2()
        {
            _loadingImage.fillClockwise = false;
            _loadingImage.fillAmount = 1;

            var speed = _speed;
            while (true)
            {
                var angles = _loadingImage.rectTransform.eulerAngles;
                // Scaling by deltaTime keeps the turning rate independent of frame rate.
                angles.z += Time.deltaTime * speed;
                _loadingImage.rectTransform.eulerAngles = angles;
                yield return null;
            }
        }
        /// <summary>
        /// Fills in twelve clockwise steps of 1/12, then empties in twelve counter-clockwise steps.
        /// Each step waits _delay seconds, so with 0.3 one full cycle takes 7.2 seconds.
        /// </summary>
        IEnumerator _LoadingAnim()
        {
            var delay = _delay;
            var fillPer = 1f / 12f;

            while (true)
            {
                //顺时针增加
                _loadingImage.fillClockwise = true;
                for (int curIndex = 1; curIndex <= 12; ++curIndex)
                {
                    var fill = curIndex * fillPer;
                    _loadingImage.fillAmount = fill;
                    yield return new WaitForSeconds(delay);
                }

                //逆时针减少
                _loadingImage.fillClockwise = false;
                for (int curIndex = 1; curIndex <= 12; ++curIndex)
                {
                    var fill = 1 - curIndex * fillPer;
                    _loadingImage.fillAmount = fill;
                    yield return new WaitForSeconds(delay);
                }
            }
        }
    }
}
