using System.Collections.Generic;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// The reward-stars milestones not yet claimed, and the star count claimed so far.
    /// </summary>
    public class ChallengeGameStarsSettingList
    {
        public List<ChallengeGameStarsInfo> challengeSettingList;
        public int reveivedStars;
    }
}
