using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The screen region where gadgets may appear.
    /// </summary>
    public struct OnSetupGadageRegionEvent
    {
        public Rect region;
    }
}
