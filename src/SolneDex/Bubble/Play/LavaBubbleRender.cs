/*
 * Draws the lava bubble from one sprite, scaled so it fits inside a grid cell's bubble diameter.
 */
namespace SolneDex.Bubble.Play
{
	using UnityEngine;

	public class LavaBubbleRender : BubbleRender
	{
		[SerializeField]
		SpriteRenderer mainTexSprite;
	
		public override BubbleType.Type	bubbleType { get { return BubbleType.Type.LavaBubble; } }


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

			// The smaller axis scale keeps proportions. A 0.5 by 0.6 sprite at gridRadius 0.3
			// scales by min(1.2, 1.0), which is 1.0.
			float scale = Mathf.Min(scaleX, scaleY);
			rootObject.transform.localScale = new Vector3(scale, scale, rootObject.transform.localScale.z);

			m_bubbleRadius = gridRadius;
		}
	}
}
