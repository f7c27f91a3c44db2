/*
 * Runs the shop dialog. When attached to its window, it casts the generic dialog info to shop info
 * and hands it to the bar group. Layout fills the ads hint text and bar contents, and shows a
 * banner ad only while a gameplay scene instance exists. Detaching hides the banner under the same
 * condition. Close posts a result event with code 0 and no data before dismissing.
 */
using System;
using UnityEngine;
using TMPro;

namespace SolneDex.Bubble.Dialog
{
    public class LevelShopDialog : Dialog
    {
        ShopDialogInfo shopDialogInfo;

        public TextMeshProUGUI adsHintText;
        public ShopBarGroup shopBarGroup;

        public override DialogType.Type dialogType
        {
            get { return DialogType.Type.Shop; }
        }

        internal override void onAttachedToWindow()
        {

            base.onAttachedToWindow();


            // OnLayout reads shopDialogInfo.shopBillingInfo, so it relies on this assignment
            // having happened first.
            shopDialogInfo = dialogInfo as ShopDialogInfo;

            shopBarGroup.Init(this, shopDialogInfo);
        }
        internal override void onDetachedFromWindow()
        {
            shopBarGroup.UnInit();

            // This is the same check OnLayout uses before showing the banner, so the banner is
            // hidden only in the case where it was shown.
            if (SolneDex.Bubble.Play.GamePlayScene.Instance != null) {
                AN_VungleAdProxy.hideBanner ();
            }

        
        }

        internal override void OnLayout()
        {
            adsHintText.text = shopDialogInfo.shopBillingInfo.hintAdsContent;
            shopBarGroup.UpdateUI(shopDialogInfo.shopBillingInfo);

            if (SolneDex.Bubble.Play.GamePlayScene.Instance != null) {
                AN_VungleAdProxy.showBanner ();
            }
        }

        public void Close()
        {
            SolneDex.Bubble.Audio.AudioManager.Instance.PlaySound(SolneDex.Bubble.Audio.SfxSoundType.Sfx_Generic_Button_1);

            // The event carries this dialog's type so listeners can tell which dialog closed. Code
            // 0 with null data is the plain close result.
            OnDialogResultEvent msg = default(OnDialogResultEvent);
            msg.type = dialogType;
            msg.resultCode = 0;
            msg.data = null;
            Dialog.Message<OnDialogResultEvent>.obtain(msg).sendToTarget(false);

            /* close this dialog */
            dismiss(true);

        }


        internal void sendFailMsg()
        {
            // Asks the dialog system to show a failed-purchase dialog instead of showing it
            // directly.
            Message<OnShowDialogUIEvent>.obtain(new OnShowDialogUIEvent(new FailToBuyDialogInfo())).sendToTarget();
        }
    }
}
