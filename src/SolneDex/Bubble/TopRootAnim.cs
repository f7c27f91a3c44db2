/*
 * Animates the shared root of the top, left and right bars with one Animation. It activates the
 * top and side bar children before a clip and deactivates them after a hide clip ends. Only
 * TopBarRoot and TopBarRootOutAnim are handled, and the int overload maps show or hide requests
 * onto them.
 */
using System;
using UnityEngine;



namespace SolneDex.Bubble
{
	public class TopRootAnim : StatusBarAnim
	{
		[SerializeField]
		private TopbarAnim topbarAnim;
		[SerializeField]
		private SideRootAnim sidbarAnim;
		[SerializeField]
		private CanvasGroup canvasGroup;

		public Animation animationTopRoot;

		public override void init() {
			if (animationTopRoot == null) {
				animationTopRoot = GetComponent<Animation> ();
				if(animationTopRoot == null){
					return;
				}
			}
			
			// Starts in the hidden state; if no Animation is found, init returns without setting
			// any state.
			_isHid = true;
			curAnimType = null;
		}

		public override int directionMask {
			get {
				return (int)(StatusBar.Direction.TOP_BAR | 
					StatusBar.Direction.LEFT_BAR | StatusBar.Direction.RIGHT_BAR);
			}
		}
		
		public override bool isPlaying() {
			return curAnimType != null && animationTopRoot.IsPlaying (curAnimType);
		}
		
		public override void play(StatusBarAnimType.Type type) {
			if (type == StatusBarAnimType.Type.TopBarRoot||
			    type == StatusBarAnimType.Type.TopBarRootOutAnim) {

				// A hide is skipped when the side bar is already inactive.
				if(type == StatusBarAnimType.Type.TopBarRootOutAnim && !sidbarAnim.gameObject.activeSelf && !sidbarAnim.gameObject.activeSelf){
					return;
				}

				string tempCurAnimType = StatusBarAnimType.TypeToName (type);
				
				// A clip starts only when none is tracked, so a show sent during a hide is
				// dropped, not queued.
				if (curAnimType == null && !animationTopRoot.IsPlaying (tempCurAnimType)) {
					this.gameObject.SetActive(true);
					topbarAnim.gameObject.SetActive(true);
					sidbarAnim.gameObject.SetActive(true);

					animationTopRoot.Play (tempCurAnimType);
					curAnimType = tempCurAnimType;

					_isHid = (type == StatusBarAnimType.Type.TopBarRootOutAnim);

				}
			}
		}
		
		/// <summary>
		/// isOwn needs all of the top, left and right bits, so flag 7 or 15 applies here but flag 1
		/// alone does not.
		/// </summary>
		public override void play(int feature, bool isShow) {
			if (isOwn (feature)) {

				StatusBarAnimType.Type type = StatusBarAnimType.Type.TopBarRootOutAnim;
				if(isShow){
					type = StatusBarAnimType.Type.TopBarRoot;
				}
				
				play (type);
			}
		}

		protected override void updateAnim(){
			if (curAnimType != null && !isPlaying ()) {
				if(onCompleted != null){
					onCompleted(directionMask, _isHid);
				}
				// Unlike the base class, a hide deactivates the two children and leaves this
				// object active.
				if(_isHid){
					this.topbarAnim.gameObject.SetActive(false);
					this.sidbarAnim.gameObject.SetActive(false);
				}

				curAnimType = null;
			}
		}
	}
}
