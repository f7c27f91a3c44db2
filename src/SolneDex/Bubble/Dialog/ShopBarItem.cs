/*
 * Represents one purchasable pack in the shop. updateUI fills the labels and picks the store
 * product at the item's skuIndex. A tap starts a purchase of that SKU, or asks the dialog to
 * report failure when billing is not ready or no product was found. Purchase and consume results
 * arrive through static store events that every subscribed bar receives, so each handler ignores
 * results for other SKUs. A successful purchase is consumed at once. Only a successful consume
 * records the spending and a consume level, adds the bought items, and for unlimited packs refills
 * health and turns on unlimited lives.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using SolneDex.Bubble.Audio;
using SolneDex.Core;

namespace SolneDex.Bubble.Dialog
{
    public class ShopBarItem : MonoBehaviour
    {
        ShopBillingItem curShopBillingItem;
        LevelShopDialog curDialog;
        public TextMeshProUGUI priceText;
        public TextMeshProUGUI buyCoinNumberText;
        public Image bestBuyItem;
        public Image unlimitedHint;
        GoogleProductTemplate curProduct = null;
        /// <summary>
        /// Inite and UnInite must be called in pairs, since the static events keep references to
        /// this component's handlers.
        /// </summary>
        public void Inite(Dialog dialog, ShopDialogInfo info)
        {
            curDialog = dialog as LevelShopDialog;
            AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        }

        public void UnInite()
        {
            AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
            AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        }

        /// <summary>
        /// An index below 6 gives max(index + 2, 6), so 0 to 4 give 6 and 5 gives 7. Any index of 6
        /// or more gives 1.
        /// </summary>
        private int getConsumeLevel()
        {
            int consumeLevel = 1;
            int skuIndex = curShopBillingItem.skuIndex;
            if (skuIndex < 6)
            {
                consumeLevel = Mathf.Max(skuIndex + 2, 6);
            }
            return consumeLevel;
        }

        //update ui from shop json file
        public void updateUI(ShopBillingItem item)
        {
            // Labels are only updated for coin packs; other types keep their current text.
            if(item.type == InventoryItemType.Name.Coin)
            {
                bestBuyItem.gameObject.SetActive(item.isUnlimited);
                unlimitedHint.gameObject.SetActive(item.isUnlimited);
                buyCoinNumberText.text = item.buyCount.ToString();
                priceText.text = item.price;

            }
            curShopBillingItem = item;
            int skuIndex = curShopBillingItem.skuIndex;
            List<GoogleProductTemplate> products = SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Products;
            // An empty product list or an index past its end leaves curProduct null, so
            // onBuyClicked reports failure instead of buying.
            if (products == null || products.Count == 0 || skuIndex >= products.Count)
            {
                Debug.Log("can not found sku product by index!");
                curProduct = null;
                return;
            }
            curProduct = products[skuIndex];
        }

        public void onBuyClicked()
        {
            SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            if (AndroidBillingManager.isInited && curProduct != null)
            {
                AndroidBillingManager.purchase(curProduct.SKU);
            }
            else
            {
                curDialog.sendFailMsg();
            }
        }

        void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
        {
            if (purchase.SKU == curProduct.SKU)
            {
                // Consuming the purchase leads to OnProductConsumed, where the reward is granted.
                AndroidBillingManager.consume(curProduct.SKU);
            }
        }

        void OnProductPurchased(BillingResult result)
        {
            // Results for other SKUs belong to other bars and are skipped.
            if(curProduct == null || result.purchase.SKU != curProduct.SKU)
            {
                return;
            }
            if (result.isSuccess)
            {
                OnProcessingPurchasedProduct(result.purchase);
            }
            else
            {
                curDialog.sendFailMsg();
            }
        }

        void OnProductConsumed(BillingResult result)
        {
            if (curProduct == null || result.purchase.SKU != curProduct.SKU)
            {
                return;
            }
            if (result.isSuccess)
            {
                OnProcessingConsumeProduct(result.purchase);

            }
            else
            {
                curDialog.sendFailMsg();
            }
        }



        void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
        {
            if (purchase.SKU == curProduct.SKU)
            {
                bool isUnlimited = curShopBillingItem.isUnlimited;
                var profile = SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer();
                profile.ConsumeMoney(curProduct.Price);
                profile.SetConsumeLevel(getConsumeLevel());
                profile.RemarkMoneyPlayer();
                profile.m_inventory.AddItem(curShopBillingItem.type, curShopBillingItem.buyCount);
               
                AN_GameAnalytics.UserPay(curProduct.Price, curShopBillingItem.buyCount);
                // Unlimited packs also fill health to the push manager's maximum before starting
                // unlimited life.
                if (isUnlimited)
                {
                    profile.RestoreHealth(LocalPushManager.MAX_HEALTH);
                    profile.m_playerUnlimitedLife.OnPurchaseUnlimitedHealth();
                }
              
            }
        }

    }
}
