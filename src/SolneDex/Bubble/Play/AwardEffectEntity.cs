/*
 * Award effect entity that, on every spawn, sets the speed of its "Main" animation state from the
 * inspector value and plays the animation.
 */
using UnityEngine;
using DG.Tweening;

namespace SolneDex.Bubble.Play
{
    public class AwardEffectEntity : EntityBase
    {
        [SerializeField]
        float _speed;

        [SerializeField]
        Animation m_animation;

		public override EntityType.Type entityType {
            get
            {
                return EntityType.Type.AwardEffect;
            }
        }
        
        public float splineLenght { get; set; }

        public override void OnSpawn()
        {
            base.OnSpawn();
            // The indexer returns null when no state is named "Main", and setting speed on it then
            // throws.
            m_animation["Main"].speed = _speed;
            m_animation.Play();
        }

    }
}
