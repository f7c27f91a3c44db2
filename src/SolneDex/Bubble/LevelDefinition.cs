using System.Collections.Generic;

namespace SolneDex.Bubble
{
    /// <summary>
    /// One level as read from the level file: mode, ammo, colours, star scores and the bubbles of
    /// the board.
    /// </summary>
    public class LevelDefinition
    {
        public enum GameMode
        {
            CLASSIC,
            WHEEL,
            HIT,
            SAVE
        }

        /// <summary>
        /// One bubble of the board: type and colour ids, the attribute bit mask and its offset
        /// position (rows grow downward as negative y).
        /// </summary>
        public class BubbleDefinition
        {
            public int type;
            public int color;
            public int attr;
            public Vector2Int pos;
        }

        public int levelIndex;
        public int episodeIndex;
        public GameMode gameMode;

        public int queue;
        public int randomColors;
        public int[] usedColors;
        public int[] starLevel;

        public int tutorialDialogId;
        public int plotDialogId;

        public int roofPositionY;
        public List<BubbleDefinition> bubbleList = new List<BubbleDefinition>();

        public List<Vector2Int>[] gearsList;
        public List<Vector2Int>[] ringPosList;

        public Vector2Int pivotPoint;
        public Vector2Int[] grid6ConvexPos;
        public int targetCount;
    }
}
