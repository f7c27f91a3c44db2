using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A short push on the bodies around its position.
    /// </summary>
    public class PointForceEntity : EntityBase
    {
        public override EntityType.Type entityType
        {
            get { return EntityType.Type.PointForce; }
        }

        public void SetAngleClamp(Vector2 direction, float min, float max)
        {
            throw new NotImplementedException();
        }

        public void SetRadius(float radius)
        {
            throw new NotImplementedException();
        }

        public void ApplyForce(float strength, float duration)
        {
            throw new NotImplementedException();
        }
    }
}
