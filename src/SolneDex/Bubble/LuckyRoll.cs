/*
 * Runs the lucky wheel. Init fills a weighted shuffle bag with the wheel's WrapItem slots, taken
 * from the manager's free or paid prize list. OnStartSpin draws a slot, tweens the panel several
 * turns so it lands inside that slot's angle range, then shows the prize with spine light and
 * particles, grants it and logs analytics. When the light ends, it restores the shade and calls
 * OnRollAnimCompleted.
 */
using DG.Tweening;
using SolneDex.Bubble;
using SolneDex.Bubble.Dialog;
using SolneDex.Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LuckyItem : MonoBehaviour
{
    public TMPro.TextMeshProUGUI mText;
    public Image luckyItemIcon;

    public void updateText(int mul)
    {
        mText.text = string.Format("x{0}", mul);
    }

    public void updateTextStr(string mul)
    {
        mText.text = mul;
    }

    public void updateImage(Sprite img)
    {
        Vector3 imgSize = img.bounds.size;
        // The sprite's bounds are in world units, and multiplying by 100 gives pixels for sprites
        // at 100 pixels per unit. For example, bounds of 1.28 by 0.64 give a 128 by 64 rect.
        luckyItemIcon.rectTransform.sizeDelta = new Vector2(imgSize.x * 100, imgSize.y * 100);
        luckyItemIcon.overrideSprite = img;
    }

    public void updateUI(Sprite img, int mul)
    {
        gameObject.SetActive(false);
        updateText(mul);
        updateImage(img);
        gameObject.SetActive(true);
    }
}

namespace SolneDex.Bubble
{
    public class LuckyRoll : MonoBehaviour
    {
        /// <summary>
        /// Shows a copy of the won prize over the wheel during the reward animation.
        /// </summary>
        public LuckyItem LotteryItem;
        public SpinAnim SpineLight;
        public ParticleSystem particleSystem;

        private LuckyRollManager luckRollManager;
        public CanvasGroup shadeView;
        private ResourceManager gameResourceManager;
        private RectTransform mRoolPanel;
        private float mDelta = 0.5f;
        private float timeThisShade;
        /// <summary>
        /// True while idle. It becomes false when a spin starts and true again only after the
        /// reward animation ends, or right away if the landed slot has no LuckyItem.
        /// </summary>
        private bool isPause = true;
        PlayerInventory inventory;
        private PlayerProfile playerProfile;
        /// <summary>
        /// Each slot's selectProbability is its weight when the landing slot is drawn.
        /// </summary>
        private Dest.Math.ShuffleBag<WrapItem> specialWarpItemList;
        private bool mIsFree;
        public Action OnRollAnimCompleted;

        public void Init(bool isFree, LuckyRollManager lm)
        {
            playerProfile = UserProfileManager.Instance.GetPlayer();
            inventory = playerProfile.m_inventory;
            mRoolPanel = GetComponent<RectTransform>();
            gameResourceManager = ResourceManager.Instance;
            specialWarpItemList = new Dest.Math.ShuffleBag<WrapItem>();
            luckRollManager = lm;
            initSpecialWarpList(isFree);
        }

        private void loadWrapItemByName(WrapItem item, WrapItem.Name name)
        {
            // The enum name splits at the underscore into an item name and an amount. For example,
            // Coin_25 gives Coin and 25.
            string[] arrayWarp = WrapItem.TypeToName(name).Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
            int mulSize = int.Parse(arrayWarp[1]);
            item.itemType = WrapItem.NameToInventoryType(arrayWarp[0]);
            item.mulSize = mulSize;
            Sprite itemSp = gameResourceManager.getInventoryImage(item.itemType);
            item.luckyItem.updateUI(itemSp, mulSize);
        }

        internal void initSpecialWarpList(bool isFree)
        {
            // When the free flag changes, the bag is emptied so that the block below refills it
            // from the matching prize list.
            if (mIsFree != isFree)
            {
                if (specialWarpItemList.Count != 0)
                {
                    specialWarpItemList.Clear();
                }
                mIsFree = isFree;
            }
            // A filled bag is reused, so repeated calls with the same flag keep the current slot
            // setup.
            if (specialWarpItemList.Count == 0)
            {
                WrapItem[] listWarpItem = GetComponentsInChildren<WrapItem>(true);
                List<WrapItemProbability> listPro = luckRollManager.GetShowWrapItemList(isFree);
                // Slots are paired with prizes by index, so the number of child slots has to equal
                // the list length. Otherwise the bag stays empty.
                if (listWarpItem.Length != listPro.Count)
                {
                    Debug.LogError("init special warp list failed!");
                    return;
                }
                for (var i = 0; i < listWarpItem.Length; i++)
                {
                    WrapItemProbability pro = listPro[i];
                    listWarpItem[i].setupProbability(pro);
                    specialWarpItemList.Add(listWarpItem[i], pro.selectProbability);
                    loadWrapItemByName(listWarpItem[i], pro.name);
                }
            }
        }

