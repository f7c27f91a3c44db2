/*
 * Rating prompt that shows a banner ad while laid out and hides it on detach. Close first notifies
 * the optional eventAction with 0, then posts a result event with code 0 and dismisses. The rate
 * button marks the player as rated and asks the ad proxy to show the rating flow, without closing
 * the dialog.
 */
using System;
using UnityEngine;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
    public class EvaluateRateDialog : Dialog
    {
        private EvaluateRateDialogInfo evaluateRateDialogInfo;

        public override DialogType.Type dialogType
        {
            get { return DialogType.Type.EvaluateRate; }
        }

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            // Close reads eventAction through this field, so it is taken from dialogInfo here when
            // the dialog is attached.
            evaluateRateDialogInfo = dialogInfo as EvaluateRateDialogInfo;
            if (evaluateRateDialogInfo == null)
            {
               // do nothing
            }
        }

        internal override void OnLayout()
        {
            // this dialog Should show banner
            AN_VungleAdProxy.showBanner();
        }

        internal override void onDetachedFromWindow()
        {
            AN_VungleAdProxy.hideBanner();
        }

        public void Close()
        {
            // Order is callback, sound, result event, then dismiss, so the caller's callback runs
            // before any result listener.
            if (evaluateRateDialogInfo.eventAction != null)
            {
                evaluateRateDialogInfo.eventAction(0, null);
            }
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            new OnDialogResultEvent()
            {
                type = dialogType,
                resultCode = 0,
                data = null
            }.obtain().sendToTarget();
            dismiss(true);
        }

        public void OnRateClicked()
        {
            PlayerProfile profile = UserProfileManager.Instance.GetPlayer();
            // The check marks the profile only on the first rate click; later clicks just replay
            // the sound and rating call.
            if (!profile.IsPlayerRated())
            {
                profile.MarkPlayerRated();
            }
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            AN_VungleAdProxy.showRate();
        }
    }

    public class EvaluateRateDialogInfo : DialogInfo
    {

        /// <summary>
        /// Invoked by Close with (0, null); null means no callback.
        /// </summary>
        public System.Action<int, object> eventAction;

        public EvaluateRateDialogInfo(System.Action<int, object> eventAction = null)
        {
            dialogType = DialogType.Type.EvaluateRate;
            this.eventAction = eventAction;
        }
    }
}
