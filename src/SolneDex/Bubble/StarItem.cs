/*
 * Animates one result star into its earned state. Init must run first on the animated path, since
 * it records the original scale the tween returns to. attachGlodStar does nothing for false.
 * Otherwise it either swaps straight to the selected sprite or drops the star in, tilting, fading
 * and shrinking it from an enlarged size while a star-specific sound plays.
 */
using System;
using DG.Tweening;
using SolneDex.Bubble.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble
{
    public class StarItem : MonoBehaviour
    {
        public Sprite selectedImage;

        private Sprite defaultImage;

        public Image image;

        public Image DestImage;

        public int StarIndex;

        public ParticleSystem particleSystem;



        private Vector3 mOrgSize;

        private Transform mRootTranform;

        public void Init (Transform parent)
        {
            mRootTranform = parent;
            mOrgSize = image.rectTransform.localScale;
        }

        public void attachGlodStar (bool isAttached, bool isAnim = false, Action cb = null)
        {
            if (!isAttached) {
                return;
            }
            if (image == null) {
                image = GetComponent<Image> ();
            }
            if (defaultImage == null) {
                defaultImage = image.sprite;
            }
            if (!isAnim) {
                // isAttached is always true here, so this always picks selectedImage.
                this.image.sprite = !isAttached ? defaultImage : this.selectedImage;

            } else {
                if (DestImage == null) {
                    return;
                }
                playSound ();
                image.rectTransform.localRotation = new Quaternion (0, 0, 10, image.rectTransform.localRotation.w);
                image.color = new Color (image.color.r, image.color.g, image.color.b, 0);
                // Starts 5 units larger on x and y; the scale, rotation and fade tweens each last
                // 0.3 seconds.
                image.rectTransform.localScale = new Vector3 (mOrgSize.x + 5, mOrgSize.y + 5, mOrgSize.z);
                image.gameObject.SetActive (true);

                // DOScale with a float sets all three axes to that value, taken from mOrgSize.x.
                Tweener tweener1 = image.rectTransform.DOScale (mOrgSize.x * 0.6f, 0.3f).OnComplete (() => {
                    // After the shrink to 0.6 of the original, particles play, the star bounces
                    // back over 0.1 seconds and DestImage is hidden when that bounce ends. cb runs
                    // without waiting for the bounce.
                    particleSystem.gameObject.SetActive (true);
                    particleSystem.Play ();
                    image.rectTransform.DOScale (mOrgSize.x, 0.1f).OnComplete (() => {
                        DestImage.gameObject.SetActive (false);
                    });
                    AudioManager.Instance.PlaySound (SfxSoundType.Sfx_Win_Star_Down);
                    if (cb != null) {
                        cb ();
                    }
                });
                Tweener tweener2 = image.rectTransform.DORotate (Vector3.zero, 0.3f, RotateMode.Fast);
                Tweener tweener = image.DOFade (1f, 0.3f);
                DOTween.Sequence ()
                    .Join (tweener2)
                    .Join (tweener1)
                    .Join (tweener);
            }

        }

        private void playSound ()
        {
            SfxSoundType soundType = SfxSoundType.Sfx_Get_Star_01;
            // StarIndex 1 to 3 picks its own sound; any other value keeps the first.
            switch (this.StarIndex)
            {
                case 1:
                    soundType = SfxSoundType.Sfx_Get_Star_01;
                    break;
                case 2:
                    soundType = SfxSoundType.Sfx_Get_Star_02;
                    break;
                case 3:
                    soundType = SfxSoundType.Sfx_Get_Star_03;
                    break;
                default:
                    break;
            }
            AudioManager.Instance.PlaySound (soundType);
        }

    }
}
