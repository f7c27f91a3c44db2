/*
 * Dialog selling a quantity of an inventory item or hearts, paid either in coins or through Google
 * Play billing. onAttachedToWindow reads the ReplenishmentDialogInfo, picks the store product at
 * its skuIndex and subscribes to the billing manager's static purchase and consume events, which
 * onDetachedFromWindow removes. Coin payments are settled at once in consumeCoin. Money payments
 * go through purchase, then consume, then OnProcessingConsumeProduct, which grants the items. Both
 * successful paths end in closeAndSendOkMsg.
 */
using SolneDex.Bubble.Audio;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SolneDex.Bubble.Dialog
{
    public class DialogReplenishment : Dialog
    {
        public DialogType.Type ReplenishmentType = DialogType.Type.Replenishment;
        public override DialogType.Type dialogType
        {
            get { return ReplenishmentType; }
        }

        private ReplenishmentPropsInfo mReplenishmentPropsInfo;
        private GoogleProductTemplate curProduct;

        public GameObject coinPanel;
        public TextMeshProUGUI CoinText;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI MoneyText;
        public TextMeshProUGUI DescText;
        public Image ProductImage;
        public TextMeshProUGUI propCount;
        private bool isGameMode;
        private int levelName;
        private bool mIsReplenishmentMode;
        private PlayerProfile.ConsumeType curConsumeType;
        private PlayerInventory mInventory;
        private ResourceManager gameResourceManager;

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            ReplenishmentDialogInfo dlgInfo = dialogInfo as ReplenishmentDialogInfo;

            gameResourceManager = ResourceManager.Instance;
            isGameMode = dlgInfo.isGameMode;
            levelName = dlgInfo.LevelName;
            mReplenishmentPropsInfo = dlgInfo.replenishmentPropsInfo;
            // Replenishment mode means the info names no item (None); it decides which status-bar
            // restore runs when the dialog goes away.
            mIsReplenishmentMode = mReplenishmentPropsInfo.replenishmentName ==
                                   InventoryItemType.Name.None;

            // In game mode the common bar is shown and the bottom bar hidden while the dialog is
            // open.
            if (isGameMode)
            {
                int statusBarFlag = StatusBarType.CommonBar;
                Message<OnStatusBarVisibleEvent>.obtain(
                    new OnStatusBarVisibleEvent { featureFlag = statusBarFlag })
                    .sendToTarget();

                statusBarFlag = (int)StatusBar.Direction.BOTTOM_BAR;
                Message<OnStatusBarHidEvent>.obtain(new OnStatusBarHidEvent
                { featureFlag = statusBarFlag }).sendToTarget();
            }

            int productIdx = mReplenishmentPropsInfo.skuIndex;
            // Products come from the store inventory and are indexed by the info's skuIndex, the
            // same index later used to look up price and coin count in the shop settings.
            var products = SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Products;
            if (products == null || products.Count == 0 || productIdx >= products.Count)
            {
                Debug.Log("can not found sku product by index!");
            }
            curProduct = products[productIdx];

            // The player inventory is captured once on attach and reused by both payment paths.
            mInventory = UserProfileManager.Instance.GetPlayer().m_inventory;
            curConsumeType = dlgInfo.consumeType;

            // These are static events, so they must be removed in onDetachedFromWindow or a
            // dismissed dialog would keep reacting to later purchases.
            AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        }

        internal override void onDetachedFromWindow()
        {
            // Outside replenishment mode this undoes the status-bar change made on attach and
            // hides the banner shown in OnLayout. In replenishment mode the restore happens in
            // updateStatusBarDefault after a successful purchase instead.
            if (isGameMode && !mIsReplenishmentMode)
            {
                int statusBarFlag = (int)StatusBar.Direction.BOTTOM_BAR;
                Message<OnStatusBarVisibleEvent>.obtain(new OnStatusBarVisibleEvent
                { featureFlag = statusBarFlag }).sendToTarget();

                statusBarFlag = StatusBarType.CommonBar;
                Message<OnStatusBarHidEvent>.obtain(
                    new OnStatusBarHidEvent { featureFlag = statusBarFlag })
                    .sendToTarget();

                AN_VungleAdProxy.hideBanner();
            }

            AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
            AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        }

        private void updateStatusBarDefault()
        {
            if (isGameMode && mIsReplenishmentMode)
            {
                int statusBarFlag = (int)StatusBar.Direction.BOTTOM_BAR;
                Message<OnStatusBarVisibleEvent>.obtain(
                    new OnStatusBarVisibleEvent { featureFlag = statusBarFlag })
                    .sendToTarget();

                statusBarFlag = StatusBarType.CommonBar;
                Message<OnStatusBarHidEvent>.obtain(new OnStatusBarHidEvent
                { featureFlag = statusBarFlag }).sendToTarget();
            }
        }

        internal override void OnLayout()
        {
            TitleText.text = mReplenishmentPropsInfo.replenishmentTitleName;
            DescText.text = mReplenishmentPropsInfo.replenishmentDesc;

            if (ProductImage != null)
            {
                // Sizes the image to the sprite's bounds times 100; for example, bounds of 1.28 by
                // 0.64 give a 128 by 64 rect.
                var spriteSize = mReplenishmentPropsInfo.productImg.bounds.size;
                ProductImage.rectTransform.sizeDelta = new Vector2(spriteSize.x * 100,
                                                                    spriteSize.y * 100);
                ProductImage.overrideSprite = mReplenishmentPropsInfo.productImg;
            }

            if (propCount != null)
            {
                // Shows the quantity as "X" followed by the number, for example "X5".
                propCount.text = string.Format("X{0}", mReplenishmentPropsInfo.replenishmentNumber);
            }

            // Coin payments show the coin panel with spentCoin. Money payments hide it and show a
            // fixed price of 0.99, formatted with the current culture.
            if (curConsumeType == PlayerProfile.ConsumeType.Coin)
            {
                int spentCoin = mReplenishmentPropsInfo.spentCoin;
                if (mReplenishmentPropsInfo.replenishmentName ==
                    InventoryItemType.Name.Heart)
                {
                    spentCoin = mReplenishmentPropsInfo.spentCoin;
                }
                CoinText.text = spentCoin.ToString();
                coinPanel.SetActive(true);
                MoneyText.gameObject.SetActive(false);
            }
            else
            {
                coinPanel.SetActive(false);
                MoneyText.text = string.Format("$ {0}", 0.99f);
                MoneyText.gameObject.SetActive(true);
            }

            if (isGameMode)
            {
                AN_VungleAdProxy.showBanner();
            }
        }

        public void Close()
        {
            SingletonMonoBehavior<AudioManager>.Instance.
    PlaySound(SfxSoundType.Sfx_Generic_Button_1);

            // send close dialog mst
            OnDialogResultEvent dialogResult = new OnDialogResultEvent();
            // Result code 0 marks a plain close; the successful purchase paths send -1 instead.
            dialogResult.type = dialogType;
            dialogResult.resultCode = 0;
            dialogResult.data = null;
            Message<OnDialogResultEvent>.obtain(dialogResult).sendToTarget();

            dismiss(true);
        }

        public void onBuyBtnClicked()
        {
            SingletonMonoBehavior<AudioManager>.Instance.
    PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            // Money purchases start a Google Play purchase only if billing is initialized; coin
            // purchases are settled locally.
            if (curConsumeType == PlayerProfile.ConsumeType.Money)
            {
                if (AndroidBillingManager.isInited)
                {
                    AndroidBillingManager.purchase(curProduct.SKU);
                }
                else
                {
                    closeAndSendFailMsg();
                }
            }
            else
            {
                consumeCoin();
            }
        }

        private void consumeCoin()
        {
            int myCoin = mInventory.GetItemCount(InventoryItemType.Name.Coin);
            InventoryItemType.Name replenishName = mReplenishmentPropsInfo.replenishmentName;
            int replenishedCount = mReplenishmentPropsInfo.replenishmentNumber;
            // When coins run short, the shop dialog opens and this one stays open. For example, 50
            // coins against a cost of 60 gives -10. At exactly the cost, diff is 0 and the
            // purchase goes through.
            int diff = myCoin - mReplenishmentPropsInfo.spentCoin;
            if (diff < 0)
            {
                ShopBillingInfo shop = gameResourceManager.getShopSettingInfo();
                ShopDialogInfo shopInfo = new ShopDialogInfo(shop);
                Message<OnShowDialogUIEvent>.obtain(new OnShowDialogUIEvent(shopInfo))
                    .sendToTarget();
            }
            else
            {
                mInventory.ConsumeItem(InventoryItemType.Name.Coin, mReplenishmentPropsInfo.spentCoin);

                // Hearts restore health instead of entering the inventory; a None name grants
                // nothing beyond the coin deduction.
                if (replenishName == InventoryItemType.Name.Heart)
                {
                    PlayerProfile profile = UserProfileManager.Instance.GetPlayer();
                    profile.RestoreHealth(replenishedCount);
                }
                else if (replenishName != InventoryItemType.Name.None)
                {
                    mInventory.AddItem(replenishName, replenishedCount);
                }

                if (replenishName != InventoryItemType.Name.None)
                {
                    // Average coin cost per unit for analytics; for example, 60 coins for 5 units
                    // gives 12. A count of 0 gives Infinity in double arithmetic rather than an
                    // exception.
                    double avgCost = (double)mReplenishmentPropsInfo.spentCoin / (double)replenishedCount;
                    AN_GameAnalytics.BuyPropByCoin(InventoryItemType.TypeToName(replenishName),
                        replenishedCount, avgCost);
                }
                // Outside game mode, buying hearts for a known level reopens that level's play
                // dialog, guarded against a missing scene or game.
                if (replenishName == InventoryItemType.Name.Heart
                    && !isGameMode && levelName > 0 && LevelScene.Instance != null
                    && LevelScene.Instance.levelGame != null)
                {
                    LevelScene.Instance.levelGame.showGamePlayDialog(levelName);
                }
                closeAndSendOkMsg();
            }
        }

        private void closeAndSendFailMsg()
        {
            // do nothing.
        }

        private void closeAndSendOkMsg()
        {
            // Runs before dismiss because onDetachedFromWindow skips the status-bar restore in
            // replenishment mode.
            updateStatusBarDefault();
            OnDialogResultEvent dialogResult = new OnDialogResultEvent();
            dialogResult.type = dialogType;
            dialogResult.resultCode = -1;
            dialogResult.data = null;
            Message<OnDialogResultEvent>.obtain(dialogResult)
                .sendToTarget();
            dismiss(true);
        }

        private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
        {
            // Purchase events are global, so only this dialog's SKU is acted on. Consuming it lets
            // the same managed product be bought again, and items are granted only once the
            // consume succeeds.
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
                closeAndSendFailMsg();
            }
            Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
        }

        private void OnProductConsumed(BillingResult result)
        {
            if (result.isSuccess)
            {
                OnProcessingConsumeProduct(result.purchase);
            }
            else
            {
                closeAndSendFailMsg();
            }
            Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
        }

        private void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
        {
            if (purchase.SKU == curProduct.SKU)
            {
                PlayerProfile profile = UserProfileManager.Instance.GetPlayer();
                // Money spent is recorded from the shop-settings price for this sku index, not
                // from the store product's price.
                profile.ConsumeMoney((float)getPriceBySku(mReplenishmentPropsInfo.skuIndex));

                InventoryItemType.Name replenishName = mReplenishmentPropsInfo.replenishmentName;
                int replenishedCount = mReplenishmentPropsInfo.replenishmentNumber;
                // A zero count is only logged; the grant and analytics below still run.
                if (replenishedCount == 0)
                {
                    Debug.LogError("get replenishment count is zero!");
                }
                if (replenishName == InventoryItemType.Name.Heart)
                {
                    profile.RestoreHealth(replenishedCount);
                }
                else if (replenishName != InventoryItemType.Name.None)
                {
                    mInventory.AddItem(replenishName, replenishedCount);
                }

                if (replenishName != InventoryItemType.Name.None)
                {
                    // Average cost here is the shop item's coin count divided by the units
                    // granted; for example, 100 over 5 gives 20.
                    double avgCost = (double)getCoinCountBySku(mReplenishmentPropsInfo.skuIndex) / (double)replenishedCount;
                    AN_GameAnalytics.UserPayProp(getPriceBySku(mReplenishmentPropsInfo.skuIndex),
                        InventoryItemType.TypeToName(replenishName), replenishedCount, avgCost, 1);
                }

                closeAndSendOkMsg();
            }
        }

        /// <summary>
        /// Linear search of the shop billing items by sku index. The price string is parsed with
        /// double.Parse under the current culture, so a non-numeric string throws FormatException,
        /// and an absent index returns 0.
        /// </summary>
        private double getPriceBySku(int sku)
        {
            ShopBillingInfo shop = gameResourceManager.getShopSettingInfo();
            foreach (ShopBillingItem item in shop.billingItemList)
            {
                if (item.skuIndex == sku)
                {
                    return double.Parse(item.price);
                }
            }
            return 0.0f;
        }

        /// <summary>
        /// Same lookup, returning the item's buyCount, or 0 when no item has the index.
        /// </summary>
        private int getCoinCountBySku(int sku)
        {
            ShopBillingInfo shop = gameResourceManager.getShopSettingInfo();
            foreach (ShopBillingItem item in shop.billingItemList)
            {
                if (item.skuIndex == sku)
                {
                    return item.buyCount;
                }
            }
            return 0;
        }
    }
}
