/*
 * Collider proxy that reports the wall entity type and exposes its entity as a WallEntity.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public class WallColliderProxy : EntityColliderProxy
    {
        public override EntityType.Type entityType
        {
            get { return EntityType.Type.Wall; }
        }
        /// <summary>
        /// The as cast yields null when the attached entity is not a WallEntity.
        /// </summary>
        public virtual WallEntity wallEntity { get { return Entity as WallEntity; } }
    }
}
