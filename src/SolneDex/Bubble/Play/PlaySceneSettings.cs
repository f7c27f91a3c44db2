using System;
using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Settings of the level being played. The single instance outlives the play scene, so a
    /// reload of the same level reuses its definition.
    /// </summary>
    public class PlaySceneSettings
    {
        private static PlaySceneSettings _instance;

        private readonly List<PreGameBoosterType> _boosters = new List<PreGameBoosterType>();

        public static PlaySceneSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlaySceneSettings();
                }
                return _instance;
            }
        }

        public int levelIndex { get; set; }

        public LevelDefinition levelDefinition { get; set; }

        public bool IsLevelCanScroll { get; set; }

        /// <summary>
        /// Takes the level and the chosen boosters from the entry settings; without settings the
        /// previous values stay.
        /// </summary>
        public void UpdateFromSceneSettings(PlaySceneEntrySettings settings)
        {
            if (settings == null)
            {
                return;
            }
            levelIndex = settings.LevelIndex;
            levelDefinition = settings.LevelDefinition;
            _boosters.Clear();
            if (settings.PreGameBooster != null)
            {
                _boosters.AddRange(settings.PreGameBooster);
            }
        }

        public bool HasBooster(PreGameBoosterType booster)
        {
            return _boosters.Contains(booster);
        }

        public void CleanBoosters()
        {
            _boosters.Clear();
        }

        public BubbleColorMap getBubbleColorInfo(BubbleColor.Color color)
        {
            throw new NotImplementedException();
        }
    }
}
