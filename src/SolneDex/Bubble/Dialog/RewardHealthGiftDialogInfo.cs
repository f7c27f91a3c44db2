/*
 * Carries the reward dialog's heart count (default 5), an optional callback taking a result code
 * and data, and a game-mode flag (default true).
 */
using System;

namespace SolneDex.Bubble.Dialog
{
    public class RewardHealthGiftDialogInfo : DialogInfo
    {
        public RewardHealthGiftDialogInfo(int heartCount = 5, Action<int,object> eventAction = null, bool isGameMode = true)
        {
            dialogType = DialogType.Type.RewardHealthGift;
            HealthCount = heartCount;
            this.eventAction = eventAction;
            IsGameMode = isGameMode;
        }

        public int HealthCount
        {
            get;
            private set;
        }

        public bool IsGameMode
        {
            get;
            private set;
        }

        /// <summary>
        /// Left writable so the dialog can clear it after use.
        /// </summary>
        public Action<int,object> eventAction;
    }
}
