/*
 * Dialog that hosts the lucky wheel. When attached, it copies the free flag and the current spin
 * cost from its LuckyRollDialogInfor. A spin press charges coins or starts the free-spin
 * countdown. After each wheel animation it refreshes the center button and rebuilds the prize
 * list, and the first gift may open a rating dialog for players who have not rated.
 */
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Dialog;
using SolneDex.Core;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Dialog
{
    public class LuckyRollDialog : Dialog
    {
        private LuckyRollDialogInfor luckyRollDialogInfor;
        public MiddleRoll startRollBtn;
        public LuckyRoll luckyRoll;
        private bool isFree = false;
        private int consumeTotal;

        public override DialogType.Type dialogType
        {
            get
            {
                return DialogType.Type.LuckyRollDialog;
            }
        }

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            // The cast relies on the dialog being opened with a LuckyRollDialogInfor, as
            // MinLuckyBoard does.
            luckyRollDialogInfor = dialogInfo as LuckyRollDialogInfor;
            consumeTotal = luckyRollDialogInfor.consumeBase;
            isFree = luckyRollDialogInfor.isFree;
            luckyRoll.Init(isFree, luckyRollDialogInfor.luckyRollManager);
            // The handler runs once LuckyRoll finishes its reward animation, and
            // onDetachedFromWindow removes it.
            luckyRoll.OnRollAnimCompleted += updateRollUI;
        }

        internal override void onDetachedFromWindow()
        {
            luckyRoll.OnRollAnimCompleted -= updateRollUI;
        }

        internal override void OnLayout()
        {
            startRollBtn.updateRewardText(consumeTotal);
            startRollBtn.updateSpinMidlleRoll(isFree);
        }

        private void updateRollUI()
        {
            startRollBtn.updateRewardText(consumeTotal);
            startRollBtn.updateSpinMidlleRoll(isFree);
            // Because isFree is false after any spin, this switches the wheel to the paid prize
            // list once a free spin has finished.
            luckyRoll.initSpecialWarpList(isFree);
            var player = UserProfileManager.Instance.GetPlayer();
            bool isFirstLuckyRollGift = player.IsFirstGetLuckyRollGift();
            bool isRated = player.IsPlayerRated();
            if (!isRated)
            {
                if (isFirstLuckyRollGift)
                {
                    //弹出评价窗口
                    EvaluateRateDialogInfo info = new EvaluateRateDialogInfo(null);
                    this.SendDialogMessage(new OnShowDialogUIEvent(info), false);
                    player.MarkFirstGetLuckyRollGift();
                }
            }
        }

        public void Close()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            var msg = new OnDialogResultEvent()
            {
                type = dialogType,
                resultCode = 0,
                data = null
            };
            Message<OnDialogResultEvent>.obtain(msg).sendToTarget(false);
            dismiss();
        }

        public void OnSpinClicked()
        {
            // Presses during an animation are ignored, so a single spin is never charged twice.
            if (luckyRoll.isRolling())
            {
                return;
            }

            PlayerInventory inventory = UserProfileManager.Instance.GetPlayer().m_inventory;
            int coins = inventory.GetItemCount(InventoryItemType.Name.Coin);
            // A paid spin needs at least consumeTotal coins. For example, 40 coins against a cost
            // of 50 returns without spinning, while a free spin skips this check.
            if (coins - consumeTotal < 0 && !isFree)
            {
                return;
            }
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Win_A_Prize);
            if (!isFree)
            {
                inventory.ConsumeItem(InventoryItemType.Name.Coin, consumeTotal);
                AN_GameAnalytics.BuyPropByCoin("LuckRoll", 1, consumeTotal);
                // Each paid spin doubles the next cost and stores it, so 100 becomes 200 and then
                // 400, until MinLuckyBoard resets it while no countdown runs.
                consumeTotal *= 2;
                GameDataService.Instance.SetInt("LuckRollConSume", consumeTotal);
            }
            else
            {
                LocalPushManager pushManager = LocalPushManager.Instance;
                // A free spin starts the countdown only if one is not already running. While it
                // runs, MinLuckyBoard offers the next spin as paid.
                if (!pushManager.isLuckyRollCountDownning)
                {
                    AN_GamePushProxy.StartCountdown(1);
                }
            }
            isFree = false;
            luckyRoll.OnStartSpin();
        }
    }

    /// <summary>
    /// Carries the wheel manager, the free flag and the starting spin cost from the status bar to
    /// the dialog. The values are fixed at construction.
    /// </summary>
    public class LuckyRollDialogInfor : DialogInfo
    {
        public LuckyRollDialogInfor(LuckyRollManager lrm, bool isFree, int consumeCoin) : base()
        {
            dialogType = DialogType.Type.LuckyRollDialog;
            this.isFree = isFree;
            this.consumeBase = consumeCoin;
            this.luckyRollManager = lrm;
        }

        public LuckyRollManager luckyRollManager { get; private set; }
        public int consumeBase { get; private set; }
        public bool isFree { get; private set; }
    }
}
