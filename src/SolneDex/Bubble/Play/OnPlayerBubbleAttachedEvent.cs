using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A shot bubble stuck to the board next to hitBubble, arriving with velocity.
    /// </summary>
    public struct OnPlayerBubbleAttachedEvent
    {
        public BubbleLogicEntity bubbleAmmo;

        public BubbleLogicEntity hitBubble;

        public Vector2 velocity;
    }
}
