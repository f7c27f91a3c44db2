/*
 * Prompt to log in to Facebook for a coin reward. Attach passes the reward to the login button and
 * subscribes to FacebookManager's login callback, and detach removes that handler. A successful
 * login while the dialog is open closes it through Close with result 0. The Facebook button posts
 * -1 and dismisses, and the close button posts 0.
 */
using UnityEngine;
using DG.Tweening;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
    public class LoginFacebookDialog : Dialog
    {
        private LoginFacebookDialogInfo loginFacebookDialogInfo;
        private FacebookManager facebookManager;
        public FacebookLoginBtn loginBtn;
        
        private bool isClosing = false;

        public override DialogType.Type dialogType
        {
            get { return DialogType.Type.LoginFacebook; }
        }

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            loginFacebookDialogInfo = dialogInfo as LoginFacebookDialogInfo;
            if (loginFacebookDialogInfo == null)
            {
            }

            // Reads rewardCoins through the cast info, so dialogInfo must be a
            // LoginFacebookDialogInfo here.
            loginBtn.setupRewardCoin(loginFacebookDialogInfo.rewardCoins);

            facebookManager = FacebookManager.Instance;
            // Paired with the removal in onDetachedFromWindow so the handler does not outlive the
            // dialog.
            facebookManager.OnLoginCallback += OnLoginedFacebook;
        }

        internal override void onDetachedFromWindow()
        {
            facebookManager.OnLoginCallback -= OnLoginedFacebook;
        }
        

        private void OnLoginedFacebook(bool isLogined)
        {
            // Only a true login closes the dialog, and isClosing makes repeated callbacks close it
            // once.
            if (!isClosing)
            {
                if (isLogined)
                {
                    Close();
                    isClosing = true;
                }
            }
        }

        internal override void OnLayout()
        {
            // Button state follows the live login state at each layout.
            loginBtn.updateFacebookBtn(facebookManager.isLogin());
        }

        public void Close()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            new OnDialogResultEvent()
            {
                type = dialogType,
                resultCode = 0,
                data = null
            }.obtain().sendToTarget();
            dismiss(true);
        }

        public void OnFacebookClicked()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            new OnDialogResultEvent()
            {
                type = dialogType,
                resultCode = -1,
                data = null
            }.obtain().sendToTarget();
            dismiss(true);
        }
    }

    public class LoginFacebookDialogInfo : DialogInfo
    {
        public int rewardCoins;
        
        /// <summary>
        /// Defaults to 10 coins.
        /// </summary>
        public LoginFacebookDialogInfo(int rewardCoin = 10)
        {
            dialogType = DialogType.Type.LoginFacebook;
            rewardCoins = rewardCoin;
        }
    }
}
