/*
 * Sizes a three-cell animated bubble so its grid sprite fits twice a single cell's diameter.
 */
namespace SolneDex.Bubble.Play
{
	using UnityEngine;

	public class Grid3AnimBubbleRender : MultiGridAnimBubbleRender
	{
		public override BubbleType.Type bubbleType { get { return BubbleType.Type.Grid3AnimBubble; } }
		

		//------------------------------------
		public override void UpdateRadius(float gridRadius)
		{
			Bounds bounds = GetBounds();
			// With gridRadius 0.3, radius is 1.2 and the sprite is fitted to that. m_bubbleRadius
			// becomes 0.6, which is twice the grid radius.
			float radius = gridRadius * 2 * 2;

			float scaleX = radius / bounds.size.x;
			float scaleY = radius / bounds.size.y;

			float scale = Mathf.Min(scaleX, scaleY);
			rootObject.transform.localScale = new Vector3(scale, scale, rootObject.transform.localScale.z);
			m_bubbleRadius = radius * 0.5f;
		}
	}
}