        public bool isRolling()
        {
            return !isPause;
        }

        public void OnStartSpin()
        {
            if (!isPause)
            {
                return;
            }

            // The integer Range excludes its upper bound, so the wheel makes 3, 4 or 5 full turns.
            int randomCircle = UnityEngine.Random.Range(3, 6);
            isPause = false;
            WrapItem randomItem = specialWarpItemList.NextItem();
            // Example: 4 turns and a slot spanning 30 to 60 that picks 40 give toAngle 320 and a
            // total of -(1440 + 320) = -1760 degrees, turned in 3 seconds.
            float toAngle = 360 - UnityEngine.Random.Range(randomItem.MinAngle, randomItem.MaxAngle);
            float totalAngle = (360 * randomCircle + toAngle) * -1;
            mRoolPanel.DORotate(new Vector3(0, 0, totalAngle), 3, RotateMode.FastBeyond360)
                      .OnComplete(() =>
                      {
                          LuckyItem resultItem = randomItem.luckyItem;
                          if (resultItem != null)
                          {
                              SpineLight.gameObject.SetActive(true);
                              if (particleSystem != null)
                              {
                                  particleSystem.gameObject.SetActive(true);
                                  particleSystem.loop = true;
                              }
                              LotteryItem.gameObject.SetActive(false);
                              LotteryItem.updateTextStr(resultItem.mText.text);
                              LotteryItem.updateImage(resultItem.luckyItemIcon.overrideSprite);
                              LotteryItem.gameObject.SetActive(true);
                              // Runs after the spine light finishes. isPause is set only after
                              // OnRollAnimCompleted, so the dialog's refresh runs while isRolling
                              // still returns true.
                              SpineLight.OnCompleted = () =>
                              {
                                  if (this.particleSystem != null)
                                  {
                                      particleSystem.loop = false;
                                      particleSystem.Stop();
                                      particleSystem.gameObject.SetActive(false);
                                  }
                                  LotteryItem.gameObject.SetActive(false);
                                  SpineLight.gameObject.SetActive(false);

                                  shadeView.alpha = 1f;
                                  if (OnRollAnimCompleted != null)
                                  {
                                      OnRollAnimCompleted();
                                  }
                                  isPause = true;

                              };
                              // The shade is dimmed while the reward is shown and set back to full
                              // opacity when the light ends.
                              shadeView.alpha = 0.7f;
                              SpineLight.play();
                              if (this.particleSystem != null)
                              {
                                  particleSystem.Play();
                              }

                              // Hearts restore health instead of going into the inventory, with
                              // the amount taken from the number in the enum name.
                              if (randomItem.itemType == InventoryItemType.Name.Heart)
                              {
                                  playerProfile.RestoreHealth(randomItem.mulSize);
                              }
                              else
                              {
                                  inventory.AddItem(randomItem.itemType, randomItem.mulSize);
                              }
                              if (randomItem.itemType == InventoryItemType.Name.Coin)
                              {
                                  AN_GameAnalytics.ExtraBonus(randomItem.mulSize, (int)GameAnalyticsArgsName.ExtraBonusName.luckyDraw);
                              }
                              else if (randomItem.itemType != InventoryItemType.Name.None)
                              {
                                  var spentConfig = gameResourceManager.getSalePropsInfo();
                                  var propsSpentConfig = spentConfig.getInfoByName(randomItem.itemType);
                                  //每个道具的金币消耗
                                  var spentPerProp = propsSpentConfig.spentCoin / propsSpentConfig.replenishmentNumber;
                                  // The per-item coin value is the pack price divided by its
                                  // count, so a 300-coin pack of 3 items reports 100.
                                  AN_GameAnalytics.ExtraBonus(InventoryItemType.TypeToName(randomItem.itemType), randomItem.mulSize, spentPerProp, (int)GameAnalyticsArgsName.ExtraBonusName.luckyDraw);
                              }
                          }
                          else
                          {
                              // With no LuckyItem on the slot, nothing is granted and the wheel is
                              // freed without calling OnRollAnimCompleted.
                              isPause = true;
                          }
                      });
        }
    }
}
