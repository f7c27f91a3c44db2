/*
 * Shows a localized tutorial text in a dialog. The bottom status bar is hidden while the dialog is
 * attached and shown again on detach. The play button reports a result and closes the dialog.
 * TutorialsDialogInfor carries the tutorial index that OnLayout reads.
 */
using System;
using SolneDex.Bubble.Audio;
using TMPro;
using UnityEngine;



namespace  SolneDex.Bubble.Dialog
{
	/// <summary>
	/// TutorialsDialog 具体实现
	/// </summary>
	public class TutorialsDialog : Dialog
	{
		private TutorialsDialogInfor tutorialsDialogInfor;

		public override DialogType.Type dialogType {
			get {
				return DialogType.Type.Tutorials ;
			}
		}

		public TextMeshProUGUI descText;

		private string tutorialPrefix = "tutorial." ;

		internal override void onAttachedToWindow ()
		{
			base.onAttachedToWindow ();
			// The as-cast yields null when dialogInfo is not a TutorialsDialogInfor.
			tutorialsDialogInfor = dialogInfo as TutorialsDialogInfor;
				
			SendDialogMessage (new OnStatusBarHidEvent{ featureFlag = (int)StatusBar.Direction.BOTTOM_BAR });
		}

		internal override void OnLayout ()
		{
			// Index 0 leaves descText as it is. Otherwise the index is appended to the prefix, so
			// index 3 looks up the term "tutorial.3".
			int index = tutorialsDialogInfor.tutorialsIndex ;
			if (index == 0)
				return;

			string tutorialKey = tutorialPrefix + index ;
			string text = I2.Loc.LocalizationManager.GetTermTranslation(tutorialKey) ;

			descText.text = text ;
		}

		internal override void onDetachedFromWindow ()
		{
			SendDialogMessage (new OnStatusBarVisibleEvent{ featureFlag = (int)StatusBar.Direction.BOTTOM_BAR });
		}

		public void OnPlayClicked ()
		{
				SingletonMonoBehavior<AudioManager>.Instance.PlaySound (SfxSoundType.Sfx_Generic_Button_1);

				// Reports resultCode -1 with no data before dismissing with animation.
				Dialog.Message<OnDialogResultEvent>
					.obtain (new OnDialogResultEvent { type = dialogType, resultCode = -1, data = null })
					.sendToTarget ();
				dismiss (true);
		}
	}

	/// <summary>
	/// Tutorials dialog infor 具体实现
	/// </summary>
	public class TutorialsDialogInfor : DialogInfo
	{
		
		public int tutorialsIndex {
			get;
			private set;
		}
		
		public TutorialsDialogInfor(int index)
		{
			dialogType = DialogType.Type.Tutorials;
			tutorialsIndex = index;
		}

	}
}
