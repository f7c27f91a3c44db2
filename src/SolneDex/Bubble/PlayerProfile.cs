/*
 * Player profile for the bubble game. It owns the inventory, combat history, the unlimited-life
 * timer and a bag that picks coin or money offers, and it caches the health count. Health and
 * consume level go through AN_GamePushProxy, while flags and counters are kept in GameDataService
 * or PlayerPrefs. OnCreate builds the parts in a fixed order and grants first-run starter items.
 * PlayerUnlimitedLife counts a stored unlimited-health time down on a main-thread coroutine and
 * saves what remains.
 */
using UnityEngine;
using System.Collections;
using System;
using Dest.Math;
using SolneDex.Core;
using SolneDex.Bubble.Dialog;
using SolneDex.Bubble.Analytics;

namespace SolneDex.Bubble
{
	public class PlayerProfile: UserProfile
	{
		/// <summary>
		/// The only levels at which IsNeedShowEvaluateDialog returns true.
		/// </summary>
		private readonly int[] EVALATE_START_LEVEL = new int[]{30, 60};
		/// <summary>
		/// A total spend at or above this marks the player as ad-free.
		/// </summary>
		private readonly float NONE_ADS_THRESHOLD =  2.99f;

    	public readonly int EARLY_LEVELS = 8;
        public readonly int NONE_AD_LEVEL = 7;
        public readonly int REWARD_HEARTH_LEVEL = 60;
        public readonly int NONE_REWARD_HEARTH_LEVEL = 90;
		/// <summary>
		/// The kinds that getNextConsumeType draws from m_showWrapItemList.
		/// </summary>
		public enum ConsumeType
		{
			Coin = 1,
			Money = 2,
		}
		
		public PlayerInventory m_inventory { get ; protected set;}
		public CombatHistory m_combatHistory { get; protected set;}
        public ShuffleBag<ConsumeType> m_showWrapItemList { get; private set; }
		
		/// <summary>
		/// 幸运转盘开始的关卡，默认是10关开启
		/// </summary>
		public  int m_LuckyRollStartLevel { get ; protected set;}
		
		/// <summary>
		/// 幸运转盘至少给的金币数
		/// </summary>
		public  int m_LuckyRollCoinStart { get ; protected set;}
        public int m_PlayerDiscountLevel { get; protected set; }
        public int m_PlayerHealthCount { get; protected set; }
        public bool m_IsNoneAdsPlayer { get; protected set; }
		
        public override void OnCreate()
		{
			base.OnCreate ();
			
			// The inventory must exist before InitInventory, which writes starter items into it.
			m_inventory = new PlayerInventory();
            InitInventory();
            m_showWrapItemList = new ShuffleBag<ConsumeType>();
            m_showWrapItemList.Add(ConsumeType.Coin, 90);
            m_showWrapItemList.Add(ConsumeType.Money, 10);
            m_combatHistory = new CombatHistory();
            m_combatHistory.OnInit();
            m_playerUnlimitedLife = new PlayerUnlimitedLife();
            m_playerUnlimitedLife.OnInit();
			
			m_LuckyRollStartLevel = 10;
			m_LuckyRollCoinStart = 10;
            m_PlayerDiscountLevel = AN_GamePushProxy.GetConsumeLevel();
            // Read after InitInventory, so it replaces the local count that RestoreHealth computed
            // there with the proxy's value.
            m_PlayerHealthCount = AN_GamePushProxy.GetHealthCount();
            // Recomputed from the stored spend on each creation; 2.99 or more already spent gives
            // true.
            m_IsNoneAdsPlayer = getConsumeTotalMoney() >= NONE_ADS_THRESHOLD;
            // Resumes a countdown restored from saved time, if any remains.
            m_playerUnlimitedLife.StartUnlimitedHealthMode();
		}

        private void OnApplicationFocus(bool focusStatus)
        {
            // Re-reads health from the proxy on every call, whatever the focus value.
            m_PlayerHealthCount = AN_GamePushProxy.GetHealthCount();
        }

        public ConsumeType getNextConsumeType() {
            return m_showWrapItemList.NextItem();
        }

        public bool IsShowAwardHearthGift(int levelName) {
            // Up to level 60 this is always true and above 90 always false; in between it is true
            // one time in three, since rd.Next(0,3) yields 0, 1 or 2.
            if (levelName <= REWARD_HEARTH_LEVEL) {
                return true;
            } else if(levelName > NONE_REWARD_HEARTH_LEVEL) {
                return false;
            }
            System.Random rd = new System.Random();
            int rdInt = rd.Next(0,3);  
            if(rdInt == 0) {
                return true;
            }
            return false;
            
        }
        private void OnApplicationQuit()
        {
            // Saves both so the next OnCreate can restore them.
            m_combatHistory.WriteToFile();
            m_playerUnlimitedLife.SaveUnlimitedTime();
        } 

        /// <summary>
        /// Stored directly in PlayerPrefs rather than GameDataService, and an unset key reads as 0.
        /// </summary>
        public void SaveReceivedChallengeStar(int stars) {
            PlayerPrefs.SetInt("receiveChallengeStar",stars);
        }

