/*
 * Draws the regular coloured bubble. Its idle sprite comes from the sprite manager for the logic's
 * colour, and the base render's ice and cover states toggle it.
 */
namespace SolneDex.Bubble.Play
{
	using UnityEngine;

	public class RegularBubbleRender : TroubledBaseBubbleRender
	{
		[SerializeField]
		protected SpriteRenderer idleSpriteRender;
		
		//------------------------------------
		public override BubbleType.Type	bubbleType { get { return BubbleType.Type.RegularBubble; } }
		
		//------------------------------------
		public override Bounds GetBounds()
		{
			// Until a colour sprite is set, the ice sprite's bounds are used for sizing.
			return idleSpriteRender.sprite == null ? iceSpriteRender.sprite.bounds : idleSpriteRender.sprite.bounds;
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
		public override void OnSetColor(BubbleColor.Color color)
		{
			// The NULL colour leaves the current sprite alone. Any other value triggers a lookup
			// by the logic's own m_bubbleColor.
			if (color == BubbleColor.Color.NULL){

				return;
			}
			Sprite s = m_playScene.spriteManager.GetRegularSprite(m_itemInfo.m_bubbleLogic.m_bubbleColor);
			idleSpriteRender.sprite = s;
		}

		public override void ShowNormalRender(bool show)
		{
			// Only the idle sprite is toggled, and the base render's Cover state uses this to hide
			// the bubble under its cover.
			idleSpriteRender.gameObject.SetActive(show);
		}
	}
}
