/*
 * Carries the star totals and milestone list that a ChallengeDialog reads when it is attached. The
 * dialog type is fixed to ChallengeDialog.
 */
using System.Collections.Generic;

namespace SolneDex.Bubble.Dialog
{
    public class ChallengeDialogInfo : DialogInfo
    {
        public ChallengeDialogInfo(int totalStars, int receivedStars, List<ChallengeGameStarsInfo> settingList)
        {
            dialogType = DialogType.Type.ChallengeDialog;
            this.totalStars = totalStars;
            this.receivedStars = receivedStars;
            // Stored by reference, so removals made through the dialog change the caller's list.
            this.settingList = settingList;
        }

        public int totalStars { get; private set; }

        public int receivedStars { get; private set; }

        public List<ChallengeGameStarsInfo> settingList { get; private set; }
    }
}
