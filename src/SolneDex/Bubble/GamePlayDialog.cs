/*
 * Pre-game dialog for one level. It shows the title, goal text, stars, the Award10 booster count
 * and a Facebook friends panel, and lets the player toggle boosters into the GamePlayDialogInfo.
 * onAttachedToWindow caches that info, subscribes to Facebook and inventory events and reads the
 * Award10 count; onDetachedFromWindow removes the subscriptions. OnLayout then fills every view
 * from the cached info. Closing posts an OnDialogResultEvent with code 0 and no data, and Play
 * posts code -1 with the info object. The Facebook login is guarded by a flag until its callback
 * arrives.
 */
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Util;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SolneDex.Bubble
{
    namespace Dialog
    {
        public class GamePlayDialog : Dialog
        {

            public Toggle tenToggle;
            Toggle lavaToggle;
            public StarCountView starView;
            public GameObject NormalReward10;
            public GameObject LuckyedReward10;
            TextMeshProUGUI lavaCountTxt;
            public TextMeshProUGUI tenBubbleCountTxt;
            public TextMeshProUGUI titleLevel;

            public TextMeshProUGUI targetName;
            public FBLoginLayout fbLoginPanel;
            public FBLogoutLayout fbLogoutPanel;

            
            /// <summary>
            /// True while a Facebook login is in flight, so repeat taps on the login button are
            /// ignored.
            /// </summary>
            bool isConnecting = false;
            /// <summary>
            /// Read at attach and kept current by the inventory event; the buttons and the count
            /// label use this value instead of querying the inventory again.
            /// </summary>
            int mAward10Count = 0;
            PlayerInventory mInventory;
            GamePlayDialogInfo gameDialogInfo;
             FacebookManager facebookManager;
            public override DialogType.Type dialogType
            {
                get
                {
                    return DialogType.Type.StartGame;
                }
            }
            
            internal override void onAttachedToWindow()
            {
                base.onAttachedToWindow();

                // Layout and button handlers read gameDialogInfo directly, so the dialog must
                // receive a GamePlayDialogInfo and be attached before OnLayout or any tap runs.
                gameDialogInfo = dialogInfo as GamePlayDialogInfo;


                SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Show_Dialog);

                facebookManager = SingletonMonoBehavior<FacebookManager>.Instance;
                // Each subscription made here is removed in onDetachedFromWindow, so any new one
                // needs a matching removal there.
                facebookManager.onLoadedScore += OnUpdateScoreUI;
                facebookManager.onLoadedScoreTexture += OnUpdateScoreHeaderUI;

                mInventory = SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer().m_inventory;
                mInventory.OnInventoryCountChange += OnInventoryCountChanaged;
                mAward10Count = mInventory.GetItemCount(InventoryItemType.Name.Award10);
            }

            void OnInventoryCountChanaged(InventoryItemType.Name type, int value)
            {
                if (type == InventoryItemType.Name.Award10)
                {
                    mAward10Count = value;
                }
            }

            internal override void onDetachedFromWindow()
            {
                facebookManager.onLoadedScore -= OnUpdateScoreUI;
                facebookManager.onLoadedScoreTexture -= OnUpdateScoreHeaderUI;
                mInventory.OnInventoryCountChange -= OnInventoryCountChanaged;
            }

            void updateFacebookUI()
            {
                bool isLogined = facebookManager.isLogin();
                fbLogoutPanel.Show(isLogined);

                var friendInforList = facebookManager.getLeaderBoardlist();
                // With an empty leaderboard, the default player entry is appended to the returned
                // list and tagged with this level, so the panel still shows the player; nothing is
                // added when that entry is null.
                if (friendInforList.Count == 0)
                {
                    FBUserDataInfor info = facebookManager.getDefaultPlayerInfor();
                    if (info != null)
                    {
                        info.setLevelName(gameDialogInfo.levelName);
                        friendInforList.AddLast(info);
                    }
                }

                fbLoginPanel.updateFriendsLoginInfo(friendInforList, gameDialogInfo, isLogined);

            }

            internal override void OnLayout()
            {
                PlayerInventory playerInventory = SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer().m_inventory;

                bool openMode = SingletonMonoBehavior<GameDataService>.Instance.GetBool("OpenMode", false);
                
                // The free variant shows only when Award10 is still locked and OpenMode is off.
                // For example, locked with OpenMode true shows NormalReward10.
                bool isFreeReward = (playerInventory.IsItemLock(InventoryItemType.Name.Award10) && !openMode);
                
                NormalReward10.SetActive(!isFreeReward);
                LuckyedReward10.SetActive(isFreeReward);
                
                updateLevelName(gameDialogInfo);
                updateTargetName(gameDialogInfo);
                updateRewardCount(gameDialogInfo);
                updateStarVisible(gameDialogInfo);
                updateFacebookUI();
            }

            void updatePlayerInforUI(FacebookUserInfo infor)
            {
                if (infor.id == global::FB.UserId)
                {
                    FBUserDataInfor playerInfor = facebookManager.getDefaultPlayerInfor();
                    fbLoginPanel.updateHeadImage(playerInfor);
                }
            }

            void updateTargetName(GamePlayDialogInfo info)
            {
                targetName.text = info.targetName;
            }

            void OnUpdateScoreHeaderUI(FBUserDataInfor info)
            {
                // Header updates are ignored while logged out; a logged-in update also makes the
                // login panel visible.
                if (!facebookManager.isLogin())
                    return;

                fbLoginPanel.gameObject.SetActive(true);
               
                fbLoginPanel.updateHeadImage(info);
            }

            void OnUpdateScoreUI()
            {
                var friendInforList = facebookManager.getLeaderBoardlist();
                fbLoginPanel.updateFriendsLoginInfo(friendInforList,  gameDialogInfo, facebookManager.isLogin());
            }

            void updateLevelName(GamePlayDialogInfo info)
            {
                int levelName = info.levelName;
                titleLevel.text = string.Format("LEVEL {0}",levelName);
            }

            /// <summary>
            /// Updates the reward count.
            /// </summary>
            void updateRewardCount(GamePlayDialogInfo di)
            {
                // lavaCountTxt is private and is not assigned in this class, so each use first
                // checks it for null.
                if (lavaCountTxt != null)
                {
                    lavaCountTxt.text = di.lavaBubblesCount.ToString();
                }
                int count = mAward10Count;
                // A zero count shows "+" instead of 0; tapping then opens the replenishment
                // dialog.
                tenBubbleCountTxt.text = count > 0 ? count.ToString() : "+";

            }

            void updateStarVisible(GamePlayDialogInfo gdi)
            {
                int starCount = gdi.starCount;
                starView.updateStarView(Dialog.mDialogManager, starCount);
            }
            public void OnBtnTenBubblesClicked()
            {
                int count = mAward10Count;
                // With no Award10 left, the toggle is not flipped and the replenishment dialog
                // opens instead.
                if (count == 0)
                {
                    showReplenishMentDialog();
                    return;
                }
                bool isOn = tenToggle.isOn;
                // The toggle is flipped in code, and then the selection handler applies the new
                // state.
                tenToggle.isOn = !isOn;
                OnGetTenBubblesSelected();
            }

            public void OnBtnLavaBubblesClicked()
            {
                bool isOn = lavaToggle.isOn;
                lavaToggle.isOn = !isOn;
                OnGetLavaBubbleSelected();
            }

            void showReplenishMentDialog()
            {
                ReplenishmentPropsInfoList infoList = SingletonMonoBehavior<ResourceManager>.Instance.getSalePropsInfo();
                // Offers the Award10 pack for coins; the dialog is shown by posting an
                // OnShowDialogUIEvent rather than opening it directly.
                ReplenishmentDialogInfo info = new ReplenishmentDialogInfo(infoList.getInfoByName(InventoryItemType.Name.Award10),
                false, 
                DialogType.Type.Replenishment, 
                 PlayerProfile.ConsumeType.Coin, 0);
                Dialog.Message<OnShowDialogUIEvent>.obtain(new OnShowDialogUIEvent(info)).sendToTarget();
            }

            public void OnGetTenBubblesSelected()
            {
                int count = mAward10Count;
                if (count == 0)
                {

                    showReplenishMentDialog();
                    return;
                }
                SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
                bool isOn = tenToggle.isOn;
                // The count label is hidden while selected. addBoosterType skips repeats and
                // removeBoosterType skips absent entries, so the same state applied twice still
                // leaves at most one entry.
                tenBubbleCountTxt.gameObject.SetActive(!isOn);
                if (isOn)
                {
                    gameDialogInfo.addBoosterType(PreGameBoosterType.Add_10_Bubble);
                }
                else
                {
                    gameDialogInfo.removeBoosterType(PreGameBoosterType.Add_10_Bubble);
                }

            }
            public void OnGetLavaBubbleSelected()
            {
                SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
                bool isOn = lavaToggle.isOn;
                // The sound plays before this check, so without a count label a tap only plays the
                // sound and no booster changes.
                if (lavaCountTxt == null)
                    return;
                lavaCountTxt.gameObject.SetActive(!isOn);
                if (isOn)
                {
                    gameDialogInfo.addBoosterType(PreGameBoosterType.LAVA);
                }
                else
                {
                    gameDialogInfo.removeBoosterType(PreGameBoosterType.LAVA);
                }
            }

            public void Close()
            {
                SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
                // Close reports code 0 with no data; Play reports -1 with gameDialogInfo, which
                // carries the level settings and chosen boosters. In both, the message goes out
                // before dismiss.
                var data = new OnDialogResultEvent
                {
                    type = dialogType,
                    resultCode = 0,
                    data = null
                };
                Dialog.Message<OnDialogResultEvent>.obtain(data).sendToTarget();
                dismiss();
            }
            public void OnPlayBtnClick()
            {
                SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
                var data = new OnDialogResultEvent
                {
                    type = dialogType,
                    resultCode = -1,
                    data = gameDialogInfo
                };
                Dialog.Message<OnDialogResultEvent>.obtain(data).sendToTarget();
                dismiss();
            }

            public void OnInviteFriends()
            {
                SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);

                bool isLogined = facebookManager.isLogin();
                // Invites go out only when logged in; otherwise the tap just plays the sound.
                if (isLogined)
                {
                    facebookManager.SendInv("This game is awesome!", "Play it with me now!");
                }
            }

            void OnLoginedFacebook(bool isLogined)
            {
                if (isLogined)
                {
                    updateFacebookUI();
                }

                // The handler unsubscribes after one call whatever the result and clears
                // isConnecting, so a failed login can be retried; the UI refreshes only on
                // success.
                facebookManager.OnLoginCallback -= OnLoginedFacebook;
                isConnecting = false;
            }

            /// <summary>
            /// facebook 登陆按钮事件
            /// </summary>
            public void OnLoginFacebook()
            {
                if (isConnecting)
                    return;

                SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
                isConnecting = true;
               
                // Subscribing just before Connect pairs each attempt with one callback, and the
                // isConnecting guard keeps a second tap from adding another.
                facebookManager.OnLoginCallback += OnLoginedFacebook;
                facebookManager.Connect();
            }

        }
    }
}
