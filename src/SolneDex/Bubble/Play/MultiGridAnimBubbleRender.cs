/*
 * A base for animated bubbles that cover several grid cells. A grid sprite supplies the bounds
 * used for sizing, while a Spine skeleton loops an idle animation once logic attaches and plays a
 * one-shot saved animation on request. Subclasses supply the type and the scaling rule.
 */
namespace SolneDex.Bubble.Play
{
	using UnityEngine;
	using Spine.Unity;

	public abstract class MultiGridAnimBubbleRender : BubbleRender
	{
		[SerializeField]
		protected SpriteRenderer gridBubbleSprite;
		[SerializeField]
		SkeletonAnimation skeletonAnimation;
	
		//------------------------------------
		[SerializeField, SpineAnimation("", "skeletonAnimation")]
		string idleAnimation;
		[SerializeField, SpineAnimation("", "skeletonAnimation")]
		string savedAnimation;
	

		//------------------------------------
		protected override void OnBubbleSetup()
		{
			base.OnBubbleSetup();

			// Each setup re-enables the grid sprite, since ShowGridBubble may have hidden it
			// during an earlier use of this render.
			this.ShowGridBubble = true;
		}

		//------------------------------------
		public bool ShowGridBubble
		{
			get
			{
				return gridBubbleSprite.enabled;
			}
			set
			{
				gridBubbleSprite.enabled = value;
			}
		}


		//------------------------------------
		public override Bounds GetBounds()
		{
			return gridBubbleSprite.sprite.bounds;
		}

		//------------------------------------
		protected override void OnAttachLogic()
		{
			base.OnAttachLogic();

			// The idle animation loops on track 0.
			PlayIdleAnim();
		}

		//------------------------------------
		public void PlaySavedAnim()
		{
			if (skeletonAnimation != null && savedAnimation != string.Empty)
			{
				// The saved animation plays once on track 0, replacing the idle loop. In the other
				// case, ClearTracks stops whatever is playing.
				skeletonAnimation.state.SetAnimation(0, savedAnimation, false);
			}
			else if (skeletonAnimation != null)
			{
				skeletonAnimation.state.ClearTracks();
			}
		}

		public void PlayIdleAnim()
		{
			if (skeletonAnimation != null && idleAnimation != string.Empty)
			{
				skeletonAnimation.state.SetAnimation(0, idleAnimation, true);
			}
		}
	}
}
