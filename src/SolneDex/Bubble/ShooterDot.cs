/*
 * Entity whose type reports ShooterDot and which carries a public distance value.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
	public class ShooterDot : EntityBase
	{
        public override EntityType.Type entityType
		{
			get
			{ 	
				return EntityType.Type.ShooterDot; 
			}
		}
		public float distance;
    }
}
