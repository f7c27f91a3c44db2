/*
 * Shows a story character's head image with optional mirroring and a 0.5-second fade-in.
 * updateHead is a coroutine that waits until the fade completes, and the same completion also
 * fires onVisibledCompleted. The nested CharacterName maps between head names and enum values,
 * falling back to None.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

namespace SolneDex.Bubble
{
    public class PlotCharacterHead : MonoBehaviour
    {
        private bool isVisibled = false;
        public Image headImage;
        public CanvasGroup canvasGroup;
        public Action onVisibledCompleted;

        public IEnumerator updateHead(bool flipx, bool flipy)
        {
            if (flipx || flipy)
            {
                // Flipping multiplies the current scale by -1, so a flip is relative: x scale 1
                // becomes -1, and flipping again makes it 1 again.
                Vector3 orgScale = headImage.rectTransform.localScale;
                headImage.rectTransform.localScale = new Vector3(orgScale.x * (flipx? -1: 1), orgScale.y* (flipy? -1: 1), orgScale.z);
            }
            FadeInImage(canvasGroup);
            // Yields each frame until the fade's completion callback sets isVisibled.
            while (!isVisibled)
            {
                yield return null;
            }
        }
        
        void FadeInImage(CanvasGroup canvasGroup, float time = 0.5f)
        {
            // Alpha is reset to 0 first so the tween always starts from fully transparent.
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(1, time).OnComplete(() =>
            {
                isVisibled = true;
                if (onVisibledCompleted != null)
                {
                    onVisibledCompleted();
                }
            });
        }
        
        public class CharacterName
        {
            public enum Name
            {
                None,
                AllenHead,
                LeonHead,
                PoppyHead,
                JoeyHead,
                BossHead,
                LanaHead,
                PipiHead
            }

            public static Name NameToType(string name)
            {
                // IsDefined matches exact, case-sensitive names, so "LeonHead" gives LeonHead
                // while "leonhead" or "1" gives None.
                if (Enum.IsDefined(typeof(Name), name))
                {
                    return (Name)Enum.Parse(typeof(Name), name);
                }
                else
                {
                    return Name.None;
                }
            }
            public static string TypeToName(Name type)
            {
                return type.ToString();
            }
        }
    }
}
