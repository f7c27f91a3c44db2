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
            get { return _chameleonListNode ??= new LinkedListNode<ChameleonBubbleLogic>(this); }
        }

        public void RandomColor()
        {
            SetColor(m_playScene.randomBubbleManager.getRandomColor());
        }
    }
}
