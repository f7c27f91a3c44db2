/*
 * Gathers every alive regular bubble of the target color from the scene's linked list of attached
 * bubbles. It kills them in list order, starting at 0.1 s and 0.06 s apart, and requests hang and
 * scroll updates one second later when any were found. The pooled list lives from DoAction until
 * OnComplete.
 */
using System;
using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    class LMRemoveColorAction : LevelModifyAction
    {
        public List<BubbleLogicEntity> matchList;
        public BubbleColor.Color m_targetColor;

        public event Action OnPreMatchEvent;

        override public string ActionName
        {
            get { return GetType().Name; }
        }

        private LMRemoveColorAction() { }
        override public void DoAction()
        {
            var gameScene = GamePlayScene.Instance;
            matchList = ListPool<BubbleLogicEntity>.Get();
            var currentNode = gameScene.bubbleMananger.m_attachedBubbleRenderList.First;
            while (currentNode != null)
            {
                // The next node is taken before the current one is handled, so the walk would
                // continue even if the current node were unlinked.
                var node = currentNode;
                currentNode = currentNode.Next;

                var bubble = node.Value;
                // Only regular bubbles qualify; other types of the same color are skipped.
                if (bubble.m_bubbleType != BubbleType.Type.RegularBubble)
                    continue;

                if (bubble.m_bubbleColor != m_targetColor)
                    continue;
                if (!bubble.m_isAlive)
                    continue;

                matchList.Add(bubble);
            }
            if (OnPreMatchEvent != null)
                OnPreMatchEvent();

            if (matchList.Count > 0)
            {
                // With four bubbles, the kills fall at 0.1, 0.16, 0.22 and 0.28 s.
                float timeOffset = 0.1f ;
                for(int i=0; i<matchList.Count; i++)
                {
                    var bubble = matchList[i];
                    bubble.m_killable.kill(BubbleHitType.KilledByRemoveColor, timeOffset);
                    timeOffset += 0.06f;
                }
                levelModifyManager.RequestUpdateHangBubble(1);
                levelModifyManager.RequestUpdateLevelScroll(1);
            }
        }

        /// <summary>
        /// The base event fires while matchList still holds the bubbles; afterwards the list is
        /// cleared, returned to the pool and nulled.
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

        public static LMRemoveColorAction Create(BubbleColor.Color color)
        {
            var action = new LMRemoveColorAction();
            action.m_targetColor = color;
            return action;
        }
    }
}
