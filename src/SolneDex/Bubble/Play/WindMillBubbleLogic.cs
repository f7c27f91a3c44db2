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
    }
}
