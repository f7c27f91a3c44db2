/*
 * Dialog offering a free video, with a countdown bar driven by LocalPushManager. Attach reads
 * DelayTime, sizes the bar to it and subscribes to countdown ticks. The first layout starts the
 * countdown and shows a banner. Each tick sets the bar to the remaining seconds. At zero the
 * dialog posts result 0 and dismisses, like Close, while OnFreeClicked posts -1. Detach
 * unsubscribes, sets the countdown to 0 and hides the banner.
 */
using UnityEngine;
using SolneDex.Core;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
    public class FreeVideoAdsDialog : Dialog
    {
        private FreeVideoAdsDialogInfor freeVideoAdsDialogInfor;
        private int mDelayTime = 0;
        private bool isCountdownning = false;
        public UIDialogProgressBar mProcessBar;
        private LocalPushManager mLocalPushManager;

        public override DialogType.Type dialogType
        {
            get { return DialogType.Type.FreeVideoAds; }
        }

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            freeVideoAdsDialogInfor = dialogInfo as FreeVideoAdsDialogInfor;
            // Both early returns skip the subscription below, so no ticks reach updateProcess.
            if (freeVideoAdsDialogInfor == null)
            {
                return;
            }
            mDelayTime = freeVideoAdsDialogInfor.DelayTime;
            if (mDelayTime <= 0)
            {
                Debug.LogError("on Attached To Window error delay time eq zero");
                return;
            }
            mProcessBar.setupMax(mDelayTime);
            // Cleared so the next OnLayout starts a fresh countdown.
            isCountdownning = false;

            mLocalPushManager = LocalPushManager.Instance;
            mLocalPushManager.OnFreeVideoCountDownUpdate += updateProcess;
        }

        internal override void onDetachedFromWindow()
        {
            mLocalPushManager.OnFreeVideoCountDownUpdate -= updateProcess;
            // Passing 0 replaces the DelayTime value OnLayout gave the manager.
            mLocalPushManager.setupFvShowCountdown(0);
            isCountdownning = false;
            AN_VungleAdProxy.hideBanner();
        }

        internal override void OnLayout()
        {
            // this dialog Should show banner
            if (!isCountdownning)
            {
                // The flag makes the countdown start once per attach even if OnLayout runs again.
                mLocalPushManager.setupFvShowCountdown(mDelayTime);
                isCountdownning = true;
            }
            AN_VungleAdProxy.showBanner();
        }

        private void updateProcess(int second)
        {
            // With DelayTime 15 the bar's max is 15 and its value follows the remaining seconds
            // down to 0.
            mProcessBar.ProgressValue = second;
            if (second <= 0)
            {
                new OnDialogResultEvent()
                {
                    type = dialogType,
                    resultCode = 0,
                    data = null
                }.obtain().sendToTarget();
                // Passes false to dismiss while isPauseing() reports true; the buttons always pass
                // true.
                dismiss(!isPauseing());
            }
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

        public void OnFreeClicked()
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

    public class FreeVideoAdsDialogInfor : DialogInfo
    {
        /// <summary>
        /// Defaults to a 15-second countdown.
        /// </summary>
        public FreeVideoAdsDialogInfor(int delayTime = 15)
        {
            dialogType = DialogType.Type.FreeVideoAds;
            DelayTime = delayTime;
        }

        public int DelayTime { get; private set; }

    }
}
