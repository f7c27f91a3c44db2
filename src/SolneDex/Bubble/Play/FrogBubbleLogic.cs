using System;
using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The frog (type BubbleGenerator): moves through its states shot by shot and, when it
    /// triggers, FrogBubbleManager spawns bubbles around the board.
    /// </summary>
    public class FrogBubbleLogic : BubbleLogicEntity
    {
        public enum State
        {
            Start,
            Green,
            Purple,
        }

        LinkedListNode<FrogBubbleLogic> _frogListNode;

        public State curState { get; protected set; }

        /// <summary>
        /// Node in BubbleTracker.activeFrogBubbleList.
        /// </summary>
        public LinkedListNode<FrogBubbleLogic> m_frogListNode
        {
            get { return _frogListNode ??= new LinkedListNode<FrogBubbleLogic>(this); }
        }

        /// <summary>
        /// Moves to the next state; true when this step makes the frog spawn bubbles.
        /// </summary>
        public bool TriggerNextState()
        {
            throw new NotImplementedException();
        }
    }
}
