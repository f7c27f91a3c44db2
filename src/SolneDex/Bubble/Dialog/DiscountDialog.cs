/*
 * Dialog offering one discounted item pack bought through Google Play billing. It shows the item
 * from its DiscountDialogInfo and subscribes to the billing manager's static events while
 * attached. When its own SKU is consumed successfully, it adds the pack's items, records the money
 * and analytics, and closes with result code -1. Failures open a separate fail dialog and leave
 * this one open.
 */
using SolneDex.Bubble.Audio;
using UnityEngine;
using TMPro;

namespace SolneDex.Bubble.Dialog
{
    public class DiscountDialog : Dialog
    {
        public override DialogType.Type dialogType
        {
            get { return DialogType.Type.DiscountDialog; }
        }

        public TextMeshProUGUI buyCoinCountText;
        public TextMeshProUGUI saveMoneyText;
        public TextMeshProUGUI curPriceText;
        private GoogleProductTemplate curProduct;

        private DiscountDialogInfo discountDialogInfo;

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            discountDialogInfo = dialogInfo as DiscountDialogInfo;
            // The store product is taken from the store inventory at the item's skuIndex, so that
            // index has to match the store's product order.
            int productIdx = discountDialogInfo.discountItem.skuIndex;
            var products = SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Products;
            if (products == null || products.Count == 0 || productIdx >= products.Count)
            {
                Debug.Log("can not found sku product by index!");
            }
            curProduct = products[productIdx];

            AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        }

        internal override void onDetachedFromWindow()
        {
            AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
            AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        }

        internal override void OnLayout()
        {
            updateDialogUI(discountDialogInfo.discountItem);
        }

        private void updateDialogUI(DiscountBillingItem saleItem)
        {
            // Shows the count followed directly by "Coins", so 14 becomes "14Coins"; saveNumber
            // and price are shown as stored strings.
            buyCoinCountText.text = string.Format("{0}Coins", saleItem.buyCount);

            saveMoneyText.text = saleItem.saveNumber;

            curPriceText.text = saleItem.price;
        }

        public void Close()
        {
            SingletonMonoBehavior<AudioManager>.Instance.
    PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            // When opened from a push, closing chains to the unlimited-health dialog before this
            // one is dismissed.
            if (discountDialogInfo.IsFromPush)
            {
                UnLimitedHealthDialogInfo info = new UnLimitedHealthDialogInfo();
                Message<OnShowDialogUIEvent>.obtain(new OnShowDialogUIEvent(info)).sendToTarget();
            }
            dismiss(true);
        }

        public void onBuyNowClicked()
        {
            SingletonMonoBehavior<AudioManager>.Instance.
    PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            // Without initialized billing, no purchase is attempted and the fail dialog is shown.
            if (AndroidBillingManager.isInited)
            {
                AndroidBillingManager.purchase(curProduct.SKU);
            }
            else
            {
                sendFailMsg();
            }
        }

        /// <summary>
        /// Shows a FailToBuyDialogInfo dialog without dismissing this one.
        /// </summary>
        private void sendFailMsg()
        {
            Message<OnShowDialogUIEvent>.obtain(new OnShowDialogUIEvent(new FailToBuyDialogInfo())).sendToTarget();
        }

        private void closeAndSendOkMsg()
        {
            OnDialogResultEvent dialogResult = new OnDialogResultEvent();
            dialogResult.type = dialogType;
            // -1 signals a completed purchase to listeners of OnDialogResultEvent; Close in this
            // dialog sends no result event.
            dialogResult.resultCode = -1;
            dialogResult.data = null;
            Message<OnDialogResultEvent>.obtain(dialogResult).sendToTarget();
            dismiss(true);
        }

        private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
        {
            // Only this dialog's SKU is consumed, since the events are global. Consuming lets the
            // product be bought again, and the reward waits for the consume result.
            if (purchase.SKU == curProduct.SKU)
            {
                AndroidBillingManager.consume(curProduct.SKU);
            }
        }

        private void OnProductPurchased(BillingResult result)
        {
            if (result.isSuccess)
            {
                OnProcessingPurchasedProduct(result.purchase);
            }
            else
            {
                sendFailMsg();
            }
        }

        private void OnProductConsumed(BillingResult result)
        {
            if (result.isSuccess)
            {
                OnProcessingConsumeProduct(result.purchase);
            }
            else
            {
                sendFailMsg();
            }
        }

        private void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
        {
            if (purchase.SKU == curProduct.SKU)
            {
                // The grant uses the configured type and buyCount, while money spent and analytics
                // use the store product's Price.
                int count = discountDialogInfo.discountItem.buyCount;
                InventoryItemType.Name name = discountDialogInfo.discountItem.type;
                PlayerInventory inventory = UserProfileManager.Instance.GetPlayer().m_inventory;
                inventory.AddItem(name, count);

                PlayerProfile profile = UserProfileManager.Instance.GetPlayer();
                profile.ConsumeMoney(curProduct.Price);

                AN_GameAnalytics.UserPay(curProduct.Price, count, 1);
                closeAndSendOkMsg();
            }
        }
    }
}
