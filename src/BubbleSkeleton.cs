/*
 * Keeps a Spine skeleton from rebuilding its mesh every frame. Reset hooks animation start and end
 * events to a dirty flag, and LateUpdate runs the base update only while track 0 is playing or the
 * flag is set. This freezes the mesh once nothing plays on track 0.
 */
using UnityEngine;
using Spine.Unity;
using Spine;



[ExecuteInEditMode]
public class BubbleSkeleton :SkeletonAnimation
{


	/// <summary>
	/// Set by Reset and by each animation start or end; cleared in LateUpdate only on a pass where
	/// track 0 is empty.
	/// </summary>
	public bool meshIsDirty ;
	public override void Reset ()
	{

		base.Reset ();
		meshIsDirty = true;

		// One handler serves both events, since either one changes what the skeleton shows and
		// needs at least one more mesh rebuild.
		state.Start +=  new Spine.AnimationState.StartEndDelegate(onAnimationStartEnd);
		state.End +=  new Spine.AnimationState.StartEndDelegate(onAnimationStartEnd);

	}

	void  onAnimationStartEnd (Spine.AnimationState state, int trackIndex )
	{
		meshIsDirty = true;
	}



	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		base.Update ();
	}

	public override void LateUpdate ()
	{
		// Without an animation state there are no events to set the flag, so the base update
		// always runs.
		if (state == null) {
			base.LateUpdate ();
			return;
		}


		bool attach = state.GetCurrent (0) != null;
		//当动画播放的时候 必须在skeletAnimation后面调用
		if (meshIsDirty ||attach) {
			base.LateUpdate ();
			// The flag is cleared only on a pass with nothing on track 0. After an animation ends,
			// its End event forces one more rebuild, then updates stop until the next start or
			// end.
			if (!attach) {

				meshIsDirty = false;
			}
		} 
	}


}
