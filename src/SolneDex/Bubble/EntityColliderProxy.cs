/*
 * Abstract component linking a scene object to its entity. The entity is assigned in the inspector
 * and exposed read-only, and each subclass names its entity type.
 */
using UnityEngine;
using System;

namespace SolneDex.Bubble
{   
    /// <summary>
    /// EntityのScriptとEntityとデータを紐づける。
    /// </summary>
    public abstract class EntityColliderProxy : MonoBehaviour {

        /// <summary>
        /// この視覚表現に紐づいてるエンティティ
        /// </summary>
        [SerializeField]
        protected EntityBase _Entity;

        public EntityBase Entity { get { return _Entity; } }

        public abstract EntityType.Type entityType { get; }
    }
}
