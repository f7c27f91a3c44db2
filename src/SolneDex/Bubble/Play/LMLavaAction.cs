/*
 * Kills up to MaxBubbleCount bubbles that the bubble finder picks from the attached bubble and the
 * hit item, 0.1 s apart, as lava hits. When any are found, it requests hang and scroll updates one
 * second later. The pooled match list lives from DoAction until OnComplete.
 */
using System;
using System.Collections.Generic;


namespace SolneDex.Bubble.Play
{
    class LMLavaAction : LevelModifyAction
    {
        public int MaxBubbleCount = 3;
        public List<BubbleLogicEntity> matchList;

        private BubbleLogicEntity m_bubbleLogic;
        private BubbleLogicEntity m_hitItem;

        public event Action OnPreMatchEvent;

        override public string ActionName
        {
            get { return GetType().Name; }
        }

        private LMLavaAction() { }
        /// <summary>
        /// OnPreMatchEvent handlers see the filled list before any kill. With three matches, the
        /// kills fall at 0.1, 0.2 and 0.3 s.
        /// </summary>
        override public void DoAction()
        {
            matchList = ListPool<BubbleLogicEntity>.Get();
            bubbleGame.bubbleFinder.FindBubbleCanbeLava(m_bubbleLogic, m_hitItem, matchList, MaxBubbleCount, true);
            if (OnPreMatchEvent != null)
                OnPreMatchEvent();

            if (matchList.Count > 0)
            {
                float timeOffset = 0.1f;
                foreach (var bubble in matchList)
                {
                    bubble.m_killable.kill(BubbleHitType.HitByLava, timeOffset);
                    timeOffset += 0.1f;
                }
                // Both updates are requested only when something was killed.
                levelModifyManager.RequestUpdateHangBubble(1);
                levelModifyManager.RequestUpdateLevelScroll(1);
            }
        }

        /// <summary>
        /// Runs the base completion event first, then empties the list and returns it to the pool;
        /// the null reset makes a repeat call harmless.
        /// </summary>
        override public void OnComplete()
        {
            base.OnComplete();
            if (matchList != null)
            {
                matchList.Clear();
                ListPool<BubbleLogicEntity>.Release(matchList);
                matchList = null;
            }
        }

        /// <summary>
        /// The private constructor makes this the only way to create the action. hitItem is stored
        /// for the finder call.
        /// </summary>
        public static LMLavaAction Create(BubbleLogicEntity bubbleAttached, BubbleLogicEntity hitItem, int maxBubbleCount)
        {
            var action = new LMLavaAction();
            action.m_bubbleLogic = bubbleAttached;
            action.MaxBubbleCount = maxBubbleCount;
            action.m_hitItem = hitItem;
            return action;
        }
    }
}
