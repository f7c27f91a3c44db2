/*
 * Draws the frog bubble through a Spine skeleton and swaps skins to follow the state of its
 * FrogBubbleLogic. It also scales itself to the grid. Nothing here watches the logic, so
 * UpdateNewSkin must be called after the logic changes state.
 */
namespace SolneDex.Bubble.Play
{
	using UnityEngine;
	using Spine.Unity;

    public class FrogBubbleRender : BubbleRender
	{
		[SerializeField]
		SkeletonAnimation skeletonAnimation;
		
		//------------------------------------
		[SpineSkin("", "")]
		[SerializeField]
		string _blueSkin;
		[SerializeField, SpineSkin("", "")]
		string _greenSkin;
		[SerializeField, SpineSkin("", "")]
		string _purpleSkin;

		//------------------------------------
		
		public override BubbleType.Type bubbleType {
			get {
				return BubbleType.Type.BubbleGenerator; 
			}
		}
		

		//------------------------------------
		string StateToSkinName(FrogBubbleLogic.State state)
		{
			switch (state) {
				case FrogBubbleLogic.State.Start:{
					return _blueSkin;
				}
				case FrogBubbleLogic.State.Green:{
					return _greenSkin;
				}
				case FrogBubbleLogic.State.Purple:{
					return _purpleSkin;
				}
			}
			// Any state other than Start, Green or Purple maps to an empty skin name.
			return string.Empty;
		}


		//------------------------------------
		public override Bounds GetBounds()
		{
			// Sizing uses fixed 0.6 by 0.6 bounds rather than bounds measured from the skeleton.
			return new Bounds(Vector3.zero, new Vector3(0.6f, 0.6f, 1));
		}
	
		public override void UpdateRadius(float gridRadius)
		{
			Bounds bounds = GetBounds();
			float radius = gridRadius * 2;

			// With gridRadius 0.3, radius is 0.6 and both axis scales are 1.0. With gridRadius
			// 0.45, both are 1.5.
			float scaleX = radius / bounds.size.x;
			float scaleY = radius / bounds.size.y;

			float scale = Mathf.Min(scaleX, scaleY);
			rootObject.transform.localScale = new Vector3(scale, scale, rootObject.transform.localScale.z);
			m_bubbleRadius = gridRadius;
		}
		
		//------------------------------------
		public void UpdateNewSkin()
		{
	        // This assumes m_logicDef is a FrogBubbleLogic, since the skin is chosen from its
	        // curState.
	        FrogBubbleLogic logic = m_logicDef as FrogBubbleLogic;
	        string newSkin = StateToSkinName(logic.curState);
	        skeletonAnimation.skeleton.SetSkin(newSkin);
		}
	}
}
