/*
 * Data for one star milestone row. The constructor only copies its arguments into public fields,
 * which stay writable afterwards.
 */
using UnityEngine;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// One reward-stars milestone: rewardNumber of rewardName once requestStars stars are earned.
    /// </summary>
    public class ChallengeGameStarsInfo
    {
        public InventoryItemType.Name rewardName;
        public Sprite img;
        public string desc;
        public int rewardNumber;
        public int starLevel;
        /// <summary>
        /// ChallengeDialog lists this milestone only while this value is above the player's
        /// received star count.
        /// </summary>
        public int requestStars;

        public ChallengeGameStarsInfo(InventoryItemType.Name rewardName, Sprite img, string desc, int rewardNumber,
            int starLevel, int requestStars)
        {
            this.rewardName = rewardName;
            this.img = img;
            this.desc = desc;
            this.rewardNumber = rewardNumber;
            this.starLevel = starLevel;
            this.requestStars = requestStars;
        }
    }
}
