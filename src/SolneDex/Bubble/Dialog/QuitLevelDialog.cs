/*
 * Asks the player whether to leave the level. While it is open the bottom status bar is hidden and
 * an ad banner is shown. Close reports result code 0 and the quit button reports -1, each playing
 * a button sound, before dismissing. On detach the banner is hidden, and the bottom bar comes back
 * only if the player did not choose to quit.
 */
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
    public class QuitLevelDialog : Dialog
    {
        public override DialogType.Type dialogType
        {
            get
            {
                return DialogType.Type.QuitLevel;
            }
        }
        private QuitLevelDialogInfo quitLevelDialogInfo;
        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            quitLevelDialogInfo = dialogInfo as QuitLevelDialogInfo;
            if (quitLevelDialogInfo == null)
            {

            }
            int flag = (int)StatusBar.Direction.BOTTOM_BAR;
            SendDialogMessage(new OnStatusBarHidEvent() { featureFlag = flag });

            AN_VungleAdProxy.showBanner();
        }


        internal override void OnLayout()
        {
            AN_VungleAdProxy.showBanner();
        }

        internal override void onDetachedFromWindow()
        {
            if (!isClickedExit)
            {
                int flag = (int)StatusBar.Direction.BOTTOM_BAR;
                SendDialogMessage(new OnStatusBarVisibleEvent() { featureFlag = flag });
            }
            AN_VungleAdProxy.hideBanner();
        }

        public void Close()
        {
            SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            OnDialogResultEvent eventInfo;
            eventInfo.type = dialogType;
            // Code 0 marks a close without quitting; OnQuitLevelClicked sends -1.
            eventInfo.resultCode = 0;
            eventInfo.data = null;
            Message<OnDialogResultEvent>.obtain(eventInfo).sendToTarget();

            dismiss(true);
        }

        private bool isClickedExit;
        public void OnQuitLevelClicked()
        {
            SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            OnDialogResultEvent eventInfo;
            eventInfo.type = dialogType;
            eventInfo.resultCode = -1;
            eventInfo.data = null;
            Message<OnDialogResultEvent>.obtain(eventInfo).sendToTarget();
            // Set before dismiss, so onDetachedFromWindow leaves the bottom bar hidden on the quit
            // path.
            isClickedExit = true;
            dismiss(true);
        }
    }

    public class QuitLevelDialogInfo : DialogInfo
    {
        public QuitLevelDialogInfo()
        {
            dialogType = DialogType.Type.QuitLevel;
        }
    }
}
