/*
 * Shows the reward name, and either a progress bar of current against required stars or, once the
 * current count reaches the required count, the receive button.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
	public class UIChallengeMidPanel:MonoBehaviour
	{
		public TextMeshProUGUI mPropName;
		public UIDialogProgressBar mProcessBar;
		public Button mReceiveBtn;

		public void UpdateUI(string name , int curStars, int maxStars){
			mPropName.text = name;
			
			// With 4 of 5 stars the bar shows 4/5; with 5 or more the button shows instead.
			bool  isReceive = curStars >= maxStars ;
			// Toggles the bar's parent, so the frame around the bar hides with it.
			mProcessBar .transform.parent .gameObject.SetActive(!isReceive);
			mReceiveBtn.gameObject.SetActive(isReceive);
			
			if(!isReceive){
				mProcessBar.setupMax(maxStars);
				mProcessBar.ProgressValue = curStars ;
			}

		}

	}
}