        public int GetReceivedChallengeStar() {
            return PlayerPrefs.GetInt("receiveChallengeStar", 0);
        }

        public void ConsumeMoney(float m) {
            // Adds to the stored total; 1.99 spent after 1.50 stores 3.49, crosses 2.99, and
            // switches ads off only the first time.
            m += getConsumeTotalMoney();
            if(m >= NONE_ADS_THRESHOLD && !m_IsNoneAdsPlayer) {
                         m_IsNoneAdsPlayer = true;
                AN_VungleAdProxy.RecordIsNoAd(true);
            }
            PlayerPrefs.SetFloat("consumeMoney",m);
        }
        public float getConsumeTotalMoney() {
            return PlayerPrefs.GetFloat("consumeMoney",0);
        }

        public  void  RestoreHealth(int h = 1)
        {
            int tempHearCount = m_PlayerHealthCount;
            tempHearCount = tempHearCount + h;
            // Clamped to LocalPushManager.MAX_HEALTH locally, while the proxy receives the full h.
            m_PlayerHealthCount = Mathf.Min(tempHearCount,LocalPushManager.MAX_HEALTH);
            AN_GamePushProxy.AddHealth(h);
        }

        public void ConsumeHealth(int h = 1)
        {
            int tempHearCount = m_PlayerHealthCount;
            tempHearCount = tempHearCount - h;
            // Kept at zero or above locally, while the proxy receives the full h.
            m_PlayerHealthCount = Mathf.Max(tempHearCount, 0);
            AN_GamePushProxy.ConsumeHealth(h);
            if(h > 0) {
                    ReplenishmentPropsInfoList list = SingletonMonoBehavior<ResourceManager>.Instance.getSalePropsInfo();
                     ReplenishmentPropsInfo  info = list.getInfoByName(InventoryItemType.Name.Heart);
                    // Per-heart coin price reported to analytics; 60 coins for 5 hearts gives 12,
                    // and integer division drops any remainder.
                    int singleConsume =info.spentCoin / info.replenishmentNumber;
                     AN_GameAnalytics.UseProp(InventoryItemType.TypeToName(InventoryItemType.Name.Heart),h,singleConsume);
            }
        }
        public int GetHealthCount()
        {
            return m_PlayerHealthCount;
        }

        public void MarkPlayerRated()
        {
            SingletonMonoBehavior<GameDataService>.Instance.SetInt("PlayerRated", 1);
        }

        public bool IsPlayerRated()
        {
            return (SingletonMonoBehavior<GameDataService>.Instance.GetInt("PlayerRated", 0) == 1);
        }

        public bool IsFirstGetLuckyRollGift()
        {
            return (SingletonMonoBehavior<GameDataService>.Instance.GetInt("isFirstGetLuckyRollGift", 0) == 0);
        }

        public bool IsNeedShowEvaluateDialog(int levelName)
        {

            foreach (int level in EVALATE_START_LEVEL)
            {
                if (levelName == level)
                    return true;
            }

            return false;
        }

        public void MarkFirstGetLuckyRollGift()
        {
            SingletonMonoBehavior<GameDataService>.Instance.SetInt("isFirstGetLuckyRollGift", 1);
        }

        public bool IsFirstPassLuckyRollLevel()
        {
            return (SingletonMonoBehavior<GameDataService>.Instance.GetInt("isFirstPassLuckyRollLevel", 0) == 0);
        }

        public void MarkFirstPassLuckyRollLevel()
        {
            SingletonMonoBehavior<GameDataService>.Instance.SetInt("isFirstPassLuckyRollLevel", 1);
        }

        public void RemarkMoneyPlayer()
		{
            AN_GamePushProxy.RemarkIsMoneyPlayer(true);
        }

        public void SetConsumeLevel(int level) {
            // Updates the proxy first, then the cached m_PlayerDiscountLevel that OnCreate loads
            // from the same proxy.
            AN_GamePushProxy.SetConsumeLevel(level);
            m_PlayerDiscountLevel = level;
        }

        public bool HaveDiscountInfo() {
            bool isContains = false;
            int playerEntryLevelCount = GetPlayerEntryLevelCount();
            // Integer Range excludes its max, so the target is 3 or 4 and must equal the stored
            // entry count exactly; a match resets the count to 0.
            int targetLevel = UnityEngine.Random.Range(3, 5);
            if (playerEntryLevelCount == targetLevel)
            {
                isContains = true;
                SetPlayerEntryLevelCount(0);
            }
            return isContains;
        }

        public  bool  PlayerIsFirstGame()
        {
            // An unset key reads as 0, so a fresh profile counts as a first game until
            // markPlayerIsFirstGame.
            return (SingletonMonoBehavior<GameDataService>.Instance.GetInt("PlayerIsFirstGame", 0) == 0 ? true : false);
        }

        public  void  markPlayerIsFirstGame()
        {
            SingletonMonoBehavior<GameDataService>.Instance.SetInt("PlayerIsFirstGame", 1);
        }

