/*
 * Carries the settings for a replenishment dialog: the prop on offer, the currency it is paid
 * with, whether it opens in game mode, and a level number. Every argument except info has a
 * default, so new ReplenishmentDialogInfo(info) gives a coin-priced Replenishment dialog in game
 * mode for level 0.
 */
using UnityEngine;

namespace SolneDex.Bubble.Dialog
{
    public class ReplenishmentDialogInfo : DialogInfo
    {
        public ReplenishmentDialogInfo(ReplenishmentPropsInfo info, bool mode = true, DialogType.Type type = DialogType.Type.Replenishment, PlayerProfile.ConsumeType consumeType = PlayerProfile.ConsumeType.Coin, int level = 0)
        {
            dialogType = type;
            replenishmentPropsInfo = info;
            isGameMode = mode;
            this.consumeType = consumeType;
            LevelName = level;
        }
        public ReplenishmentPropsInfo replenishmentPropsInfo
        {
            get;
            private set;
        }

        public PlayerProfile.ConsumeType consumeType
        {
            get;
            private set;
        }

        public bool isGameMode
        {
            get;
            private set;
        }
        public int LevelName
        {
            get;
            private set;
        }

    }
}
