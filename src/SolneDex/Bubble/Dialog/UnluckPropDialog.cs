/*
 * Dialog shown when an item unlocks. On attach it reads its UnluckPropDialogInfo and initialises
 * the gift view. OnLayout feeds that view a reward setting holding only the unlocked item type,
 * then writes the description and the title. OnReceiveClicked sends result -1, clears the item's
 * lock in the player's inventory and dismisses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SolneDex.Bubble.Dialog;
using UnityEngine.UI;
using UnityEngine.Serialization;
using TMPro;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// 解锁新道具对话框.
    /// </summary>
    public class UnluckPropDialog : Dialog
    {
        private UnluckPropDialogInfo unlockPropDialogInfo;

        public TextMeshProUGUI unlockPropDes;

        public TextMeshProUGUI titleName;

        public BoosterStarGift mBossterStarGift;
        public override DialogType.Type dialogType
        {
            get { return DialogType.Type.UnlockProp; }
        }

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            unlockPropDialogInfo = dialogInfo as UnluckPropDialogInfo;

            // The gift view is initialised here on attach, before OnLayout passes it the reward
            // setting.
            mBossterStarGift.Init();
        }

        internal override void OnLayout()
        {
            // A reward setting with a single entry for the unlocked item type, so the gift view
            // shows just that item.
            RewardStarsSetting rewardSettingInfo = new RewardStarsSetting(0);
            rewardSettingInfo.rewardInfoList = new List<RewardStarInfo>();
            RewardStarInfo info = new RewardStarInfo(unlockPropDialogInfo.PropInfo.propsType, 0);
            rewardSettingInfo.rewardInfoList.Add(info);
            mBossterStarGift.updateRewardItem(rewardSettingInfo);
            updateDesc(unlockPropDialogInfo.PropInfo.propsName);
            updateTitleName(unlockPropDialogInfo.PropInfo.propsName);
        }

        /// <summary>
        /// 更新内容.
        /// </summary>
        /// <param name="name">Name.</param>
        void updateDesc(string name)
        {
            // Both text fields are optional: when unassigned, the text is skipped instead of
            // throwing.
            if (unlockPropDes != null)
            {
                unlockPropDes.text = string.Format("Congratulations to unlock {0}", name);
            }
        }

        /// <summary>
        /// 更新标题 .
        /// </summary>
        /// <param name="name">Name.</param>
        private void updateTitleName(string name)
        {
            if (titleName != null)
            {
                titleName.text = string.Format("New Props");
            }
        }

        /// <summary>
        /// 领取按钮点击.
        /// </summary>
        public void OnReceiveClicked()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            OnDialogResultEvent msg;
            msg.type = dialogType;
            msg.resultCode = -1;
            msg.data = null;
            // The result goes out first, then the item's lock is cleared, and the dialog is
            // dismissed last.
            Message<OnDialogResultEvent>.obtain(msg).sendToTarget();

            PlayerInventory inventory = UserProfileManager.Instance.GetPlayer().m_inventory;
            // Passing false removes the lock on this item type in the current player's inventory.
            inventory.SetItemLock(unlockPropDialogInfo.PropInfo.propsType, false);
            dismiss(true);
        }
    }
}
