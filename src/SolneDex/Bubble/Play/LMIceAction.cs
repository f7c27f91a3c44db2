/*
 * Kills up to MaxBubbleCount bubbles picked by the bubble finder around the attached bubble, 0.1 s
 * apart. When any are found, it requests a hang update and a scroll update one second later. The
 * match list is taken from a pool in DoAction and returned in OnComplete.
 */
using System;
using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    class LMIceAction : LevelModifyAction
    {
        public int MaxBubbleCount = 3;
        public List<BubbleLogicEntity> matchList;

        private BubbleLogicEntity m_bubbleLogic;

        public event Action OnPreMatchEvent;

        override public string ActionName
        {
            get { return GetType().Name; }
        }

        private LMIceAction() { }
        /// <summary>
        /// The list is public and filled before OnPreMatchEvent fires, so handlers can read or
        /// change it before any kill. Kills are scheduled at 0.1, 0.2, 0.3 s and so on.
        /// </summary>
        override public void DoAction()
        {
            matchList = ListPool<BubbleLogicEntity>.Get();
            bubbleGame.bubbleFinder.FindBubbleCanbeLava(m_bubbleLogic, null, matchList, MaxBubbleCount, true);
            if (OnPreMatchEvent != null)
                OnPreMatchEvent();
            if (matchList.Count > 0)
            {
                float timeOffset = 0.1f;
                foreach (var bubble in matchList)
                {
                    bubble.m_killable.kill(BubbleHitType.KillByIceSkill, timeOffset);
                    timeOffset += 0.1f;
                }
                levelModifyManager.RequestUpdateHangBubble(1) ;
                levelModifyManager.RequestUpdateLevelScroll(1);
            }
        }

        /// <summary>
        /// The base call fires onEventComplete while matchList is still populated; only then is the
        /// list cleared and returned. The null check and reset keep a second call from releasing it
        /// twice.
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
        /// The constructor is private, so this is the only way to build the action.
        /// </summary>
        public static LMIceAction Create(BubbleLogicEntity bubbleAttached, int maxBubbleCount)
        {
            var action = new LMIceAction();
            action.m_bubbleLogic = bubbleAttached;
            action.MaxBubbleCount = maxBubbleCount;
            return action;
        }
    }
}
