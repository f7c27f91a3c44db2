/*
 * Draws the light bubble as a sprite plus an energy particle. The particle shows only while the
 * normal render is visible and the logic's Attr is zero. State changes in the base render call
 * ShowNormalRender. The particle is spawned when first needed and despawned when hidden.
 */
namespace SolneDex.Bubble.Play
{
	using System;
	using UnityEngine;

	public class LightBubbleRender : TroubledBaseBubbleRender
	{
		[SerializeField]
		SpriteRenderer mainTexSprite;
		ParticleEntity _particleEnergy;
		
		//------------------------------------	
		public override BubbleType.Type	bubbleType { get { return BubbleType.Type.LightBubble; } }

		//------------------------------------
		protected override void OnBubbleSetup()
		{
			base.OnBubbleSetup();

			// The reference is cleared without despawning, so a reused render starts without a
			// particle.
			_particleEnergy = null;
		}
	
		public override Bounds GetBounds()
		{
			return mainTexSprite.sprite.bounds;
		}
		
		public override void UpdateRadius(float gridRadius)
		{
			Bounds bounds = GetBounds();
			float radius = gridRadius * 2;

			float scaleX = radius / bounds.size.x;
			float scaleY = radius / bounds.size.y;

			float scale = Mathf.Min(scaleX, scaleY);
			rootObject.transform.localScale = new Vector3(scale, scale, rootObject.transform.localScale.z);

			m_bubbleRadius = gridRadius;
		}

		//------------------------------------
		void ShowParticleEnergy(bool show)
		{
			if (show)
			{
				// The particle is spawned once, and repeated show calls keep the same one.
				if (_particleEnergy == null)
				{
					_particleEnergy = m_playScene.prefabFactory.SpawnEntity<ParticleEntity>(EntityType.Type.Particle_Lightening_Energy);
					_particleEnergy.transform.SetParent(transform, false);
					_particleEnergy.transform.localPosition = Vector3.zero;
				}
			}
			else if (_particleEnergy != null)
			{
				_particleEnergy.Despawn();
				_particleEnergy = null;
			}
		}

		public override void ShowNormalRender(bool show)
		{
			if (show)
			{
				// A nonzero Attr hides the energy particle while the sprite stays visible.
				if (_logicDef.Attr != 0)
				{
					ShowParticleEnergy(false);
				}
				else
				{
					ShowParticleEnergy(true);
				}
	
				mainTexSprite.gameObject.SetActive(true);
			}
			else
			{
				ShowParticleEnergy(false);
				mainTexSprite.gameObject.SetActive(false);
			}
		}
		
		//------------------------------------
		protected override void None_OnEnter()
		{
			// Entering None, as happens on detach, removes the particle.
			ShowParticleEnergy(false);
		}
	}
}
