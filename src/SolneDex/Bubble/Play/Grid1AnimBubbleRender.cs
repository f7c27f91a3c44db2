/*
 * Sizes a single-cell animated bubble by fitting its grid sprite to one cell's diameter, and keeps
 * the grid radius as m_bubbleRadius.
 */
namespace SolneDex.Bubble.Play
{
	using UnityEngine;

	public class Grid1AnimBubbleRender : MultiGridAnimBubbleRender
	{
		public override BubbleType.Type bubbleType { get { return BubbleType.Type.Grid1AnimBubble; } }

		//------------------------------------
		public override void UpdateRadius(float gridRadius)
		{
			Bounds bounds = GetBounds();
			float radius = gridRadius * 2;

			// With gridRadius 0.5 and 0.8-wide square bounds, the scale is 1.25. The z scale is
			// left unchanged.
			float scaleX = radius / bounds.size.x;
			float scaleY = radius / bounds.size.y;

			float scale = Mathf.Min(scaleX, scaleY);
			rootObject.transform.localScale = new Vector3(scale, scale, rootObject.transform.localScale.z);
	
			m_bubbleRadius = gridRadius;
		}

	}
}
