using System;
using UnityEngine;
using SolneDex.Bubble.Widget;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Flies a star from m_fromPosition to the reached star of the progress bar.
    /// </summary>
    public class GetStarBubbleVisualEffect : BubbleVisualEffect
    {
        public Vector3 m_fromPosition;
        public Vector3 m_targetPosition;
        public StarProgressBarStar m_targetStar;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.VisualEffect_Get_Star; }
        }

        public override void TriggerEffect()
        {
            throw new NotImplementedException();
        }
    }
}
