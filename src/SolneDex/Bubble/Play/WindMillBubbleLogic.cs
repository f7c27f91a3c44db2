using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Multi-cell windmill; its chain is the ring of cells it moves along.
    /// </summary>
    public class WindMillBubbleLogic : BubbleLogicEntity
    {
        LinkedListNode<WindMillBubbleLogic> _windmillListNode;

        public List<Vector2Int> m_chain { get; private set; }

        /// <summary>
        /// Node in BubbleTracker.ActiveWindmillBubbleList.
        /// </summary>
        public LinkedListNode<WindMillBubbleLogic> m_windmillListNode
        {
            get { return _windmillListNode ??= new LinkedListNode<WindMillBubbleLogic>(this); }
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            if (m_windmillListNode.List != null)
            {
                m_windmillListNode.List.Remove(m_windmillListNode);
            }
            m_playScene.bubbleTracker.AddWinmillBubble(this);
        }

        public override void OnBubbleDestroy()
        {
            m_playScene.bubbleTracker.RemoveWindmillBubble(this);
            base.OnBubbleDestroy();
        }

        public void SetChain(List<Vector2Int> chain)
        {
            m_chain = chain;
        }

        /// <summary>
        /// Moves what stands on each chain cell, a bubble or nothing, to the next cell of the
        /// chain, the last to the first.
        /// </summary>
        public void Turn()
        {
            LevelData levelData = m_playScene.gameLevel.levelData;
            List<BubbleItem> items = m_chain.ConvertAll(cell => levelData.GetLevelItemInfo(cell.x, cell.y));
            for (int i = 0; i < items.Count; i++)
            {
                levelData.PlaceItem(GameUtil.OffsetPointToHexPoint(m_chain[(i + 1) % items.Count]), items[i]);
            }
            m_playScene.levelModifyManager.RequestUpdateHangBubble(0.5f);
            m_playScene.bubbleMananger.OnWindmillFinishMove();
        }
    }
}
