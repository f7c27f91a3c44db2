/*
 * A collider proxy whose entity type comes from a public field and whose entity is assigned from
 * outside through SetEntity.
 */
using UnityEngine;
using System;

namespace SolneDex.Bubble
{
    public class CustomColliderProxy : EntityColliderProxy
    {
        public EntityType.Type type;

        public override EntityType.Type entityType
        {
            get { return type; }
        }

        public void SetEntity(EntityBase entity)
        {
            _Entity = entity;
        }
    }
}
