/*
 * Dialog announcing a newly unlocked friend. On attach it reads its UnlockFriendDialogInfo and
 * keeps the friend data. It then stores a head-loading routine, which its own Start coroutine
 * steps, while OnLayout fills in the title. Close sends result 0 and dismisses. OnContinueClicked
 * sends result -1, unlocks the matching friend type when the friend's value is 1 to 4, and then
 * dismisses.
 */
using System;
using System.Collections;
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
    /// 解锁好友对话框.
    /// </summary>
    public class UnlockFriendDialog : Dialog
    {
        private UnlockFriendDialogInfo unlockFriendDialogInfo;

        public Image mFriendHeadImage;
        public TextMeshProUGUI mTitle;
        public TextMeshProUGUI mDesc;

        UnlockAnimalFriendInfo mAnimalInfo;

        public override DialogType.Type dialogType
        {
            get { return DialogType.Type.UnlockFriend; }
        }

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            // The dialog info must be an UnlockFriendDialogInfo. Otherwise the as cast yields null
            // and reading info on the next line throws.
            unlockFriendDialogInfo = dialogInfo as UnlockFriendDialogInfo;
            mAnimalInfo = unlockFriendDialogInfo.info;
            // This only creates the routine and does not run it. The Start loop below steps it on
            // a later frame.
            _routine = loadCharacterHead(mFriendHeadImage.gameObject, mAnimalInfo.typeName);
        }

        internal override void OnLayout()
        {
            // For example, a friend whose fullName is Momo gives the title New Friend: Momo.
            mTitle.text = string.Format("New Friend: {0}", mAnimalInfo.fullName);
        }

        public void Close()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            OnDialogResultEvent msg;
            msg.type = dialogType;
            msg.resultCode = 0;
            msg.data = null;
            // The result is sent before the dialog is dismissed, so listeners get it while the
            // dialog still exists.
            Message<OnDialogResultEvent>.obtain(msg).sendToTarget();
            dismiss(true);
        }

        /// <summary>
        /// 继续玩.
        /// </summary>
        public void OnContinueClicked()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            OnDialogResultEvent msg;
            msg.type = dialogType;
            msg.resultCode = -1;
            msg.data = null;
            Message<OnDialogResultEvent>.obtain(msg).sendToTarget();

            // The character value is cast straight to the friend type, so both enums must share
            // the same numbers for 1 to 4.
            int typeValue = (int)mAnimalInfo.typeName;
            // Only values 1 to 4 unlock a friend: a value of 3 unlocks friend type 3, while 0 or 5
            // logs an error. The result has already been sent, and the dialog is dismissed in
            // either case.
            if (typeValue > 0 && typeValue < 5)
            {
                PipiFriendType friendType = (PipiFriendType)typeValue;
                PipiFriendHelper.Unlock(friendType);
            }
            else
            {
                Debug.LogError("get friend type error!");
            }

            dismiss(true);
        }

        private IEnumerator _routine;

        /// <summary>
        /// Runs for the life of the dialog and steps whatever routine is stored in _routine. A
        /// finished routine is cleared, and the loop goes back to check again before waiting a
        /// frame.
        /// </summary>
        IEnumerator Start()
        {
            while (true)
            {
                if (_routine != null)
                {
                    if (!_routine.MoveNext())
                    {
                        _routine = null;
                        continue;
                    }
                    yield return _routine.Current;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Has no yield other than the early exit, so the whole load runs on the first MoveNext. It
        /// loads the prefab at prefabs/CharacterHead/ plus the name for this character. When no
        /// prefab is found, it stops without adding a head or setting the description.
        /// </summary>
        IEnumerator loadCharacterHead(GameObject parent, PlotCharacterHead.CharacterName.Name name)
        {
            string filename = PlotCharacterHead.CharacterName.TypeToName(name);
            PlotCharacterHead headPrefab = Resources.Load<PlotCharacterHead>("prefabs/CharacterHead/" + filename);
            if (headPrefab == null)
            {
                yield break;
            }

            PlotCharacterHead instance = Instantiate<PlotCharacterHead>(headPrefab);
            // Passing false keeps the prefab's local position and scale under the head image,
            // instead of preserving its world placement.
            instance.transform.SetParent(parent.transform, false);
            instance.canvasGroup.alpha = 1;
            // The description is written only after a head was placed.
            mDesc.text = mAnimalInfo.Desc;
        }
    }
}
