namespace SolneDex.Bubble.Dialog
{
    public class DialogType
    {
        /// <summary>
        /// The name of a type is the name of its prefab. Tutorials (23) and PlotDialog (26) load
        /// from their own prefab folders.
        /// </summary>
        public enum Type
        {
            None = 0,
            StartGame,
            BuyHeart,
            Shop,
            Replenishment,
            LoseReplenishment,
            FailToBuy,
            ChallengeDialog,
            DiscountDialog,
            FacebookRate,
            EvaluateRate,
            RewardHealthGift,
            UnLimitedHealthDialog,
            UnlockFriend,
            LoginFacebook,
            UnlockProp,
            LuckyRollDialog,
            Lose,
            SimpleLose,
            LoseSimpleAd,
            Win,
            SimpleWin,
            Treasure,
            Tutorials = 23,
            FreeVideoAds,
            QuitLevel,
            PlotDialog = 26,
        }

        public static string TypeToName(Type type)
        {
            return type.ToString();
        }
    }
}
