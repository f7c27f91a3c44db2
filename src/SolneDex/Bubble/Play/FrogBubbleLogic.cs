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
            bool trigger = curState == State.Purple;
            curState = trigger ? State.Start : curState + 1;
            FrogBubbleRender render = m_bubbleActor as FrogBubbleRender;
            if (render != null)
            {
                render.UpdateNewSkin();
            }
            return trigger;
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            curState = State.Start;
            if (m_frogListNode.List != null)
            {
                m_frogListNode.List.Remove(m_frogListNode);
            }
            m_playScene.bubbleTracker.AddFrogBubble(this);
        }

        public override void OnBubbleDestroy()
        {
            m_playScene.bubbleTracker.RemoveFrogBubble(this);
            base.OnBubbleDestroy();
        }
    }
}