        public void SetPlayerEntryLevelCount(int c) {
            SingletonMonoBehavior<GameDataService>.Instance.SetInt("PlayerEntryLevelCount", c);
        }

        public int GetPlayerEntryLevelCount() {
           return SingletonMonoBehavior<GameDataService>.Instance.GetInt("PlayerEntryLevelCount",0);
        }

        public int GetPlayCount()
        {
            int playCount = SingletonMonoBehavior<GameDataService>.Instance.GetInt(GameDataService.Keys.PlayCount, 0);
            return playCount;
        }
        /// <summary>
        /// Returns the incremented count; for example, 4 after three earlier plays.
        /// </summary>
        public int IncreasePlayCount()
        {
            int playCount = GetPlayCount();
            playCount = playCount + 1;
            SingletonMonoBehavior<GameDataService>.Instance.SetInt(GameDataService.Keys.PlayCount, playCount);
            return playCount;
        }

        private void InitInventory()
        {
            // GetInt gives 0 for a missing key, so the starter pack is granted once while this
            // marker stays set, and the marker is written first.
            if (PlayerPrefs.GetInt("InitInventory3") <= 0)
            {
                PlayerPrefs.SetInt("InitInventory3", 1);

                PlayerInventory inv = m_inventory;

                inv.SetItem(InventoryItemType.Name.Coin, 25);
                // Hearts go through RestoreHealth rather than SetItem because their count lives in
                // the profile and the proxy.
                RestoreHealth(5);
                inv.SetItem(InventoryItemType.Name.FireBubble, 3);
                inv.SetItem(InventoryItemType.Name.RainbowBuble, 3);
                inv.SetItem(InventoryItemType.Name.LavaBubble, 3);
                inv.SetItem(InventoryItemType.Name.Award10, 3);

                inv.SetItem(InventoryItemType.Name.BombBubble, 3);
                inv.SetItem(InventoryItemType.Name.MagicBottle, 3);

                // Every booster item starts locked; Coin is not.
                inv.SetItemLock(InventoryItemType.Name.FireBubble, true);
                inv.SetItemLock(InventoryItemType.Name.RainbowBuble, true);
                inv.SetItemLock(InventoryItemType.Name.LavaBubble, true);
                inv.SetItemLock(InventoryItemType.Name.BombBubble, true);
                inv.SetItemLock(InventoryItemType.Name.MagicBottle, true);
                inv.SetItemLock(InventoryItemType.Name.Award10, true);
            }
        }

        /// <summary>
        /// Created and started in OnCreate and saved on quit.
        /// </summary>
        internal PlayerUnlimitedLife m_playerUnlimitedLife;
	}
	
	/// <summary>
	/// Keeps the remaining unlimited-health time in seconds, restores it from GameDataService and
	/// saves it there, and counts it down frame by frame.
	/// </summary>
	internal class PlayerUnlimitedLife
	{
        public float m_unlimitHealthTime { get; protected set; } // The player has unlimited health util.
        public bool IsUnlimitedHealthMode { get; protected set; } // If the player is unlimited.

        public void OnInit()
        {
            RestoreUnlimitedTime();
        }

		public void OnPurchaseUnlimitedHealth()
		{
			// Each purchase adds 7200 seconds (two hours) on top of any remaining time and saves
			// before starting the countdown.
			m_unlimitHealthTime += 7200;
			SaveUnlimitedTime();
			StartUnlimitedHealthMode();
		}

        public void StartUnlimitedHealthMode()
        {
            //Start a deamon coroutine to count down the unlimited health time.
            if (IsUnlimitedHealthMode || m_unlimitHealthTime <= 0)
                return;
            // The running countdown reads the shared field, so time added during it is used
            // without a second coroutine.
            MainThreadDispatcher.StartCoroutine(_UnlimitedHealthModeDaemon());
        }

        IEnumerator _UnlimitedHealthModeDaemon()
        {
            OnStartUnlimitedHealthMode();
            while (m_unlimitHealthTime > 0)
            {
                // Unscaled time keeps counting even when timeScale is zero, and the last step can
                // leave the value slightly below zero.
                m_unlimitHealthTime -= Time.unscaledDeltaTime;
                yield return null;
            }
            OnEndUnlimitedHealthMode();
            yield break;
        }

        public void OnStartUnlimitedHealthMode()
        {
            IsUnlimitedHealthMode = true;
        }

        public void OnEndUnlimitedHealthMode()
        {
            IsUnlimitedHealthMode = false;
        }

        public void SaveUnlimitedTime()
        {
            SingletonMonoBehavior<GameDataService>.Instance.SetFloat(GameDataService.Keys.UnlimitedLifeTime, m_unlimitHealthTime);
        }

        private void RestoreUnlimitedTime()
        {
            // A missing key gives 0, meaning no unlimited time.
            m_unlimitHealthTime = SingletonMonoBehavior<GameDataService>.Instance.GetFloat(GameDataService.Keys.UnlimitedLifeTime, 0);
        }
    }
}
