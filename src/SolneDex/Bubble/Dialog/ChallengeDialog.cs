/*
 * On every attach it destroys the rows left from the previous showing and clones fresh rows from
 * the hidden template for the milestones the player has not yet reached. Close plays the button
 * sound, publishes a result with code 0 through the dialog manager and then dismisses the dialog
 * with animation.
 */
using System.Collections.Generic;
using UnityEngine;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// Lists the reward-stars milestones not yet claimed, one row cloned from the template per
    /// milestone; a claimed row removes its milestone from the list.
    /// </summary>
    public class ChallengeDialog : Dialog
    {
        [SerializeField]
        private UIChallengeListItem _itemTemplate;

        private ChallengeDialogInfo _info;
        private readonly List<UIChallengeListItem> _items = new List<UIChallengeListItem>();

        public override DialogType.Type dialogType
        {
            get { return DialogType.Type.ChallengeDialog; }
        }

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            _info = dialogInfo as ChallengeDialogInfo;
            // Hiding the template keeps it from ever appearing as a row itself.
            _itemTemplate.gameObject.SetActive(false);
            foreach (var item in _items)
            {
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }
            _items.Clear();
            foreach (var setting in _info.settingList)
            {
                // Milestones at or below the received stars are skipped. With receivedStars 30,
                // milestones at 10 and 30 are left out and one at 45 is listed.
                if (setting.requestStars <= _info.receivedStars)
                {
                    continue;
                }
                UIChallengeListItem item = _itemTemplate.Clone();
                item.UpdateUI(this, setting, _info.totalStars);
                _items.Add(item);
            }
        }

        public void removeListItemInfo(ChallengeGameStarsInfo info)
        {
            // The list belongs to the info, which holds the same List object its creator passed
            // in, so the caller's list also loses the entry. Rows already built stay on screen.
            _info.settingList.Remove(info);
        }

        public void Close()
        {
            SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            // The result goes out before dismissing, so listeners hear of the close even while the
            // exit animation is still playing.
            new OnDialogResultEvent()
            {
                type = dialogType,
                resultCode = 0,
                data = null
            }.obtain().sendToTarget();
            dismiss(true);
        }
    }
}
