/*
 * Abstract base for entities that carry a Spine skeleton animation assigned in the inspector.
 */
using UnityEngine;
using Spine.Unity;

namespace SolneDex.Bubble
{
	public abstract class ActorEntity : EntityBase
	{
		[SerializeField]
		protected SkeletonAnimation skeletonAnimation;
	}
}
