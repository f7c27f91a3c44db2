using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Settings of the level being played. The single instance outlives the play scene, so a
    /// reload of the same level reuses its definition.
    /// </summary>
    public class PlaySceneSettings
    {
        private static PlaySceneSettings _instance;

        private static readonly Color[] RealColors =
        {
            Color.red, new Color(1f, 0.92f, 0.016f), Color.green, Color.blue, new Color(0.6f, 0.2f, 0.8f),
            new Color(1f, 0.5f, 0f), Color.cyan, new Color(1f, 0f, 1f)
        };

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

        /// <summary>
        /// The colour each bubble colour is drawn in (the aim line takes it); null for None and
        /// NULL.
        /// </summary>
        public BubbleColorMap getBubbleColorInfo(BubbleColor.Color color)
        {
            int index = (int)color - 1;
            if (index < 0 || index >= RealColors.Length)
            {
                return null;
            }
            return new BubbleColorMap { bubbleColor = color, realColor = RealColors[index] };
        }
    }
}
