using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>
    /// Base of every pooled object. BubbleEntityFactory picks the pool by entityType and keeps the
    /// delayed-despawn state in despawnInfo.
    /// </summary>
    public abstract class EntityBase : MonoBehaviour
    {
        /// <summary>
        /// A class, not a struct: the factory changes it through the reference it reads back.
        /// Both nodes hold the entity and move between the factory's wait lists.
        /// </summary>
        public class DespawnInfo
        {
            public readonly LinkedListNode<EntityBase> m_disableNode;
            public readonly LinkedListNode<EntityBase> m_despawnNode;
            public bool m_willBeDespawn;
            public float m_disableTime;
            public float m_despawnTime;
            public int m_requestFrame;

            public DespawnInfo(EntityBase entity)
            {
                m_disableNode = new LinkedListNode<EntityBase>(entity);
                m_despawnNode = new LinkedListNode<EntityBase>(entity);
            }
        }

        DespawnInfo _despawnInfo;

        public abstract EntityType.Type entityType { get; }

        /// <summary>
        /// Made again when missing or copied from another object, so its nodes always hold this
        /// entity.
        /// </summary>
        public DespawnInfo despawnInfo
        {
            get
            {
                if (_despawnInfo == null || !ReferenceEquals(_despawnInfo.m_disableNode.Value, this))
                {
                    _despawnInfo = new DespawnInfo(this);
                }
                return _despawnInfo;
            }
            set
            {
                _despawnInfo = value;
            }
        }

        protected virtual void Awake()
        {
            _despawnInfo = new DespawnInfo(this);
        }

        /// <summary>
        /// Called by the factory each time the entity leaves its pool.
        /// </summary>
        public virtual void OnSpawn()
        {
            Reset();
        }

        /// <summary>
        /// Called by the factory just before the entity goes back to its pool; the base keeps
        /// nothing that needs releasing.
        /// </summary>
        public virtual void OnDespawn()
        {
        }

        /// <summary>
        /// Puts back the per-use state at each spawn; the base has none.
        /// </summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// Both times zero return the entity to its pool now; otherwise it stays active for
        /// disableTime, then inactive for despawnTime.
        /// </summary>
        public void Despawn(float disableTime = 0.0f, float despawnTime = 0.0f)
        {
            SingletonMonoBehavior<BubbleEntityFactory>.Instance.DespawnEntity(this, disableTime, despawnTime);
        }
    }
}
