/*
 * Dialog info for the unlock-item dialog, carrying the UnlockPropInfo that UnluckPropDialog reads.
 * The constructor fixes both the type and that info.
 */
using System;
using SolneDex;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// 解锁道具对话框.
    /// </summary>
    public class UnluckPropDialogInfo : DialogInfo
    {
        public UnlockPropInfo PropInfo
        {
            get;
            private set;
        }

        public UnluckPropDialogInfo(UnlockPropInfo info)
        {
            dialogType = DialogType.Type.UnlockProp;
            PropInfo = info;
        }
    }
}
