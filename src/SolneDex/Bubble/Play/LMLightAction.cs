/*
 * Clears the row of the given bubble, killing every alive, grid-attached bubble with light hits.
 * The kills spread outward in both directions from its column in 0.03 s steps. A hang update
 * follows after 0.2 s if anything died, and a scroll update is always requested after 0.5 s unless
 * the row is missing.
 */
namespace SolneDex.Bubble.Play
{
    public class LMLightAction : LevelModifyAction
    {
        private BubbleLogicEntity bubbleLogic;
        private bool doFindHang;

        public LMLightAction()
        {
        }

        override public string ActionName
        {
            get { return GetType().Name; }
        }

        override public void DoAction()
        {
            // The row comes from hexPoint.Y and the column from GetRangeX of offsetPoint.x. A
            // missing row ends the action with no requests.
            var hexPoint = bubbleLogic.m_bubbleDef.hexPoint;
            int index = hexPoint.Y;
            var currRow = bubbleGame.gameLevel.levelData.gridList.GetRowAt(index);
            if (currRow == null)
                return;
            int bubbleCountAffected = 0;

            int currRowColumnIndex = currRow.GetRangeX(bubbleLogic.m_bubbleDef.offsetPoint.x);

            float timeInterval = 0.03f;
            float delay = 0;
            // The walk goes leftward from the bubble's own column down to BufferStart. Bubbles at
            // columns 5, 4 and 3 die at 0, 0.03 and 0.06 s. Empty or dead slots don't advance the
            // delay.
            for (int x = currRowColumnIndex; x >= currRow.BufferStart; x--)
            {
                BubbleItem item = currRow.RowData[x];
                if (item == null)
                    continue;
                var bubbleRender = item.head;
                if (!bubbleRender.m_bubbleLogic.m_isAlive || !bubbleRender.m_bubbleLogic.m_isAttachedToGrid)
                    continue;
                bubbleCountAffected++;
                bubbleRender.m_bubbleLogic.m_killable.kill(BubbleHitType.HitByLight, delay);
                delay += timeInterval;
            }
            // The right side restarts one interval in, so columns 6 and 7 die at 0.03 and 0.06 s,
            // matching their left-hand counterparts.
            delay = timeInterval;
            for (int x = currRowColumnIndex + 1; x < currRow.BufferEnd; x++)
            {
                BubbleItem item = currRow.RowData[x];
                if (item == null)
                    continue;
                var bubbleRender = item.head;
                if (!bubbleRender.m_bubbleLogic.m_isAlive || !bubbleRender.m_bubbleLogic.m_isAttachedToGrid)
                    continue;
                bubbleCountAffected++;
                bubbleRender.m_bubbleLogic.m_killable.kill(BubbleHitType.HitByLight, delay);
                delay += timeInterval;
            }

            if (bubbleCountAffected > 0)
            {
                levelModifyManager.RequestUpdateHangBubble(0.2f);
                
            }
            levelModifyManager.RequestUpdateLevelScroll(0.5f);
        }


        public static LMLightAction Create(BubbleLogicEntity bubbleLogic)
        {
            var action = new LMLightAction();
            action.bubbleLogic = bubbleLogic;
            return action;
        }
    }
}
