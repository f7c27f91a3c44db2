/*
 * The top status bar, showing hearts, coins, the heart refill countdown and the unlimited-life
 * timer. showBar subscribes to inventory and LocalPushManager events and fills every field from
 * the profile; hidBar unsubscribes, and both act only for flags that carry the top bit. While the
 * bar is shown, Update polls unlimited-life mode and its remaining time every frame. The heart and
 * shop buttons hide the other bars and request a dialog through the status bar manager. init must
 * run before showBar, since it fetches the profile, the inventory and the managers.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using SolneDex.Core;
using SolneDex.Bubble.Dialog;
using SolneDex.Bubble.Audio;


namespace SolneDex.Bubble
{
	public class TopStatusBar : StatusBar
	{
		/// <summary>
		/// Heart count at which the countdown hides and the full label shows. It is separate from
		/// LocalPushManager.MAX_HEALTH, which gates the add button and the heart purchase.
		/// </summary>
		public int maxHeartCount = 5;
		public int intervalTime = 30;

		public TextMeshProUGUI heartCountTxt;
		public TextMeshProUGUI  coinTxt;
		public Image unlimitedHeartText;
		public TextMeshProUGUI  timerText;
		public GameObject fullTxt;
		public GameObject addHealthBtn;

		public CountDownTimerBoard timerBoard;
	  
		public override Direction direction {
			get {
				return Direction.TOP_BAR;
			}
		}

		private LocalPushManager localPushManager;
		private ResourceManager gameResourceManager;
		private PlayerProfile playerProfile;

		private bool isShowStatusBar;
		private float curTime;
		private int currentHealthCount;
		
		private bool inited;
		private PlayerInventory inventory;

		internal override void init(StatusBarManager statusBarManger){
			base.init (statusBarManger);
			playerProfile = SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer ();
			inventory = playerProfile.m_inventory;
			localPushManager = SingletonMonoBehavior<LocalPushManager>.Instance;
			gameResourceManager = SingletonMonoBehavior<ResourceManager>.Instance;
			
			isShowStatusBar = false;
			inited = true;
		}
		
		private void OnInventoryChange(InventoryItemType.Name type, int c)
		{
			// Only coin changes reach the UI, and c is displayed as the coin total.
			if (type == InventoryItemType.Name.Coin) {
				updateCoin (c);
			}
		}

		internal override void showBar (int flag)
		{
			if (!isOwn (flag))
				return;
			// Handlers are added on every call, so each showBar needs a matching hidBar.
			inventory.OnInventoryCountChange += OnInventoryChange;
			localPushManager.OnHealthCountDownUpdate += updateTimeValue;
			localPushManager.OnHealthUpdate += updateHeartUi;
			int heartCount = playerProfile.GetHealthCount ();
			int coinCount = inventory.GetItemCount(InventoryItemType.Name.Coin);
			if(timerBoard != null){
				timerBoard.Init();
			}
			updateTimeVisible (heartCount);
			updateHeartUi (heartCount);
			updateCoin (coinCount);
			updateUnlimitedUI (playerProfile.m_playerUnlimitedLife.IsUnlimitedHealthMode);
			isShowStatusBar = true;
		}

		internal override void hidBar (int flag)
		{
			if (!isOwn (flag))
				return;
			inventory.OnInventoryCountChange -= OnInventoryChange;
			localPushManager.OnHealthCountDownUpdate -= updateTimeValue;
			localPushManager.OnHealthUpdate -= updateHeartUi;
			isShowStatusBar = false;
		}
	
	
		private void updateTimeValue (long second)
		{
			if (timerText != null && timerText.gameObject.activeSelf) {
				// 754 seconds shows "12:34". Hours are dropped, so 3900 seconds shows "05:00".
				TimeSpan span = TimeSpan.FromSeconds (second);
				string t = string.Format ("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
				timerText.text = t;
			}
		}

		private void updateUnlimitedUI (bool isUnlimited)
		{
			if (timerBoard != null) {
				timerBoard.gameObject.SetActive (isUnlimited);
			}

			// IsDestroyed skips components that Unity has already destroyed.
			if (unlimitedHeartText != null && !unlimitedHeartText.IsDestroyed ()) {
				unlimitedHeartText.gameObject.SetActive (isUnlimited);
			}
		}

		private void updateHeartUi (int count)
		{
			if (heartCountTxt != null && !heartCountTxt.IsDestroyed ()) {
				heartCountTxt.text = count.ToString ();	
				// The count text hides in unlimited mode, while updateUnlimitedUI shows the
				// unlimited image.
				heartCountTxt.gameObject.SetActive (!playerProfile.m_playerUnlimitedLife.IsUnlimitedHealthMode);
			}

			if (addHealthBtn != null) {
				// The add button shows only below LocalPushManager.MAX_HEALTH.
				addHealthBtn.SetActive (count < LocalPushManager.MAX_HEALTH);
			}

			updateTimeVisible (count);
		}

		private void updateTimeVisible (int count)
		{
			//达到最大值后，隐藏倒计时
			bool isFull = count >= maxHeartCount;

			if (fullTxt != null) {
				fullTxt.SetActive (isFull);
			}
			
			if (timerText != null && !timerText.IsDestroyed ()) {
				timerText.gameObject.SetActive (!isFull);
			}
		}

		public void updateCoin (int coin)
		{
			if(coinTxt != null){
				coinTxt.text = coin.ToString();
			}
		}
	
		public void OnBuyHeartBtnClick ()
		{
				SingletonMonoBehavior<AudioManager>.Instance.PlaySound (SfxSoundType.Sfx_Generic_Button_1);

				//显示生命值补充面板
				int curHeart = playerProfile.GetHealthCount ();

				// At maximum health the click only plays the sound.
				if (curHeart < LocalPushManager.MAX_HEALTH) {
					
						ReplenishmentPropsInfoList replenishmentPropsInfo = gameResourceManager.getSalePropsInfo ();
						ReplenishmentDialogInfo replenishmentDialogInfo = new ReplenishmentDialogInfo (
				                replenishmentPropsInfo.getInfoByName (InventoryItemType.Name.Heart), false, DialogType.Type.Replenishment, PlayerProfile.ConsumeType.Coin);
						
						
				                // The left, right and bottom bars hide before the replenishment
				                // dialog is requested; the top bar stays.
				                int hideBarFlag = (int)(StatusBar.Direction.LEFT_BAR | StatusBar.Direction.RIGHT_BAR | StatusBar.Direction.BOTTOM_BAR);

						sendStatusbarMessage (new OnStatusBarHidEvent (){featureFlag = hideBarFlag});
						sendStatusbarMessage (new OnShowDialogUIEvent (replenishmentDialogInfo));
				}

		}

		public void OnShopBtnClick ()
		{
				SingletonMonoBehavior<AudioManager>.Instance.PlaySound (SfxSoundType.Sfx_Generic_Button_1);

				ShopBillingInfo shopSettingInfo = gameResourceManager.getShopSettingInfo ();
				
				ShopDialogInfo shopDialogInfo = new ShopDialogInfo (shopSettingInfo);

				int hideBarFlag = (int)(StatusBar.Direction.LEFT_BAR | StatusBar.Direction.RIGHT_BAR | StatusBar.Direction.BOTTOM_BAR);

				sendStatusbarMessage (new OnStatusBarHidEvent (){featureFlag = hideBarFlag});
				sendStatusbarMessage (new OnShowDialogUIEvent (shopDialogInfo));
		}

		private void OnApplicationPause (bool pauseStatus)
		{
		}

		private void OnApplicationFocus (bool focusStatus)
		{
		}

		private void Update ()
		{
			// Runs every frame while the bar is shown, so the board follows the end of unlimited
			// mode without an event.
			if (isShowStatusBar && playerProfile != null) {
				updateUnlimitedUI (playerProfile.m_playerUnlimitedLife.IsUnlimitedHealthMode);

				if (timerBoard != null && timerBoard.gameObject.activeSelf) {
					// The remaining unlimited time is truncated to an int for the board.
					int time = (int)playerProfile.m_playerUnlimitedLife.m_unlimitHealthTime;
					timerBoard.updateUI (time);
				}
			}
		}
	}
}
