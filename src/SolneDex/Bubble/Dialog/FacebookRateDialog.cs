/*
 * Dialog that offers Facebook login for a coin reward, plus a rate button. On attach it hides
 * status bars by flag 14, shows the common bar and passes the reward amount to the login button.
 * On each layout it refreshes the button from FacebookManager's login state. Close posts result 0
 * and dismisses, while the rate button only opens the rating flow.
 */
using UnityEngine;
using DG.Tweening;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
    public class FacebookRateDialog : Dialog
    {
        private FacebookRateDialogInfo facebookRateDialogInfo;
        private bool isConnecting = false;
        public FacebookLoginBtn loginBtn;

        public override DialogType.Type dialogType
        {
            get { return DialogType.Type.FacebookRate; }
        }

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            facebookRateDialogInfo = dialogInfo as FacebookRateDialogInfo;
            if (facebookRateDialogInfo == null)
            {
            }

            // Hide is sent before show, so if flag 14 includes the common bar, the bar still ends
            // up visible.
            int flag = 14;
            SendDialogMessage(new OnStatusBarHidEvent{ featureFlag = flag});
            flag = StatusBarType.CommonBar;
            SendDialogMessage(new OnStatusBarVisibleEvent{featureFlag = flag });
            
            // Reads RewardCoin through the cast info, so dialogInfo must be a
            // FacebookRateDialogInfo here.
            loginBtn.setupRewardCoin(facebookRateDialogInfo.RewardCoin);
        }

        internal override void onDetachedFromWindow()
        {

        }

        /// <summary>
        /// Login state is queried on every layout, so the button reflects logins that happened
        /// while the dialog was hidden.
        /// </summary>
        internal override void OnLayout()
        {
            FacebookManager fbManager = FacebookManager.Instance;
            loginBtn.updateFacebookBtn(fbManager.isLogin());
        }

        public void Close()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            // Result code 0 with no data, the same shape the other dialogs use for closing.
            new OnDialogResultEvent()
            {
                type = dialogType,
                resultCode = 0,
                data = null
            }.obtain().sendToTarget();
            dismiss(true);
        }

        public void OnRateBtnClicked()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            AN_VungleAdProxy.showRate();
        }
    }

    public class FacebookRateDialogInfo : DialogInfo
    {
        public bool isLogin = false;
        /// <summary>
        /// rewardCoin defaults to 10, which onAttachedToWindow forwards to the login button.
        /// </summary>
        public FacebookRateDialogInfo(bool isLogin, int rewardCoin = 10)
        {
            dialogType = DialogType.Type.FacebookRate;
            this.isLogin = isLogin;
            RewardCoin = rewardCoin;
        }

        public int RewardCoin { get; private set; }
    }
}
