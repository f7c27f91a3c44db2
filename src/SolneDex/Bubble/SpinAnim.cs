/*
 * Rotates the object about its z axis in FixedUpdate while running, optionally in reverse. When
 * durationTime is positive it stops itself after that many seconds and calls OnCompleted. With
 * isAwakePlay set it starts in Start; otherwise play must be called.
 */
using UnityEngine;
using System;

namespace  SolneDex.Bubble{


	public class SpinAnim : MonoBehaviour {

		private Vector3 rotationVector;
		public int rotationSpeed = 300;
		// 开始动画
		private bool startAnim;
		// 是否反方向
		public bool reverseRotate = false;
		// 是否 awake 开始
		public bool isAwakePlay = true;

		private float curDeltaTime;
	
		// 播放结束调用
		public Action OnCompleted;

		// 持续时间，如果大于0，则自动stop
		public float durationTime;

		void Start () {
			if (isAwakePlay)
			{
				Init ();
				play();
			}
		}

	
		public void play()
		{
			// When not auto-played from Start, Init runs here on every play.
			if (!isAwakePlay) {
				Init ();
			}
			startAnim = true;
		}

		public void stop()
		{
			startAnim = false;
		}

		void FixedUpdate () {

			if (startAnim)
			{
				// Each step turns 0.45 × deltaTime × rotationSpeed degrees, so the default speed
				// of 300 gives 135 degrees per second.
				transform.Rotate (rotationVector * Time.deltaTime * (!reverseRotate ? 1 : -1) * rotationSpeed);
			
				if (durationTime > 0)
				{
					// Elapsed time carries over stop and play calls and is reset only on
					// completion.
					curDeltaTime += Time.deltaTime;
					if (curDeltaTime >= durationTime)
					{
						startAnim = false;
						curDeltaTime = 0;

						if (OnCompleted != null)
							OnCompleted ();
					}
				}
			}
		}

		internal void Init ()
		{
			rotationVector.Set (0f, 0f, 0.45f);
			startAnim = false;
		}
	}
}
