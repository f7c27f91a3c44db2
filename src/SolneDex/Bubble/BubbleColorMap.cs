/*
 * Serializable pair that links a logical bubble color value to the Unity color used to draw it.
 */
using SolneDex.Bubble.Util;
using UnityEngine;

namespace SolneDex.Bubble
{
    [System.Serializable]
    public class BubbleColorMap
    {
        public BubbleColor.Color bubbleColor;
        public Color realColor;
        
    }
}
