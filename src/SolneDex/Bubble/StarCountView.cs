/*
 * Shows up to three gold stars for a star count, either at once or animated in sequence. The
 * animated path runs a coroutine on the MonoBehaviour passed in and waits 0.7 seconds. It then
 * lights the left, middle and right stars, each from the previous star's completion callback.
 */
using System.Collections;
using SolneDex.Bubble.Dialog;
using UnityEngine;

namespace SolneDex.Bubble
{
	public class StarCountView : MonoBehaviour
	{
		public StarItem starLeft;
		public StarItem starMid;
		public StarItem starRight;
		private MonoBehaviour _monobehavioour;
		private int _curStarCount;

		private bool isPlaying = false;

		public void Init (Dialog.Dialog dialog)
		{
			starLeft.Init (dialog.transform);
			starMid.Init (dialog.transform);
			starRight.Init (dialog.transform);

			isPlaying = false;
		}

		public void updateStarView(MonoBehaviour mb, int starNumber, bool isAnim = false){
			if (isAnim) {
				_monobehavioour = mb;
				_curStarCount = starNumber;
				PlayScoreAnim();
			} else {
				// A count of 2 lights the left and middle stars; 0 or less lights none, and 3 or
				// more lights all.
				starLeft.attachGlodStar (starNumber > 0, false, null);
				starMid.attachGlodStar (starNumber > 1, false, null);
				starRight.attachGlodStar (starNumber > 2, false, null);
			}
		}


		private void PlayScoreAnim ()
		{
			// A request made during the delay starts nothing new, but _curStarCount has already
			// been overwritten, so the pending run uses the newest count.
			if (isPlaying)
				return;

			isPlaying = true;
			_monobehavioour.StartCoroutine (ShowStarsAnim ());
		}

		IEnumerator ShowStarsAnim ()
		{
			yield return new WaitForSeconds (0.7f);
			int stars = _curStarCount ;

			starLeft.attachGlodStar (stars > 0, true, delegate() {
				starMid.attachGlodStar (stars > 1, true, delegate() {
					starRight.attachGlodStar (stars > 2, true, null);
				});
			});
			// Cleared as soon as the chain starts, not when the last star finishes.
			isPlaying = false;
			yield break;
		}

	}
}
