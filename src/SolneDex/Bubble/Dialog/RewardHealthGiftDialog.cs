/*
 * Gives the player a number of hearts. In game mode it swaps the bottom bar for the common bar,
 * and it shows an ad banner while laid out. Receiving adds the hearts to the inventory, reports
 * them to analytics with a per-heart coin price and calls the caller's callback with -1. It then
 * goes through Close, which sends result code 0, calls any remaining callback with 0 and
 * dismisses.
 */
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
    public class RewardHealthGiftDialog : Dialog
    {
        private RewardHealthGiftDialogInfo rewardHealthGiftDialogInfo;
        public override DialogType.Type dialogType
        {
            get
            {
                return DialogType.Type.RewardHealthGift;
            }
        }
        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            rewardHealthGiftDialogInfo = dialogInfo as RewardHealthGiftDialogInfo;
            if (rewardHealthGiftDialogInfo == null)
            {

            }

            // Outside game mode the status bars are left unchanged.
            if (rewardHealthGiftDialogInfo.IsGameMode)
            {
                int flag = (int)StatusBar.Direction.BOTTOM_BAR;
                SendDialogMessage(new OnStatusBarHidEvent() { featureFlag = flag });

                flag = StatusBarType.CommonBar;
                SendDialogMessage(new OnStatusBarVisibleEvent() { featureFlag = flag });
            }
        }

        internal override void OnLayout()
        {
            AN_VungleAdProxy.showBanner();
        }

        internal override void onDetachedFromWindow()
        {
            AN_VungleAdProxy.hideBanner();
        }

        public void Close()
        {
            SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            OnDialogResultEvent eventInfo;
            eventInfo.type = dialogType;
            eventInfo.resultCode = 0;
            eventInfo.data = null;
            Message<OnDialogResultEvent>.obtain(eventInfo).sendToTarget();
            if (rewardHealthGiftDialogInfo.eventAction != null)
            {
                rewardHealthGiftDialogInfo.eventAction(0, null);
            }

            dismiss(true);
        }

        public void OnReceiveClicked()
        {
            var profile = SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer();
            profile.m_inventory.AddItem(InventoryItemType.Name.Heart, rewardHealthGiftDialogInfo.HealthCount);

            ReplenishmentPropsInfoList propsList = SingletonMonoBehavior<ResourceManager>.Instance.getSalePropsInfo();
            var info = propsList.getInfoByName(InventoryItemType.Name.Heart);

            int itemPrice = 1;
            if (info != null)
            {
                // The unit price is the bundle's coin cost divided by its count using integer
                // division, so 30 coins for 5 hearts gives 6 and 10 for 3 gives 3. Without a heart
                // entry the price stays 1.
                itemPrice = info.spentCoin / info.replenishmentNumber;
            }

            AN_GameAnalytics.ExtraBonus(InventoryItemType.TypeToName(InventoryItemType.Name.Heart), rewardHealthGiftDialogInfo.HealthCount, (double)itemPrice, StoryType.Reward);

            if(rewardHealthGiftDialogInfo.eventAction != null)
            {
                rewardHealthGiftDialogInfo.eventAction(-1, null);
                // Cleared so the Close call below does not invoke the callback a second time with
                // 0.
                rewardHealthGiftDialogInfo.eventAction = null;
            }
            Close();
        }
    }
}
