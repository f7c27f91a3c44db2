/*
 * Dialog data for buying a heart: marks the dialog as BuyHeart and stores the coin cost, which is
 * 40 when none is passed.
 */
using UnityEngine;
using System;

namespace SolneDex.Bubble
{
    namespace Dialog
    {
        public class BuyHeartDialogInfo : DialogInfo
        {
            public int spentCoin { get; private set; }
            public BuyHeartDialogInfo(int coin = 40)
            {
                dialogType = DialogType.Type.BuyHeart;
                spentCoin = coin;
            }
        }
    }
}
