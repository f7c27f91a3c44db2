/*
 * Shows one booster reward slot: a count label and an icon whose rect is sized from the sprite's
 * world bounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterItem : MonoBehaviour {
    public Text needNumber;
    public Image boosterImage;
    public BoosterItem() {

    }
    public void updateImageText(int count,Sprite img) 
    {
        gameObject.SetActive(false);
        if (needNumber != null)
            needNumber.text = count.ToString();
        if (boosterImage != null) {
            // Bounds are in world units scaled by 100, so a 0.5 by 0.4 sprite gives a 50 by 40
            // rect.
            boosterImage.rectTransform.sizeDelta = new Vector2(img.bounds.size.x * 100, img.bounds.size.y * 100);
            boosterImage.overrideSprite = img;
        }
        gameObject.SetActive(true);
    }
}
