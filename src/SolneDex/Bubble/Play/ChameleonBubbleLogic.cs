/*
 * Chameleon bubble logic that keeps each spawned bubble registered in the bubble tracker's
 * chameleon list until destroyed, through one lazily created linked-list node reused across
 * spawns; RandomColor gives it a colour from the random bubble manager.
 */
using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Matches like a regular bubble and takes a new random level colour after each shot.
    /// </summary>
    public class ChameleonBubbleLogic : TroubledBaseBubbleLogic
    {
        LinkedListNode<ChameleonBubbleLogic> _chameleonListNode;

        /// <summary>
        /// Node in BubbleTracker.ActiveChameleonBubbleList.
        /// </summary>
        public LinkedListNode<ChameleonBubbleLogic> m_chameleonListNode
        {
            // Created on first use and kept, so every spawn of this instance uses the same node.
            get { return _chameleonListNode ??= new LinkedListNode<ChameleonBubbleLogic>(this); }
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            // A LinkedListNode can belong to only one list at a time, so a node still linked is
            // removed before registering again.
            if (m_chameleonListNode.List != null)
            {
                m_chameleonListNode.List.Remove(m_chameleonListNode);
            }
            m_playScene.bubbleTracker.AddChemeleonBubble(this);
        }

        public override void OnBubbleDestroy()
        {
            m_playScene.bubbleTracker.RemoveChemeleonBubble(this);
            base.OnBubbleDestroy();
        }

        public void RandomColor()
        {
            SetColor(m_playScene.randomBubbleManager.getRandomColor());
        }
    }
}
