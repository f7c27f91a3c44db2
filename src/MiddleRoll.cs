/*
 * Switches the wheel's center button between two looks: a free-spin sprite with the cost text
 * hidden, or the original sprite with the coin cost shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MiddleRoll : MonoBehaviour
{
    public Sprite spinSprite;
    public TextMeshProUGUI rewardTxt;
    private Sprite normalSprite;
    public Image midlleImage;

    public void updateRewardText(int reward)
    {
        rewardTxt.text = reward.ToString();
    }

    public void updateSpinMidlleRoll(bool isFree)
    {
        // The original sprite is cached on the first call only, because later calls change
        // overrideSprite and leave sprite as it was.
        if (normalSprite == null)
        {
            normalSprite = midlleImage.sprite;
        }

        if (isFree)
        {
            midlleImage.overrideSprite = spinSprite;
            rewardTxt.gameObject.SetActive(false);
        }
        else
        {
            midlleImage.overrideSprite = normalSprite;
            rewardTxt.gameObject.SetActive(true);
        }
    }
}
