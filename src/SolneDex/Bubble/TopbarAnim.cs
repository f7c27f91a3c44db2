/*
 * Animates only the top bar with its own Animation, playing TopbarAnim to show it and TopBarOut to
 * hide it. The object is deactivated when a hide clip finishes. After init the bar is hidden and
 * inactive.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble
{

	public class TopbarAnim : StatusBarAnim
	{

		public Animation animationTopbar;
		
		public override int directionMask {
			get {
				return (int)StatusBar.Direction.TOP_BAR;
			}
		}
		
		public override void init() {
			if (animationTopbar == null) {
				animationTopbar = GetComponent<Animation> ();
				if(animationTopbar == null){
					return;
				}
			}
			
			_isHid = true;
			curAnimType = null;
			
			// Starting inactive lets the first show request pass the activeSelf check.
			this.gameObject.SetActive(false);
		}
		
		
		public override bool isPlaying() {
			return curAnimType != null && animationTopbar.IsPlaying (curAnimType);
		}
		
		public override void play(StatusBarAnimType.Type type) {
			if (type == StatusBarAnimType.Type.TopBarOut ||
			    type == StatusBarAnimType.Type.TopbarAnim) {

				// A show is ignored when the bar is already active, and a hide when it is already
				// inactive, so repeated requests start no clip.
				if(type == StatusBarAnimType.Type.TopBarOut && !this.gameObject.activeSelf ||
				   type == StatusBarAnimType.Type.TopbarAnim && this.gameObject.activeSelf){
					return;
				}

				string tempCurAnimType = StatusBarAnimType.TypeToName (type);
				
				if (curAnimType == null && !animationTopbar.IsPlaying (tempCurAnimType)) {
					this.gameObject.SetActive(true);
					animationTopbar.Play (tempCurAnimType);
					curAnimType = tempCurAnimType;
					
					// Recorded so that updateAnim deactivates the object after a hide.
					_isHid = (type == StatusBarAnimType.Type.TopBarOut);
				}
			} 
		}
		
		public override void play(int feature, bool isShow) {
			if (isOwn (feature)) {

				//ignore left or right bar
				if((feature & (int)StatusBar.Direction.RIGHT_BAR) != 0 ||
				   (feature & (int)StatusBar.Direction.LEFT_BAR) != 0 ){
					return;
				}

				StatusBarAnimType.Type type = StatusBarAnimType.Type.TopBarOut;
				if(isShow){
					type = StatusBarAnimType.Type.TopbarAnim;
				}
				
				play (type);
			}
		}
		
		
		protected override void updateAnim(){
			if (curAnimType != null && !isPlaying ()) {
				if(onCompleted != null){
					onCompleted(directionMask, _isHid);
				}
				if(_isHid)
					this.gameObject.SetActive(false);

				curAnimType = null;
			}
		}

 
	}
}
