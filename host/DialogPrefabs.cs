using System.Globalization;
using System.IO;
using SolneDex.Bubble;
using SolneDex.Bubble.Dialog;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BubbleHost
{
    /// <summary>
    /// The dialog prefabs DialogPrefabsManager loads from "prefabs/Dialog/" + DialogType name, each a
    /// Dialog component at the root with the serialized fields its class reads and its buttons wired
    /// as in the inspector; and the store's products in the sku order of the billing CSVs.
    /// </summary>
    public static class DialogPrefabs
    {
        public const string Path = "prefabs/Dialog/";

        public static void Register()
        {
            Add(DialogType.Type.StartGame, StartGame);
            Add(DialogType.Type.Replenishment, () => Replenishment(DialogType.Type.Replenishment));
            Add(DialogType.Type.LoginFacebook, LoginFacebook);
            Add(DialogType.Type.RewardHealthGift, () => TwoButtons<RewardHealthGiftDialog>("RewardHealthGift", "GiftReceive", "OnReceiveClicked", "GiftClose"));
            Add(DialogType.Type.EvaluateRate, () => TwoButtons<EvaluateRateDialog>("EvaluateRate", "RateNow", "OnRateClicked", "RateClose"));
            Add(DialogType.Type.UnLimitedHealthDialog, () => TwoButtons<UnLimitedHealthDialog>("UnLimitedHealthDialog", "UnlimitedContinue", "OnContinueClicked", "UnlimitedClose"));
            RegisterProducts();
        }

        /// <summary>
        /// Registers a prefab under the path its dialog type loads from (Tutorials and PlotDialog
        /// go to their own folders).
        /// </summary>
        public static void Add(DialogType.Type type, System.Func<GameObject> build)
        {
            string prefix = type == DialogType.Type.Tutorials ? "Tutorials/" : type == DialogType.Type.PlotDialog ? "Plot/" : "";
            StandIn.RegisterPrefab(Path + prefix + DialogType.TypeToName(type), build);
        }

        private static void RegisterProducts()
        {
            foreach (string file in new[] { "ShopBillingsSetting.csv", "DiscountBillingsSetting.csv" })
            {
                string[] rows = File.ReadAllLines(System.IO.Path.Combine(StandIn.ResourcesFolder, "Data", file));
                for (int i = 1; i < rows.Length; i++)
                {
                    string[] cells = rows[i].Split(',');
                    if (cells.Length > 2)
                    {
                        AndroidInAppPurchaseManager.AddProduct("sku" + cells[2].Trim(), cells[1] + " " + cells[0],
                            float.Parse(cells[0], CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        internal static GameObject Root(string name)
        {
            return Ui(name, null);
        }

        /// <summary>
        /// A UI object: a GameObject with a RectTransform.
        /// </summary>
        internal static GameObject Ui(string name, GameObject parent, bool active = true)
        {
            GameObject go = Wire.Go(name, parent, active: active);
            Wire.Add<RectTransform>(go);
            return go;
        }

        /// <summary>
        /// A child with an Image and a Button whose click calls target.method (a persistent
        /// listener, so a copy of the prefab calls its own copy of the target).
        /// </summary>
        internal static GameObject Button(string name, GameObject parent, Object target, string method)
        {
            GameObject go = Ui(name, parent);
            Wire.Add<Image>(go).sprite = Art.Sprite(1f, 0.5f);
            Wire.Add<Button>(go).onClick.AddPersistentListener(target, method);
            return go;
        }

        internal static TextMeshProUGUI Text(string name, GameObject parent)
        {
            return Wire.Add<TextMeshProUGUI>(Ui(name, parent));
        }

        /// <summary>
        /// A legacy Animation on the object holding one clip of that length per name.
        /// </summary>
        internal static Animation Clips(GameObject go, float length, params string[] names)
        {
            Animation animation = Wire.Add<Animation>(go);
            animation.playAutomatically = false;
            foreach (string name in names)
            {
                if (name != null)
                {
                    animation.AddClip(new AnimationClip(name, length), name);
                }
            }
            return animation;
        }

        private static GameObject TwoButtons<T>(string name, string okName, string okMethod, string closeName) where T : Dialog
        {
            GameObject go = Root(name);
            T dialog = Wire.Add<T>(go);
            Button(okName, go, dialog, okMethod);
            Button(closeName, go, dialog, "Close");
            return go;
        }

        private static StarItem Star(string name, GameObject parent)
        {
            GameObject go = Ui(name, parent);
            Image image = Wire.Add<Image>(go);
            image.sprite = Art.Sprite(0.3f, 0.3f);
            return Wire.Add<StarItem>(go, "image", image, "selectedImage", Art.Sprite(0.3f, 0.3f));
        }

        private static FBUserInforPanel FriendPanel(string name, GameObject parent, bool isPlayer)
        {
            GameObject go = Ui(name, parent);
            return Wire.Add<FBUserInforPanel>(go, "isPlayer", isPlayer,
                "headImage", Wire.Add<Image>(Ui(name + "Head", go)),
                "userName", Text(name + "Name", go), "levelName", Text(name + "Level", go),
                "rankName", Text(name + "Rank", go));
        }

        /// <summary>
        /// StartGame: level title, goal, stars, the +10-bubble booster (button "TenBubbles" over its
        /// toggle and count), Facebook friends panels, and the "StartPlay"/"StartClose" buttons.
        /// </summary>
        private static GameObject StartGame()
        {
            GameObject go = Root("StartGame");
            GamePlayDialog dialog = Wire.Add<GamePlayDialog>(go);
            GameObject starsGo = Ui("Stars", go);
            StarCountView stars = Wire.Add<StarCountView>(starsGo, "starLeft", Star("StarLeft", starsGo),
                "starMid", Star("StarMid", starsGo), "starRight", Star("StarRight", starsGo));
            GameObject booster = Button("TenBubbles", go, dialog, "OnBtnTenBubblesClicked");
            GameObject toggleGo = Ui("TenBubblesToggle", booster);
            Toggle toggle = Wire.Add<Toggle>(toggleGo);
            toggle.isOn = false;
            toggle.interactable = false;
            GameObject login = Ui("FBLogin", go);
            FBLoginLayout loginLayout = Wire.Add<FBLoginLayout>(login, "palyer", FriendPanel("FBPlayer", login, true),
                "friend1", FriendPanel("FBFriend1", login, false), "friend2", FriendPanel("FBFriend2", login, false),
                "friend3", FriendPanel("FBFriend3", login, false));
            GameObject logout = Ui("FBLogout", go);
            Wire.Set(dialog, "tenToggle", toggle, "starView", stars,
                "NormalReward10", Ui("NormalReward10", booster), "LuckyedReward10", Ui("LuckyReward10", booster),
                "tenBubbleCountTxt", Text("TenBubblesCount", booster), "titleLevel", Text("StartTitle", go),
                "targetName", Text("StartTarget", go), "fbLoginPanel", loginLayout,
                "fbLogoutPanel", Wire.Add<FBLogoutLayout>(logout));
            Button("StartLogin", logout, dialog, "OnLoginFacebook");
            Button("StartInvite", login, dialog, "OnInviteFriends");
            Button("StartPlay", go, dialog, "OnPlayBtnClick");
            Button("StartClose", go, dialog, "Close");
            return go;
        }

        /// <summary>
        /// Replenishment (buy hearts, boosters or the revive pack): title, description, image,
        /// count, price in coins or money, "ReplenishBuy" and "ReplenishClose".
        /// </summary>
        internal static GameObject Replenishment(DialogType.Type type)
        {
            GameObject go = Root(DialogType.TypeToName(type));
            DialogReplenishment dialog = Wire.Add<DialogReplenishment>(go, "ReplenishmentType", type);
            GameObject coinPanel = Ui("ReplenishCoinPanel", go);
            Wire.Set(dialog, "coinPanel", coinPanel, "CoinText", Text("ReplenishCoins", coinPanel),
                "TitleText", Text("ReplenishTitle", go), "MoneyText", Text("ReplenishMoney", go),
                "DescText", Text("ReplenishDesc", go), "ProductImage", Wire.Add<Image>(Ui("ReplenishImage", go)),
                "propCount", Text("ReplenishCount", go));
            Button("ReplenishBuy", go, dialog, "onBuyBtnClicked");
            Button("ReplenishClose", go, dialog, "Close");
            return go;
        }

        /// <summary>
        /// LoginFacebook: the embedded login button "LoginFacebookButton" and "LoginFacebookClose".
        /// </summary>
        private static GameObject LoginFacebook()
        {
            GameObject go = Root("LoginFacebook");
            LoginFacebookDialog dialog = Wire.Add<LoginFacebookDialog>(go);
            GameObject buttonGo = Ui("LoginFacebookButton", go);
            Wire.Add<Image>(buttonGo).sprite = Art.Sprite(1f, 0.5f);
            FacebookLoginBtn login = Wire.Add<FacebookLoginBtn>(buttonGo,
                "loginStatus", Text("LoginFacebookStatus", buttonGo),
                "loginReward", Wire.Add<Image>(Ui("LoginFacebookReward", buttonGo)),
                "canvaGroup", Wire.Add<CanvasGroup>(buttonGo),
                "giftImage", Wire.Add<Image>(Ui("LoginFacebookGift", buttonGo)));
            login.giftImage.sprite = Art.Sprite(0.5f, 0.5f);
            Wire.Add<Button>(buttonGo).onClick.AddPersistentListener(login, "OnFacebookClicked");
            Wire.Set(dialog, "loginBtn", login);
            Button("LoginFacebookClose", go, dialog, "Close");
            return go;
        }
    }
}
