using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The lava shot burns a single path of bubbles from the bubble it hit, then is gone itself.
    /// </summary>
    public class LavaBubbleLogic : BubbleLogicEntity
    {
        /// <summary>
        /// Longest path the lava burns.
        /// </summary>
        [SerializeField]
        int _maxLavaCount = 8;

        public override void TriggerPlayerBubbleEffect(List<BubbleHitResult> hitResults, BubbleLogicEntity hitBubble)
        {
            var lava = LMLavaAction.Create(this, hitBubble, _maxLavaCount);
            lava.OnPreMatchEvent += () => PublishMatchEvent(false, hitResults, lava.matchList.Count > 0, lava.matchList);
            lava.onEventComplete += () =>
            {
                PublishMatchEvent(true, hitResults, lava.matchList.Count > 0, lava.matchList);
                m_killable.kill(BubbleHitType.HitByLava);
            };
            m_playScene.levelModifyManager.PerformAction(lava);
        }
    }
}
