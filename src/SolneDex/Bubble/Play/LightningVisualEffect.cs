using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Win lightning that starts from m_originatorPosition.
    /// </summary>
    public class LightningVisualEffect : BubbleVisualEffect
    {
        public Vector3 m_originatorPosition;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.VisualEffect_Lightning; }
        }

        public override void TriggerEffect()
        {
            throw new NotImplementedException();
        }
    }
}
