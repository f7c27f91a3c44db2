/*
 * Dialog for unlimited health with two exits. Closing it may first queue a Facebook login dialog
 * when the network is up and the user is not logged in; it then posts a result with code 0 and
 * dismisses itself. Continue opens the shop dialog with shop settings from ResourceManager, posts
 * a result with code -1 and dismisses. Both paths post their messages before calling dismiss.
 */
using UnityEngine;

namespace SolneDex.Bubble.Dialog
{
    using Audio;

	public class UnLimitedHealthDialog : Dialog
	{
		UnLimitedHealthDialogInfo unLimitedHealthDialogInfo;
		/// <summary>
		/// The shop setting.
		/// </summary>
		ResourceManager gameResourceManager;

		public override DialogType.Type dialogType
		{
			get
			{
				return DialogType.Type.UnLimitedHealthDialog;
			}
		}

		internal override void onAttachedToWindow()
		{
			base.onAttachedToWindow();
			unLimitedHealthDialogInfo = dialogInfo as UnLimitedHealthDialogInfo;

			// Cached on attach; OnContinueClicked relies on it, so the dialog must be attached
			// before that button is used.
			gameResourceManager = SingletonMonoBehavior<ResourceManager>.Instance;
		}

		public void Close()
		{
			SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);

			// Ask for Facebook login
			bool isConnected = AN_GamePushProxy.IsConnectToNet();
			FacebookManager facebookManager = SingletonMonoBehavior<FacebookManager>.Instance;
			// The login prompt is only offered when online and not already logged in; otherwise
			// the dialog just closes.
			if ( isConnected && !facebookManager.isLogin() )
			{
				LoginFacebookDialogInfo loginInfo = new LoginFacebookDialogInfo(10);
				Dialog.Message<OnShowDialogUIEvent>.obtain( new OnShowDialogUIEvent(loginInfo) ).sendToTarget();
			}
            
			Dialog.Message<OnDialogResultEvent>.obtain(new OnDialogResultEvent
				{
					type = dialogType,
					resultCode = 0,
					data = null
				}).sendToTarget();

			dismiss();
		}

		public void OnContinueClicked()
		{
			SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);

			ShopBillingInfo shopInfo = gameResourceManager.getShopSettingInfo();
			ShopDialogInfo shopDialogInfo = new ShopDialogInfo(shopInfo);
			Dialog.Message<OnShowDialogUIEvent>.obtain( new OnShowDialogUIEvent(shopDialogInfo) ).sendToTarget();
          
			// Code -1 tells the receiver the player went to the shop, as opposed to 0 from Close.
			Dialog.Message<OnDialogResultEvent>.obtain(new OnDialogResultEvent
				{
					type = dialogType,
					resultCode = -1,
					data = null
				}).sendToTarget();

			dismiss();
		}
	}
}
