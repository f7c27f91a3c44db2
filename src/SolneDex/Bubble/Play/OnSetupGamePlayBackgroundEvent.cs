using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The region the play background must cover.
    /// </summary>
    public struct OnSetupGamePlayBackgroundEvent
    {
        public Rect region;
    }
}
