/*
 * Exposes the Inspector-assigned score label, progress bar and target widget through read-only
 * properties.
 */
using UnityEngine;
using SolneDex.Bubble.Widget;

namespace SolneDex.Bubble.Play
{
	public class TopBar : MonoBehaviour 
	{
		[SerializeField]
		private UIScore _labelScore;
		[SerializeField]
		private UIProgressBar _progressBar;
		[SerializeField]
		private UIGameTarget _target;

		public UIScore labelScore { get { return _labelScore; } }
		public UIProgressBar progressBar { get { return _progressBar; } }
		public UIGameTarget target { get { return _target; } }
	}
}
