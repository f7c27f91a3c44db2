/*
 * Skill effect entity that reports the AssimilateSkillEffect type to the entity system.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class AssimilateSkillEffectEntity : SkillEffectEntity
	{
		
		public override EntityType.Type entityType {
			get {
				return EntityType.Type.AssimilateSkillEffect;
			}
		}
	}
}
