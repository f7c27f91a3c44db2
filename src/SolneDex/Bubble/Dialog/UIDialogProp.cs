/*
 * Shows one item in a dialog: the item's sprite, with the image resized to the sprite, and its
 * count written as X followed by the number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// 对话框道具.
    /// </summary>
    public class UIDialogProp : MonoBehaviour
    {
        public Image mPropImage;
        public TMPro.TextMeshProUGUI mPropCount;

        /// <summary>
        /// 初始化，根据道具类型.
        /// </summary>
        public void UpdatePropUI(Sprite img, int count)
        {
            // The sprite bounds are multiplied by 100, so a sprite 1.28 by 0.64 wide gives an
            // image size of 128 by 64.
            mPropImage.rectTransform.sizeDelta = new Vector2(img.bounds.size.x * 100, img.bounds.size.y * 100);
            mPropImage.overrideSprite = img;
            mPropCount.text = string.Format("X{0}", count);
        }
    }
}
