/*
 * Finds the matching group connected to the attached bubble. If it has at least m_matchRequiredNum
 * members, each takes damage after a delay that grows with its hex distance, so removal ripples
 * outward. Hang and scroll updates are requested 0.2 s after the farthest hit.
 */
using System;
using System.Collections.Generic;


namespace SolneDex.Bubble.Play
{
    public class LMMatchAction : LevelModifyAction
    {
        public int m_matchRequiredNum = 3;

        private BubbleLogicEntity m_bubbleLogic;
        public List<BubbleLogicEntity> m_matchList;

        public event Action OnPreMatchEvent;


        override public string ActionName
        {
            get { return GetType().Name; }
        }
        /// <summary>
        /// Reads m_matchList, so it is only meaningful from DoAction until OnComplete releases the
        /// list.
        /// </summary>
        public bool HasMatch
        {
            get { return m_matchList.Count >= m_matchRequiredNum; }
        }


        private LMMatchAction() { }
        override public void DoAction()
        {
            var finder = bubbleGame.bubbleFinder;

            float maxTimeToKill = 0;
            m_matchList = ListPool<BubbleLogicEntity>.Get();
            finder.FindMatchBubble(m_bubbleLogic, m_matchList);
            if (OnPreMatchEvent != null)
                OnPreMatchEvent();
            // Smaller groups stay on the list but take no damage; OnPreMatchEvent handlers have
            // already seen them.
            if (m_matchList.Count >= m_matchRequiredNum)
            {
                foreach (var bubble in m_matchList)
                {
                    var distance = bubble.m_bubbleDef.hexPoint.DistanceFrom(m_bubbleLogic.m_bubbleDef.hexPoint);

                    // Distance 0 gives 0.1 s, and distance 3 gives 0.3 s. maxTimeToKill keeps the
                    // largest value for the update requests.
                    float timeToKill = distance / 15f + 0.1f;
                    maxTimeToKill = UnityEngine.Mathf.Max(timeToKill, maxTimeToKill);
                    // Damage rather than an outright kill, with the attached bubble given as the
                    // source.
                    bubble.m_killable.takeDamage(m_bubbleLogic, BubbleHitType.HitByMatch3, timeToKill);
                }
            }
            if (HasMatch)
            {
                levelModifyManager.RequestUpdateHangBubble(maxTimeToKill + 0.2f);
            }
            // A scroll update is requested even without a match, after 0.2 s in that case.
            levelModifyManager.RequestUpdateLevelScroll(maxTimeToKill + 0.2f);
        }

        /// <summary>
        /// Fires the base completion event, then clears the list and returns it to the pool,
        /// nulling the field so a repeat call does nothing.
        /// </summary>
        override public void OnComplete()
        {
            base.OnComplete();
            if (m_matchList != null)
            {
                m_matchList.Clear();
                ListPool<BubbleLogicEntity>.Release(m_matchList);
                m_matchList = null;
            }
        }

        public static LMMatchAction Create(BubbleLogicEntity bubbleAttached, int matchRequire)
        {
            var action = new LMMatchAction();
            action.m_bubbleLogic = bubbleAttached;
            action.m_matchRequiredNum = matchRequire;
            return action;
        }
    }
}
