/*
 * Plays a dialog's Animation clips, naming each clip by joining the anim-type name with the status
 * name from DialogAnimType. The multi variant only starts a clip, forward or reversed. The single
 * variant tracks one clip at a time, and Update raises onAnimCompleted with that clip's status
 * when it stops. Init resets the type to None, so call setupAnimType after Init.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble.Dialog
{

	/// <summary>
	/// 用于界面动画的控制
	/// </summary>
	public class UIDialogAnim : MonoBehaviour
	{
		
		private DialogAnimType.AnimName animType = DialogAnimType.AnimName.None;

		public new Animation animation;
		private string curAnimFullName;

		private DialogAnimType.StatusType curStatusType ;

		private Action<DialogAnimType.StatusType> animCompletedHandler;
		public event Action<DialogAnimType.StatusType> onAnimCompleted {
			add{
				animCompletedHandler += value;
			}
			remove{
				animCompletedHandler -= value;
			}
		}

		public void Init ()
		{

				if (animation == null) {
						gameObject.SetActive (true);
						animation = GetComponent<Animation> ();
				}
				
				if (animation == null) {
						Debug.LogWarning ("UI dialog anim unset animation !!");
				}

				animType = DialogAnimType.AnimName.None;
				curAnimFullName = null;
		}

		public void setupAnimType (DialogAnimType.AnimName animType)
		{
				this.animType = animType;
		}

		public void playeDialogStatusMulAnim (DialogAnimType.StatusType status, bool isReverse = false)
		{
				string animFullName = DialogAnimType.TypeToAnimName (animType) + DialogAnimType.TypeToStatusName (status);

				if (animation != null) {
					if (!gameObject.activeSelf) {
						gameObject.SetActive (true);
					}

					// A clip that is already playing is left alone, so repeated calls do not
					// restart it.
					if (!animation .IsPlaying(animFullName)) {
						// Reverse starts at the clip's end with speed -1, so the clip runs back to
						// its start.
						animation[animFullName].normalizedTime = isReverse?1f:0f ;
						animation[animFullName].speed = isReverse?-1f:1f;
						animation.Play (animFullName);
					}
				}
		}

		public void playDialogStatusSingleAnim (DialogAnimType.StatusType status)
		{
				string animFullName = DialogAnimType.TypeToAnimName (animType) + DialogAnimType.TypeToStatusName (status);
				
				// Ignored while an earlier single clip is still tracked; Update clears
				// curAnimFullName once that clip stops.
				if (animation != null && curAnimFullName == null) {
					if (!gameObject.activeSelf) {
						gameObject.SetActive (true);
					}
					if (!animation .IsPlaying(animFullName)) {
			
						curStatusType = status ;
						curAnimFullName = animFullName;
						animation .Play (animFullName);
					}
				}
		}

		void Update ()
		{
			
				// Polled every frame. The handler fires once per tracked clip, and then the status
				// resets to UnKnown.
				if (curAnimFullName != null && !animation.IsPlaying (curAnimFullName)) {

						if (animCompletedHandler != null) {
								animCompletedHandler (curStatusType);
						}

						curAnimFullName = null;
						curStatusType = DialogAnimType.StatusType.UnKnown;
				}
		}
	}
}
