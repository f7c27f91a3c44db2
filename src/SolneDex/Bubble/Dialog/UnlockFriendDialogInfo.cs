/*
 * Dialog info for the unlock-friend dialog, carrying the friend data that UnlockFriendDialog reads
 * on attach. The constructor fixes both the type and that data.
 */
using System;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// 解锁好友对话框.
    /// </summary>
    public class UnlockFriendDialogInfo : DialogInfo
    {

        public UnlockAnimalFriendInfo info {
            private set;
            get;
        }

        public UnlockFriendDialogInfo(UnlockAnimalFriendInfo info)
        {
            dialogType = DialogType.Type.UnlockFriend;
            this.info = info;
        }
    }
}
