/*
 * Counts the displayed score toward the latest target score over a coroutine instead of jumping.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using TMPro;


namespace SolneDex.Bubble.Play
{
	public class UIScore: MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI scoreText;
		[SerializeField]
		private Animation _animation;

		private int _score;
		private int _curDisplayScore;
		private int _curSpeed;

		private bool isPlaying = false;

		public int Score { get { return _score; } }

		/// <summary>
		/// Without animation the display jumps straight to the score; with it, the count-up is
		/// started or sped up.
		/// </summary>
		public void SetScore(int score, bool anim = true)
		{
			this._score = score;
			if (anim)
			{
				_animation.Play ();
				PlayScoreAnim ();
			}
			else
			{
				_curDisplayScore = _score;
				this.scoreText.text = _curDisplayScore.ToString ();
			}
		}

		void Start()
		{
			isPlaying = false;
			SetScore (0, false);
		}
		
		private void PlayScoreAnim()
		{
			UpdateSpeed ();
			if (isPlaying == true)
				return;

			isPlaying = true;
			StartCoroutine (ShowScoreAnim ());
		}

		/// <summary>
		/// The rate in points per second is the remaining gap with a floor of 100, so a gap closes
		/// in about a second. While a count-up is running the rate only grows.
		/// </summary>
		private void UpdateSpeed()
		{
			var diff = _score - _curDisplayScore;
			var diff_abs = Mathf.Abs(diff);
			diff_abs = Mathf.Max (diff_abs, 100);
			if (isPlaying == true)
			{
				if(diff_abs > _curSpeed)
					_curSpeed = diff_abs;
			}
			else
			{
				_curSpeed = diff_abs;
			}
		}

		private IEnumerator ShowScoreAnim()
		{
			isPlaying = true;
			
			while (_curDisplayScore != _score) 
			{
				// While paused it waits and does not step.
				if (Time.timeScale == 0)
				{
					yield return null;
					continue;
				}

				var diff = _score - _curDisplayScore;
				// Truncated to an integer; at 1000 per second and 60 frames per second the step is
				// 16.
				int amount = (int)(_curSpeed * Time.deltaTime * Mathf.Sign (diff));
				// A step that would overshoot, or truncates to zero, jumps straight to the score.
				if (Mathf.Abs (diff) <= Mathf.Abs (amount) || amount == 0) 
				{
					amount = diff;
				}

				_curDisplayScore += amount;
				scoreText.text = _curDisplayScore.ToString ();
				yield return null;
			}

			isPlaying = false;
			yield break;
		}

	}
}
