/*
 * Draws the ghost bubble from one sprite, scaled so the sprite fits inside one grid cell's bubble
 * diameter.
 */
namespace SolneDex.Bubble.Play
{
	using System;
	using UnityEngine;

	public class GhostBubbleRender : BubbleRender
	{
		[SerializeField]
		SpriteRenderer mainTexSprite;
	
		public override BubbleType.Type	bubbleType { get { return BubbleType.Type.GhostBubble; } }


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

			// The smaller axis scale keeps the sprite's proportions. A 1.0 by 0.8 sprite at
			// gridRadius 0.4 gives scales 0.8 and 1.0, so 0.8 is used.
			float scale = Mathf.Min(scaleX, scaleY);
			rootObject.transform.localScale = new Vector3(scale, scale, rootObject.transform.localScale.z);

			m_bubbleRadius = gridRadius;
		}
	}
}
