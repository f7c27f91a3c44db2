/*
 * Carries a star total and the list of star reward tiers for a dialog. The dialog type is set to
 * None here, and the list is kept as the reference passed in.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolneDex.Bubble.Dialog
{
    public class RewardStarsDialogInfo : DialogInfo
    {
        public RewardStarsDialogInfo(int stars,List<RewardStarsSetting> settingList)
        {
            dialogType = DialogType.Type.None;
            totalStars = stars;
            this.settingList = settingList; 
        }
        public int totalStars
        {
            get;
            private set;
        }

        public List<RewardStarsSetting> settingList
        {
            get;
            private set;
        }

    }
}
