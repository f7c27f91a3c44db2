/*
 * Draws the wood bubble, swapping between an intact and a broken sprite based on the logic's
 * health. PlayAnimBreak shows a wood-break particle and sound, then updates the sprite after 0.1
 * seconds. PlayAnimExplode shows an explosion particle and sound, then destroys the bubble through
 * the bubble manager after the same delay. Both effects run as coroutines that stop when logic
 * detaches.
 */
namespace SolneDex.Bubble.Play
{
	using System.Collections;
	using UnityEngine;
	using SolneDex.Bubble.Audio;
	using System;

    public class WoodBubbleRender : BubbleRender
	{
		[SerializeField]
		SpriteRenderer mainTexSprite;
		[SerializeField]
		Sprite normalSprite;
		[SerializeField]
		Sprite breakSprite;
		
		public override BubbleType.Type bubbleType { get { return BubbleType.Type.WoodBubble; } }
		
		//------------------------------------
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
		
		public void UpdateRender()
		{
			// Health above 1 keeps the intact sprite, and 1 or below shows the broken one. So
			// health 2 is intact and health 1 is broken.
			if (m_logicDef.m_health > 1){
				mainTexSprite.sprite = normalSprite;
			}
			else {
				mainTexSprite.sprite = breakSprite;
			}
		}

		//------------------------------------
		protected override void OnAttachLogic()
		{
			base.OnAttachLogic();
			// Attaching sets the sprite at once, so a bubble placed with low health appears
			// already broken.
			UpdateRender();
		}

		protected override void OnDetachLogic()
		{
			base.OnDetachLogic();

			// The break and explode coroutines are the only ones this render runs.
			StopAllCoroutines();
		}

		IEnumerator _showAnimBreak()
		{
			PlayParticleWoodBreak();

			// The sprite swaps 0.1 seconds after the particle spawns.
			yield return new WaitForSeconds(0.1f);
			
			UpdateRender();

			yield break;
		}
		
		IEnumerator _showAnimExplode()
		{
			PlayParticleWoodExplode();
			yield return new WaitForSeconds(0.1f);
			
			// The bubble is destroyed, with 0 as the second argument, 0.1 seconds after the
			// explosion effect starts.
			m_playScene.bubbleMananger.DestroyBubble(m_logicDef, 0);
			yield break;
		}

		public void PlayParticleWoodBreak()
		{
			ParticleEntity particle = m_playScene.prefabFactory.SpawnEntity<ParticleEntity>(EntityType.Type.Particle_Wood_Break);
			// The particle is parented to the level's particle root rather than to this bubble. It
			// is placed at the bubble's local position with z lowered by 2.
			particle.transform.SetParent(m_playScene.levelTransform.particleRoot.transform, false);

			var bubblePosition = m_logicDef.transform.localPosition;
			particle.transform.localPosition = new Vector3(bubblePosition.x, bubblePosition.y, bubblePosition.z-2);
			// Despawn is scheduled with the argument 2, and the sound plays on the particle's
			// object.
			particle.Despawn(2);
            SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Wood_Break, particle.gameObject);
		}
		
		public void PlayParticleWoodExplode()
		{
			ParticleEntity particle = m_playScene.prefabFactory.SpawnEntity<ParticleEntity>(EntityType.Type.Particle_Wood_Explode);
			// This uses the same placement as the break particle, under the particle root with z
			// lowered by 2.
			particle.transform.SetParent(m_playScene.levelTransform.particleRoot.transform, false);
			
			var bubblePosition = m_logicDef.transform.localPosition;
			particle.transform.localPosition = new Vector3(bubblePosition.x, bubblePosition.y, bubblePosition.z-2);
			particle.Despawn(2);
            SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Explosion, particle.gameObject);
		}

		//------------------------------------
		public void PlayAnimBreak()
		{
			// Each call starts a new coroutine, so two quick breaks each spawn a particle and each
			// update the sprite.
			StartCoroutine(_showAnimBreak());
		}
		public void PlayAnimExplode()
		{
			StopCoroutine(_showAnimExplode());
			StartCoroutine(_showAnimExplode());
		}

	}
}
