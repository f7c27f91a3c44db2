/*
 * Counts m_delay down by frame time and completes at zero or below; the field itself is consumed.
 */
using UnityEngine;

namespace SolneDex.SeqAction
{
    public class DelayAction : BaseSequenceAction
    {
        public float m_delay;

        protected override void OnUpdate(float dt)
        {
            m_delay -= dt;
            if (m_delay <= 0f)
            {
                m_isComplete = true;
            }
        }
    }
}
