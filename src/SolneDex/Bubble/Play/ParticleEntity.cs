using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Pooled particle effect; the prefab sets which EntityType pool it belongs to.
    /// </summary>
    public class ParticleEntity : EntityBase
    {
        [SerializeField]
        EntityType.Type _entityType;
        [SerializeField]
        ParticleSystem _mainParticleSystem;

        public override EntityType.Type entityType
        {
            get { return _entityType; }
        }

        public ParticleSystem m_mainParticleSystem
        {
            get { return _mainParticleSystem; }
        }
    }
}
