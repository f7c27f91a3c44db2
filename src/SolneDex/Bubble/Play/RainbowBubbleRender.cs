/*
 * Draws the rainbow bubble from one sprite, scaled so it fits inside a grid cell's bubble
 * diameter.
 */
namespace SolneDex.Bubble.Play
{
	using System;
	using UnityEngine;

	public class RainbowBubbleRender : BubbleRender
	{
		[SerializeField]
		SpriteRenderer mainTexSprite;
	
		public override BubbleType.Type	bubbleType { get { return BubbleType.Type.RainbowBubble; } }
		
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

			// The smaller axis scale keeps proportions. A 0.8 by 1.0 sprite at gridRadius 0.4
			// scales by min(1.0, 0.8), which is 0.8.
			float scale = Mathf.Min(scaleX, scaleY);
			rootObject.transform.localScale = new Vector3(scale, scale, rootObject.transform.localScale.z);

			m_bubbleRadius = gridRadius;
		}
	}
}
