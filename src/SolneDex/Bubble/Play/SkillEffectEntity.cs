/*
 * Base class for one-shot skill animations. Spawning switches the animator off and PlayAnimation
 * switches it on. Update despawns the entity once layer 0's current state passes normalizedTime 1,
 * which is one full play.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public abstract class SkillEffectEntity : EntityBase
    {
        [SerializeField]
        protected Animator _animator;
        public override void OnSpawn()
        {
            base.OnSpawn();

            _animator.enabled = false;
        }

        public void PlayAnimation()
        {
            _animator.enabled = true;
        }

        public void Update()
        {
            float progress = _animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

            if(progress > 1)
            {
                Despawn();
            }
        }
    }
}
