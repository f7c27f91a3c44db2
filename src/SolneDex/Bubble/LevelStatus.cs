/*
 * Plain per-level record of lock state, scores, stars, episode, dialog ids, unlock cost, lock type
 * and game mode.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public class LevelStatus
    {
        public int levelName;
        public bool isLocked;
        public int bestScore;
        public int lastScore;
        public int stars;
        public int episode;
        public int tutorialDialogId;
        public int plotDialogId;

        public int unlockCoin;
        public BaseLevelLock.LockType lockType;
        public LevelDefinition.GameMode gameMode;
    }
}
