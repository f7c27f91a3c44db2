/*
 * Sizes a six-cell animated bubble to three cell diameters wide, scaling by its width alone.
 */
namespace SolneDex.Bubble.Play
{
	using UnityEngine;

	public class Grid6AnimBubbleRender : MultiGridAnimBubbleRender
	{
		public override BubbleType.Type bubbleType { get { return BubbleType.Type.Grid6AnimBubble; } }
		

		//------------------------------------
		public override void UpdateRadius(float gridRadius)
		{
			float diameter = gridRadius * 2;
			float width = diameter * 3;
			m_bubbleRadius = gridRadius * 3;

			Bounds bounds = GetBounds();
			// Only the x extent sets the scale. gridRadius 0.3 gives width 1.8 and m_bubbleRadius
			// 0.9, so a 0.9-wide sprite scales by 2.
			float scale = width / bounds.size.x;

			rootObject.transform.localScale = new Vector3(scale, scale, rootObject.transform.localScale.z);
		}
	}
}
