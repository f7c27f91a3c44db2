/*
 * Builds the placeholder prefabs for the remaining dialogs, the character heads and the in-level
 * tutorials, and adds the map's side boards, audio buttons and push callback object to a live
 * scene. Register only hands builders to StandIn under their load paths; each prefab is built when
 * its path is loaded. Each builder makes a tree of RectTransform objects through Go, Text and Img,
 * adds the dialog component with its fields as name/value pairs, and binds buttons through Btn to
 * methods on that component or on a child item. AddSideItems, AddPushProxy and AddAudioButtons
 * build into the scene at once instead.
 */
using System.Collections.Generic;
using SolneDex.Bubble;
using SolneDex.Bubble.Dialog;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Widget;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BubbleHost
{
    /// <summary>
    /// The prefabs of the shop, fail-to-buy, discount, lucky roll, reward-stars, unlock, plot and
    /// tutorial dialogs, the character heads and the in-level tutorials; plus the map's side
    /// boards and sound buttons for the level scene builder and the push receiver's callback
    /// object for the kernel scene.
    /// </summary>
    public static class ExtraDialogPrefabs
    {
        /// <summary>
        /// Each name becomes a prefab at "prefabs/CharacterHead/" plus that name, e.g.
        /// "prefabs/CharacterHead/LanaHead".
        /// </summary>
        public static readonly string[] HeadNames = { "AllenHead", "LeonHead", "PoppyHead", "JoeyHead", "BossHead", "LanaHead", "PipiHead" };

        public static void Register()
        {
            Dialog("Shop", Shop);
            Dialog("FailToBuy", FailToBuy);
            Dialog("DiscountDialog", Discount);
            Dialog("LuckyRollDialog", LuckyRoll);
            Dialog("ChallengeDialog", Challenge);
            Dialog("UnlockFriend", UnlockFriend);
            Dialog("UnlockProp", UnlockProp);
            // Dialog prefixes "prefabs/Dialog/", giving "prefabs/Dialog/Plot/PlotDialog", the
            // Plot/ and Tutorials/ folders DialogPrefabs.Add also uses for those two types.
            Dialog("Plot/PlotDialog", Plot);
            Dialog("Tutorials/Tutorials", Tutorials);
            foreach (string head in HeadNames)
            {
                // The lambda captures this copy, so each head is built with its own name.
                string name = head;
                StandIn.RegisterPrefab("prefabs/CharacterHead/" + name, () => Head(name));
            }
            StandIn.RegisterPrefab("GamePlay/Tutorials/FirstStart", FirstStart);
            StandIn.RegisterPrefab("GamePlay/Tutorials/Inventory", InventoryTutorialPrefab);
        }

        private static void Dialog(string name, System.Func<GameObject> build)
        {
            StandIn.RegisterPrefab("prefabs/Dialog/" + name, build);
        }

        /// <summary>
        /// Same result as DialogPrefabs.Ui: a named object with a RectTransform, optionally created
        /// inactive.
        /// </summary>
        private static GameObject Go(string name, GameObject parent = null, bool active = true)
        {
            GameObject go = Wire.Go(name, parent, active: active);
            Wire.Add<RectTransform>(go);
            return go;
        }

        /// <summary>
        /// Takes the parent first, the reverse order of DialogPrefabs.Text.
        /// </summary>
        private static TextMeshProUGUI Text(GameObject parent, string name)
        {
            return Wire.Add<TextMeshProUGUI>(Go(name, parent));
        }

        /// <summary>
        /// The image gets Art's default 1 by 1 unit placeholder.
        /// </summary>
        private static Image Img(GameObject parent, string name)
        {
            Image image = Wire.Add<Image>(Go(name, parent));
            image.sprite = Art.Sprite();
            return image;
        }

        /// <summary>
        /// This overload puts the Button on go itself; the next one first makes a child named name.
        /// </summary>
        private static Button Btn(GameObject go, Object target, string method)
        {
            Button button = Wire.Add<Button>(go);
            button.onClick.AddPersistentListener(target, method);
            return button;
        }

        private static Button Btn(GameObject parent, string name, Object target, string method)
        {
            return Btn(Go(name, parent), target, method);
        }

        private static GameObject Shop()
        {
            GameObject root = Go("Shop");
            LevelShopDialog dialog = Wire.Add<LevelShopDialog>(root);
            GameObject bars = Go("ShopBars", root);
            // Six bars, ShopBar1 to ShopBar6, under ShopBars; each bar is its own button and calls
            // that bar's item, not the dialog.
            for (int i = 1; i <= 6; i++)
            {
                GameObject bar = Go("ShopBar" + i, bars);
                ShopBarItem item = Wire.Add<ShopBarItem>(bar,
                    "priceText", Text(bar, "Price"), "buyCoinNumberText", Text(bar, "Count"),
                    "bestBuyItem", Img(bar, "BestBuy"), "unlimitedHint", Img(bar, "UnlimitedHint"));
                Btn(bar, item, "onBuyClicked");
            }
            // ShopBarGroup sits on the ShopBars container that holds the six bars.
            Wire.Set(dialog, "adsHintText", Text(root, "AdsHint"), "shopBarGroup", Wire.Add<ShopBarGroup>(bars));
            Btn(root, "ShopCloseButton", dialog, "Close");
            return root;
        }

        private static GameObject FailToBuy()
        {
            GameObject root = Go("FailToBuy");
            FailToBuyDialog dialog = Wire.Add<FailToBuyDialog>(root);
            Btn(root, "FailToBuyRetryButton", dialog, "OnRetryClicked");
            Btn(root, "FailToBuyCloseButton", dialog, "Close");
            return root;
        }

        private static GameObject Discount()
        {
            GameObject root = Go("DiscountDialog");
            DiscountDialog dialog = Wire.Add<DiscountDialog>(root,
                "buyCoinCountText", Text(root, "CoinCount"), "saveMoneyText", Text(root, "SaveMoney"),
                "curPriceText", Text(root, "Price"));
            Btn(root, "DiscountBuyButton", dialog, "onBuyNowClicked");
            Btn(root, "DiscountCloseButton", dialog, "Close");
            return root;
        }

        private static LuckyItem Lucky(GameObject parent, string name, bool active = true)
        {
            GameObject go = Go(name, parent, active);
            // Each prize has a Count text and an Icon image as children.
            return Wire.Add<LuckyItem>(go, "mText", Text(go, "Count"), "luckyItemIcon", Img(go, "Icon"));
        }

        private static GameObject LuckyRoll()
        {
            GameObject root = Go("LuckyRollDialog");
            LuckyRollDialog dialog = Wire.Add<LuckyRollDialog>(root);
            GameObject wheel = Go("Wheel", root);
            // Eight slots split the circle into 45 degree sectors with a 5 degree margin on each
            // side: slot 1 covers 5 to 40 degrees, slot 3 (i = 2) 95 to 130, slot 8 320 to 355.
            for (int i = 0; i < 8; i++)
            {
                GameObject slot = Go("Slot" + (i + 1), wheel);
                Wire.Add<WrapItem>(slot, "MinAngle", i * 45f + 5f, "MaxAngle", i * 45f + 40f, "luckyItem", Lucky(slot, "Prize"));
            }
            // The spin light starts inactive, as does the lottery item below; SpinAnim gets
            // isAwakePlay false and a 1 second duration.
            GameObject light = Go("SpinLight", root, false);
            // LuckyRoll goes on the wheel, the parent of the eight slots.
            LuckyRoll roll = Wire.Add<LuckyRoll>(wheel,
                "LotteryItem", Lucky(root, "LotteryItem", false),
                "SpineLight", Wire.Add<SpinAnim>(light, "isAwakePlay", false, "durationTime", 1f),
                "shadeView", Wire.Add<CanvasGroup>(Go("Shade", root)));
            GameObject spin = Go("SpinButton", root);
            // midlleImage is the Image on the spin button itself, whose sprite is set once the
            // component holds it; the same object then becomes the button calling OnSpinClicked.
            MiddleRoll middle = Wire.Add<MiddleRoll>(spin,
                "spinSprite", Art.Sprite(), "rewardTxt", Text(spin, "Cost"), "midlleImage", Wire.Add<Image>(spin));
            middle.midlleImage.sprite = Art.Sprite();
            Btn(spin, dialog, "OnSpinClicked");
            Wire.Set(dialog, "startRollBtn", middle, "luckyRoll", roll);
            Btn(root, "LuckyRollCloseButton", dialog, "Close");
            return root;
        }

        private static GameObject Challenge()
        {
            GameObject root = Go("ChallengeDialog");
            ChallengeDialog dialog = Wire.Add<ChallengeDialog>(root);
            // One row is built and handed to the dialog as _itemTemplate.
            GameObject list = Go("ChallengeList", root);
            GameObject row = Go("ChallengeRow", list);
            // The row asks for a preferred height of 120 under layout.
            Wire.Add<LayoutElement>(row).preferredHeight = 120f;
            UIChallengeListItem item = Wire.Add<UIChallengeListItem>(row);

            GameObject mid = Go("Mid", row);
            GameObject barRoot = Go("ProgressRoot", mid);
            GameObject bar = Go("Progress", barRoot);
            // Progress hierarchy: ProgressRoot, Progress, Mask, with the Fill image under Mask.
            GameObject mask = Go("Mask", bar);
            Wire.Add<StarProgressBarMask>(mask, "_maskImage", Img(mask, "Fill"));
            // _mask reads the StarProgressBarMask added on Mask just above, so that line must come
            // first.
            UIDialogProgressBar progress = Wire.Add<UIDialogProgressBar>(bar,
                "_backgroundImage", Img(bar, "Background"), "_mask", mask.GetComponent<StarProgressBarMask>(),
                "_RatioText", Text(bar, "Ratio"));
            // The receive button calls the row item, not the dialog.
            Button receive = Btn(mid, "ChallengeReceiveButton", item, "OnReceiveBtnClicked");
            GameObject starsGo = Go("Stars", row);
            var stars = new List<Image> { Img(starsGo, "Star1"), Img(starsGo, "Star2"), Img(starsGo, "Star3") };
            GameObject prop = Go("Prop", row);
            // mPropItem is the RectTransform that Go added to Prop.
            Wire.Set(item,
                "mMidPanel", Wire.Add<UIChallengeMidPanel>(mid, "mPropName", Text(mid, "Title"), "mProcessBar", progress, "mReceiveBtn", receive),
                "mStarsPanel", Wire.Add<UIStarsLevel>(starsGo, "_starsList", stars),
                "mRightProp", Wire.Add<UIDialogProp>(prop, "mPropImage", Img(prop, "Icon"), "mPropCount", Text(prop, "Count")),
                "mPropItem", prop.GetComponent<RectTransform>());
            Wire.Set(dialog, "_itemTemplate", item);
            Btn(root, "ChallengeCloseButton", dialog, "Close");
            return root;
        }

        private static GameObject UnlockFriend()
        {
            GameObject root = Go("UnlockFriend");
            UnlockFriendDialog dialog = Wire.Add<UnlockFriendDialog>(root,
                "mFriendHeadImage", Img(root, "FriendHead"), "mTitle", Text(root, "Title"), "mDesc", Text(root, "Description"));
            Btn(root, "UnlockFriendContinueButton", dialog, "OnContinueClicked");
            Btn(root, "UnlockFriendCloseButton", dialog, "Close");
            return root;
        }

        private static GameObject UnlockProp()
        {
            GameObject root = Go("UnlockProp");
            GameObject gift = Go("Gift", root);
            GameObject booster = Go("Booster", gift);
            // needNumber is a UnityEngine.UI.Text, not TextMeshPro like the other texts.
            BoosterItem item = Wire.Add<BoosterItem>(booster,
                "needNumber", Wire.Add<Text>(Go("Count", booster)), "boosterImage", Img(booster, "Icon"));
            UnluckPropDialog dialog = Wire.Add<UnluckPropDialog>(root,
                "unlockPropDes", Text(root, "Description"), "titleName", Text(root, "Title"),
                "mBossterStarGift", Wire.Add<BoosterStarGift>(gift, "item1", item));
            // UnlockPropReceiveButton is the only button on this dialog.
            Btn(root, "UnlockPropReceiveButton", dialog, "OnReceiveClicked");
            return root;
        }

        private static GameObject Plot()
        {
            GameObject root = Go("PlotDialog");
            PlotDialog dialog = Wire.Add<PlotDialog>(root);
            // PlotPanel is a panel-wide button calling OnPanelClick.
            Btn(root, "PlotPanel", dialog, "OnPanelClick");
            GameObject heads = Go("Heads", root);
            // Three placeholder slots, Character1 to Character3, under Heads.
            PoltHead poltHead = Wire.Add<PoltHead>(heads,
                "character1", Go("Character1", heads), "character2", Go("Character2", heads), "character3", Go("Character3", heads));
            GameObject talk = Go("Talk", root);
            // Six entries as name/value pairs, e.g. for i = 1 lines[2] is "line2" and lines[3]
            // that line's DialogLine; they become PlotDialogContents' fields.
            var lines = new object[6];
            for (int i = 0; i < 3; i++)
            {
                GameObject line = Go("Line" + (i + 1), talk);
                lines[2 * i] = "line" + (i + 1);
                lines[2 * i + 1] = Wire.Add<DialogLine>(line, "nameText", Text(line, "Name"), "dialogContent", Text(line, "Content"));
            }
            Wire.Set(dialog, "poltHead", poltHead, "talkContents", Wire.Add<PlotDialogContents>(talk, lines));
            return root;
        }

        private static GameObject Tutorials()
        {
            GameObject root = Go("Tutorials");
            TutorialsDialog dialog = Wire.Add<TutorialsDialog>(root, "descText", Text(root, "Description"));
            Btn(root, "TutorialPlayButton", dialog, "OnPlayClicked");
            return root;
        }

        private static GameObject Head(string name)
        {
            GameObject root = Go(name);
            // The CanvasGroup is on the head's root, the image on its Head child.
            Wire.Add<PlotCharacterHead>(root, "headImage", Img(root, "Head"), "canvasGroup", Wire.Add<CanvasGroup>(root));
            return root;
        }

        private static GameObject FirstStart()
        {
            GameObject root = Go("FirstStart");
            GameObject finger = Go("Finger", root);
            Animation animation = Wire.Add<Animation>(finger);
            // A legacy clip named MoveFinger, one second long and looping.
            animation.clip = new AnimationClip("MoveFinger", 1f, WrapMode.Loop);
            Wire.Add<FirstStartTutorial>(root, "_fingerImage", Img(finger, "FingerImage"), "_fingerAnimation", animation,
                "_canvasGroup", Wire.Add<CanvasGroup>(root));
            return root;
        }

        private static GameObject InventoryTutorialPrefab()
        {
            GameObject root = Go("Inventory");
            // Hole gets no parent, so it stands apart from the Inventory tree and is only passed
            // as _holePrefab.
            GameObject hole = Go("Hole");
            Wire.Add<Image>(hole).sprite = Art.Sprite();
            Wire.Add<InventoryTutorial>(root, "_canvasGroup", Wire.Add<CanvasGroup>(root), "_holePrefab", hole);
            return root;
        }

        /// <summary>
        /// The map's side boards: the discount offer with its countdown and the reward stars on the
        /// left, the small lucky roll board with its countdown on the right.
        /// </summary>
        public static void AddSideItems(GameObject leftBar, GameObject rightBar)
        {
            GameObject discount = Go("DiscountBoard", leftBar);
            // Each board is its own button calling its own component; the discount and lucky
            // boards each get a countdown child.
            Btn(discount, Wire.Add<DiscountBoard>(discount, "timeText", Timer(discount, "DiscountTime")), "OnDiscountBoardClicked");
            GameObject stars = Go("RewardStarBoard", leftBar);
            Btn(stars, Wire.Add<RewardStar>(stars), "OnRewardStarsClicked");
            GameObject lucky = Go("MinLuckyBoard", rightBar);
            Btn(lucky, Wire.Add<MinLuckyBoard>(lucky, "timeText", Timer(lucky, "LuckyRollTime")), "OnLuckBoardClicked");
        }

        private static CountDownTimerBoard Timer(GameObject parent, string name)
        {
            GameObject go = Go(name, parent);
            // The text child is named after the timer plus Text, e.g. "DiscountTimeText".
            return Wire.Add<CountDownTimerBoard>(go, "_timeText", Text(go, name + "Text"));
        }

        /// <summary>
        /// The object the Java push receiver sends its launch callback to, kept across scenes.
        /// </summary>
        public static void AddPushProxy()
        {
            // Keep this name: messages sent from Java through UnitySendMessage find the object by
            // name, and DontDestroyOnLoad keeps it across scene loads.
            GameObject go = Wire.Go("AN_GamePushProxy");
            Wire.Add<AN_GamePushProxy>(go);
            Object.DontDestroyOnLoad(go);
        }

        /// <summary>The music and sound switches, e.g. in the map's settings menu.</summary>
        public static void AddAudioButtons(GameObject parent)
        {
            // Two switches, Music and Effect, each using its own Image as btnImage with a separate
            // placeholder MuteImage, and each calling its own AudioBtn's OnMuteClicked.
            foreach (var pair in new[] { ("MusicButton", AudioBtn.AudioType.Music), ("SoundButton", AudioBtn.AudioType.Effect) })
            {
                GameObject go = Go(pair.Item1, parent);
                Image image = Wire.Add<Image>(go);
                image.sprite = Art.Sprite();
                Btn(go, Wire.Add<AudioBtn>(go, "MuteImage", Art.Sprite(), "btnImage", image, "type", pair.Item2), "OnMuteClicked");
            }
        }
    }
}
