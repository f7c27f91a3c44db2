using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Logic of a bubble that can be frozen or covered; a frozen one is kept in the tracker's ice
    /// list.
    /// </summary>
    public class TroubledBaseBubbleLogic : BubbleLogicEntity
    {
        /// <summary>
        /// Node in BubbleTracker.ActiveIceBubbleList; null while not listed.
        /// </summary>
        public LinkedListNode<TroubledBaseBubbleLogic> IceListNode { get; set; }

        public override void OnSpawn()
        {
            base.OnSpawn();
            if (IceListNode != null && IceListNode.List != null)
            {
                IceListNode.List.Remove(IceListNode);
            }
            IceListNode = null;
        }

        public override void OnBubbleDestroy()
        {
            m_playScene.bubbleTracker.RemoveIceBubble(this);
            base.OnBubbleDestroy();
        }

        public override void AddAttr(BubbleAttrType attr)
        {
            base.AddAttr(attr);
            if (attr == BubbleAttrType.Ice)
            {
                m_playScene.bubbleTracker.AddIceBubble(this);
            }
            TroubledBaseBubbleRender render = m_bubbleActor as TroubledBaseBubbleRender;
            if (render != null)
            {
                render.UpdateRender();
            }
        }
    }
}
