/*
 * Base for the status bar animators. Subclasses start a clip and set curAnimType. Update polls
 * until that clip stops, reports the direction mask and whether it was a hide, and deactivates the
 * object after a hide.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble
{

	public abstract class StatusBarAnim : MonoBehaviour
	{

		public Action<int, bool> onCompleted = null;

		protected string curAnimType = null;
		protected bool _isHid = false;


		public abstract int directionMask{
			get;
		}

		public abstract void init();

		public abstract void play(StatusBarAnimType.Type type);

		public abstract void play(int feature, bool isShow);

		// whether is playing
		public abstract bool isPlaying();

		protected virtual bool isOwn(int flag) {
			// Every bit of the mask must be present: mask 7 matches flag 15 but not flag 3.
			return (flag & directionMask) == directionMask;
		}
	
		protected virtual void updateAnim(){
			if (curAnimType != null && !isPlaying ()) {
				if(onCompleted != null){
					onCompleted(directionMask, _isHid);
				}
				if(_isHid)
				    this.gameObject.SetActive(false);
				curAnimType = null;
			}
		}

		void Update() {
			updateAnim();
		}
	
	}


}
