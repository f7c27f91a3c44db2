/*
 * Purchase-failure dialog with two outcomes. Each posts an OnDialogResultEvent tagged FailToBuy
 * and then dismisses: close reports 0 and retry reports -1. Listeners can tell the choices apart
 * only by resultCode, since data is always null.
 */
using UnityEngine;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
    public class FailToBuyDialog : Dialog
    {
        private FailToBuyDialogInfo failToBuyDialogInfo;

        public override DialogType.Type dialogType
        {
            get { return DialogType.Type.FailToBuy; }
        }

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            // The cast info is stored but none of its members are read.
            failToBuyDialogInfo = dialogInfo as FailToBuyDialogInfo;
            if (failToBuyDialogInfo == null)
            {
                // do nothing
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

        public void OnRetryClicked()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            // -1 marks the retry choice, the same code the other dialogs here use for their main
            // action button.
            new OnDialogResultEvent()
            {
                type = dialogType,
                resultCode = -1,
                data = null
            }.obtain().sendToTarget();
            dismiss(true);
        }

    }

    public class FailToBuyDialogInfo : DialogInfo
    {

        public FailToBuyDialogInfo()
        {
            dialogType = DialogType.Type.FailToBuy;
        }
    }
}
