/*
 * Ticks about once per second of unscaled time and reads native record and countdown times through
 * AN_GamePushProxy. From these it restores the player's health and reports the health, lucky-roll
 * and discount countdowns to listeners. It also counts down a free-video delay and forwards the
 * Escape key. Ticks skip all of this until OnFinishSetup has fetched the player profile. Elapsed
 * times are the current Unix time in milliseconds minus the native record times.
 */
using UnityEngine;
using SolneDex.Bubble;
using System;

namespace SolneDex.Core {
    public class LocalPushManager : SystemService
    {
        public enum PushType :int
        {
            Heart = 0,
            LuckyRoll = 1,
            Discount = 2
        }
        /// <summary>
        /// Reuses the PushType numbers, so Type_LuckyRoll is 1 and Type_Promotion is 2.
        /// </summary>
        public enum LocalPushType { Type_LuckyRoll = (int)PushType.LuckyRoll, Type_Promotion = (int)PushType.Discount }


        public static readonly int MAX_HEALTH = 5;
        
        static DateTime Jan1st1970 = new DateTime
            (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
       
        
        /// <summary>
        /// One health point is recovered per interval of 1,800,000 ms.
        /// </summary>
        readonly long PerDelayTime;
        /// <summary>
        /// The events start with an empty delegate, so Update invokes them without null checks. The
        /// plain delegate fields OnDisCountCountDownUpdate and OnDeviceBackBtnPressed are checked
        /// before each call.
        /// </summary>
        public event Action<long> OnHealthCountDownUpdate = delegate { };

        public event Action<long> OnLuckyRollCountDownUpdate = delegate { };
        public Action<long> OnDisCountCountDownUpdate;
        public Action OnDeviceBackBtnPressed;
        public event Action<int> OnHealthUpdate = delegate { };
        public event Action<int> OnFreeVideoCountDownUpdate = delegate { };


        public bool isLuckyRollCountDownning {
            get;
            private set;
        }

        public bool isDiscountCountDownning {
            get;
            private set;
        }

        private PlayerInventory _inventory;
        
     
        private PlayerProfile _playerProfile;
        
        /// <summary>
        /// Set true by any focus callback and false by any pause callback. Bulk recovery happens
        /// only while it is true.
        /// </summary>
        private bool mIsFocused;
        /// <summary>
        /// Decremented once per tick, so it counts roughly in seconds.
        /// </summary>
        private int mFvDelayTime;
        private float mCurTimer;
        


        public LocalPushManager()
        {
            PerDelayTime = 1800000L; //30分钟
        }
        
        override public void OnFinishSetup() {
            _playerProfile = UserProfileManager.Instance.GetPlayer();
            _inventory = _playerProfile.m_inventory;
            base.OnFinishSetup();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            mIsFocused = false;
        }

        void OnApplicationFocus(bool focusStatus)
        {
            mIsFocused = true;
        }

        public void setupFvShowCountdown(int dt)
        {
            mFvDelayTime = dt;
        }
          
        void Update() {
            //每秒计数
            mCurTimer += Time.unscaledDeltaTime;
            if (mCurTimer >= 1f && _playerProfile!=null)
            {
                //处理生命恢复
                int curHealth = _playerProfile.GetHealthCount();
                // Restoring and countdown reporting happen only while health is below MAX_HEALTH.
                if(curHealth<MAX_HEALTH)
                {
                    long countdownTime = AN_GamePushProxy.GetCountdownTime((int)PushType.Heart);
                   
                    bool isRestore = false;
                   
                    //从游戏返回恢复血量
                    long subtractTime = currentTimeMillis()-AN_GamePushProxy.GetRecordTime((int)PushType.Heart);
                    // Example: 4,000,000 ms since the recorded time gives a recoveryCount of 2,
                    // and with focus, two points are restored in one tick.
                    int recoveryCount = (int)(subtractTime/PerDelayTime);
                    if(mIsFocused && recoveryCount>0)
                    {
                        _playerProfile.RestoreHealth(recoveryCount);
                        isRestore = true;
                    }

                    if(!isRestore)
                    {
                        //恢复血量倒计时
                        long remainingTime = countdownTime-(subtractTime-recoveryCount*PerDelayTime);
                        if(remainingTime>0)
                        {
                            long remainingSeconds = ((remainingTime%PerDelayTime))/1000;
                            if(remainingSeconds==0)
                            {
                                //恢复1点血量
                                _playerProfile.RestoreHealth(1);
                            }
                            OnHealthCountDownUpdate(remainingSeconds);
                        }
                        else
                        {
                            //恢复血量
                            int cHealth = _playerProfile.GetHealthCount();
                            int missingHealth = MAX_HEALTH-cHealth;
                            _playerProfile.RestoreHealth(missingHealth);
                        }
                    }
                }
                // Reports the health count read before any restore in this tick.
                OnHealthUpdate(curHealth);


                //抽奖倒计时
                long lotteryStartCT = AN_GamePushProxy.GetRecordTime((int)PushType.LuckyRoll);
                // A record time of 0 or less means there is no lucky-roll countdown. Remaining
                // milliseconds become whole seconds by integer division, and 0 is reported once
                // the countdown has run out.
                if(lotteryStartCT>0)
                {
                    long luckyRollElapsed = currentTimeMillis()-lotteryStartCT;
                    long luckyRollRemaining = AN_GamePushProxy.GetCountdownTime((int)PushType.LuckyRoll)-luckyRollElapsed;
                    if(luckyRollRemaining>0)
                    {
                        OnLuckyRollCountDownUpdate(luckyRollRemaining/1000);
                        isLuckyRollCountDownning = true;
                    }
                    else
                    {
                        isLuckyRollCountDownning = false;
                        OnLuckyRollCountDownUpdate(0);
                    }
                }
                else
                {
                    isLuckyRollCountDownning = false;
                    OnLuckyRollCountDownUpdate(0);
                }
              

                 
                //处理优惠倒计时
                long discountStartCT = AN_GamePushProxy.GetRecordTime((int)PushType.Discount);
                // The discount countdown follows the same steps as the lucky roll.
                if(discountStartCT>0)
                {
                    long dsndt = currentTimeMillis()-discountStartCT;
                    long dsdt = AN_GamePushProxy.GetCountdownTime((int)PushType.Discount)-dsndt;
                    if(dsdt>0)
                    {
                        if( OnDisCountCountDownUpdate!=null) OnDisCountCountDownUpdate(dsdt/1000);
                        isDiscountCountDownning = true;
                    }
                    else
                    {
                        if( OnDisCountCountDownUpdate!=null) OnDisCountCountDownUpdate(0);
                        isDiscountCountDownning = false;
                    }
                }
                else
                {
                    if( OnDisCountCountDownUpdate!=null) OnDisCountCountDownUpdate(0);
                    isDiscountCountDownning = false;
                }

                //处理免费广告冷却时间
                if(mFvDelayTime>0)
                {
                    mFvDelayTime--;
                    OnFreeVideoCountDownUpdate(mFvDelayTime);
                }

  
               // Resetting to 0 rather than subtracting 1 drops the overshoot, so ticks fall
               // slightly later than whole seconds.
               mCurTimer = 0;
            }

            // Unity reports the Android back button as Escape.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                if( OnDeviceBackBtnPressed!=null) OnDeviceBackBtnPressed();
            }
        }

        private long currentTimeMillis()
        {
            // Milliseconds since the Unix epoch in UTC, the scale that the elapsed-time
            // subtractions assume for native record times.
            return (long)(System.DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }
    }
}
