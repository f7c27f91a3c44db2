using SolneDex.Bubble;
using SolneDex.Bubble.Dialog;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BubbleHost
{
    /// <summary>
    /// levelScene: the scene root with its camera and event system, the level game with the map
    /// (ten level buttons "level1".."level10" tagged LevelItem, the avatar, the scroller), the story
    /// canvas, the status bars and the dialog layer.
    /// </summary>
    public static class LevelSceneBuilder
    {
        /// <summary>
        /// Number of level buttons built, named level1 up to level11 and stacked LevelSpacing
        /// apart.
        /// </summary>
        public const int LevelCount = 11;
        public const float LevelSpacing = 1.6f;

        public static void Register()
        {
            StandIn.RegisterScene("levelScene", Build);
        }

        private static void Build()
        {
            GameObject root = Wire.Go("LevelScene", active: false);
            GameObject cameraGo = Wire.Go("Level Camera", root, "MainCamera", active: false);
            Camera camera = Wire.Add<Camera>(cameraGo);
            camera.orthographic = true;
            cameraGo.transform.position = new Vector3(0f, 0f, -10f);
            // Lets pointer events reach objects with 2D colliders, which the level buttons need
            // for their EventTrigger and BoxCollider2D.
            Wire.Add<Physics2DRaycaster>(cameraGo);
            GameObject eventSystem = Wire.Go("EventSystem", root);
            Wire.Add<EventSystem>(eventSystem);

            GameObject gameGo = Wire.Go("LevelGame", root);
            LevelGame levelGame = Wire.Add<LevelGame>(gameGo);
            Wire.Add<LevelBackgroudLoader>(gameGo);
            Wire.Add<LuckyRollManager>(gameGo);

            GameObject uiCanvas = NewCanvas("LevelUICanvas", root, 0);
            GameObject storyGo = DialogPrefabs.Ui("StoryLine", uiCanvas);
            CanvasGroup story = Wire.Add<CanvasGroup>(storyGo);
            // Alpha 0 hides the story canvas while leaving it active.
            story.alpha = 0f;

            StatusBarManager statusBars = StatusBars(root, out RectTransform topBarRect);
            Wire.Add<LevelSceneLayout>(gameGo, "barUpObjectRt", topBarRect, "uiCanvas", uiCanvas);
            DialogManager dialogs = DialogLayer(root);

            BuildMap(root, levelGame);

            LevelScene scene = Wire.Add<LevelScene>(root,
                "EventSystem", eventSystem, "_mainCamera", camera, "_storeLineCanvas", story,
                "_statusbarMsg", statusBars, "_dialogMsg", dialogs, "levelGame", levelGame);
            // The button targets the scene, so it can only be made once LevelScene exists. A click
            // also deactivates the story object.
            DialogPrefabs.Button("StoryLineDone", storyGo, scene, "OnFinishStoryLineIntroduce")
                .GetComponent<Button>().onClick.AddPersistentListener(storyGo, "SetActive", false);
            // Activated last so LevelScene and its children wake only after every reference above
            // is set.
            root.SetActive(true);
        }

        private static void BuildMap(GameObject root, LevelGame levelGame)
        {
            GameObject mapRoot = Wire.Go("Map", root, "MapRoot");
            Wire.Add<PipiMap>(mapRoot);
            GameObject content = Wire.Go("MapContent", mapRoot);
            content.transform.position = new Vector3(0f, -6f, 0f);
            LevelMapContainer container = Wire.Add<LevelMapContainer>(content, "levelGame", levelGame);

            GameObject scrollerGo = Wire.Go("MapScroller", mapRoot, "MapScroller");
            Wire.Add<MapScroller>(scrollerGo, "mapContainer", container);
            // The collider is as wide as the map (6.4). At z 1 it lies behind the level buttons at
            // z 0.
            Wire.Add<BoxCollider2D>(scrollerGo).size = new Vector2(6.4f, 12f);
            scrollerGo.transform.position = new Vector3(0f, 0f, 1f);

            // The map is two spacings taller than the buttons need: 1.6 × (11 + 2) = 20.8. Centred
            // at half that, the background spans y 0 to 20.8, while the buttons sit from 1.6 to
            // 17.6.
            float mapHeight = LevelSpacing * (LevelCount + 2);
            GameObject segment = Wire.Go("Map1", content);
            PipiLevelMap levelMap = Wire.Add<PipiLevelMap>(segment);
            GameObject background = Wire.Go("MapBackground1", segment, "MapBackground");
            // z 2 keeps the background behind the buttons and the scroller.
            background.transform.localPosition = new Vector3(0f, mapHeight / 2f, 2f);
            Wire.Add<SpriteRenderer>(background).sprite = Art.Sprite(6.4f, mapHeight);
            Wire.Add<MapBackground>(background, "mapWidth", 6.4f, "mapHeigh", mapHeight,
                "fileName", "map1.jpg", "levelMap", levelMap);

            Sprite normal = Art.Sprite(0.8f, 0.8f);
            Sprite locked = Art.Sprite(0.8f, 0.8f);
            Sprite[] modes = { Art.Sprite(0.3f, 0.3f), Art.Sprite(0.3f, 0.3f), Art.Sprite(0.3f, 0.3f), Art.Sprite(0.3f, 0.3f) };
            for (int level = 1; level <= LevelCount; level++)
            {
                GameObject item = LevelButton(content, level, normal, locked, modes);
                // Odd levels sit left at x -1.2 and even ones right at +1.2, each one spacing
                // higher. Level 3, for example, is at (-1.2, 4.8).
                item.transform.localPosition = new Vector3(level % 2 == 0 ? 1.2f : -1.2f, LevelSpacing * level, 0f);
            }

            GameObject avatar = Wire.Go("Pipi", content);
            // Starts just above level 1, which is odd and so at x -1.2: y = 1.6 + 0.988 = 2.588. z
            // -1 draws it in front of the buttons at z 0.
            avatar.transform.localPosition = new Vector3(-1.2f, LevelSpacing + 1.52f * 0.65f, -1f);
            Wire.Add<Animator>(avatar).DefineState("Idle", 1f, true);
            SpriteRenderer head = Wire.Add<SpriteRenderer>(Wire.Go("PipiHead", avatar));
            head.sprite = Art.Sprite(0.6f, 0.6f);
            PlayerMove move = Wire.Add<PlayerMove>(avatar, "container", content, "HeadSpriteRenderer", head);

            // Set last because it needs the avatar mover and both spine items created above.
            Wire.Set(levelGame, "_pipiMove", move,
                "JD1Floe1", SpineItem("JD1Floe1", content, 2f), "DoubleSheep", SpineItem("DoubleSheep", content, 7f));
        }

        private static LevelSpineItem SpineItem(string name, GameObject parent, float y)
        {
            GameObject go = Wire.Go(name, parent);
            // x 2.4 puts spine items to the right of both button columns. Each caller supplies its
            // own y.
            go.transform.localPosition = new Vector3(2.4f, y, 1f);
            Wire.Add<MeshRenderer>(go);
            return Wire.Add<LevelSpineItem>(go);
        }

        private static GameObject LevelButton(GameObject parent, int level, Sprite normal, Sprite locked, Sprite[] modes)
        {
            GameObject item = Wire.Go("level" + level, parent, "LevelItem");
            SpriteRenderer body = Wire.Add<SpriteRenderer>(item);
            // Every button starts with the locked sprite and a disabled animator. The normal
            // sprite is only handed to LevelItem.
            body.sprite = locked;
            Wire.Add<BoxCollider2D>(item).size = new Vector2(0.8f, 0.8f);
            Animator animator = Wire.Add<Animator>(item);
            animator.DefineState("Idle", 1f, true);
            animator.enabled = false;

            GameObject halo = Wire.Go("HaloAnim", item, active: false);
            Wire.Add<SpriteRenderer>(halo).sprite = Art.Sprite(1f, 1f);
            GameObject stars = Wire.Go("stars", item);
            stars.transform.localPosition = new Vector3(0f, -0.5f, 0f);
            string[] starNames = { "starLeft", "starMid", "starRight" };
            for (int i = 0; i < 3; i++)
            {
                GameObject star = Wire.Go(starNames[i], stars, active: false);
                // Gives offsets of -0.25, 0 and 0.25 for the left, middle and right stars.
                star.transform.localPosition = new Vector3(0.25f * (i - 1), 0f, 0f);
                Wire.Add<SpriteRenderer>(star).sprite = Art.Sprite(0.2f, 0.2f);
            }
            SpriteRenderer mode = Wire.Add<SpriteRenderer>(Wire.Go("Mode", item));
            GameObject friend = Wire.Go("FriendHead", item, active: false);
            SpriteRenderer friendHead = Wire.Add<SpriteRenderer>(Wire.Go("Head", friend));
            TextMeshPro label = Wire.Add<TextMeshPro>(Wire.Go("Label", item));
            label.text = level.ToString();

            // modes must hold four sprites, in the order classic, hit, save, wheel.
            LevelItem levelItem = Wire.Add<LevelItem>(item,
                "modeSprite", mode, "classicMode", modes[0], "hitMode", modes[1], "saveMode", modes[2],
                "wheelMode", modes[3], "normalSprite", normal, "_spriteRenderer", body,
                "FriendHeadspriteRenderer", friendHead, "levelName", label);
            EventTrigger trigger = Wire.Add<EventTrigger>(item);
            Trigger(trigger, EventTriggerType.PointerDown, levelItem, "onPointerDown");
            Trigger(trigger, EventTriggerType.PointerUp, levelItem, "onPointerUp");
            Trigger(trigger, EventTriggerType.PointerClick, levelItem, "onPointerClick");
            return item;
        }

        private static void Trigger(EventTrigger trigger, EventTriggerType type, Object target, string method)
        {
            // One entry per event type, each calling the named method on the target.
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddPersistentListener(target, method);
            trigger.triggers.Add(entry);
        }

        internal static GameObject NewCanvas(string name, GameObject parent, int sortingOrder)
        {
            GameObject go = DialogPrefabs.Ui(name, parent);
            Wire.Add<Canvas>(go).sortingOrder = sortingOrder;
            CanvasScaler scaler = Wire.Add<CanvasScaler>(go);
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // UI scales from a 640 × 1136 reference layout, and the top bar's 640 width matches
            // it.
            scaler.referenceResolution = new Vector2(640f, 1136f);
            Wire.Add<GraphicRaycaster>(go);
            return go;
        }

        /// <summary>
        /// The status bars: the top bar (hearts, refill countdown, coins, unlimited timer) and the
        /// two side bars under their shared root animation, and the bottom bar with the menu button.
        /// </summary>
        internal static StatusBarManager StatusBars(GameObject root, out RectTransform topBarRect)
        {
            // Sorting orders 0, 10 and 20 stack the level UI, the status bars and the dialogs, so
            // dialogs draw over the bars.
            GameObject canvas = NewCanvas("StatusBarCanvas", root, 10);
            canvas.tag = "StatusbarManager";

            GameObject topRoot = DialogPrefabs.Ui("TopRoot", canvas);
            GameObject topBar = DialogPrefabs.Ui("TopBar", topRoot);
            topBarRect = (RectTransform)topBar.transform;
            topBarRect.sizeDelta = new Vector2(640f, 100f);
            GameObject sideRoot = DialogPrefabs.Ui("SideRoot", topRoot);
            TopbarAnim topbarAnim = Wire.Add<TopbarAnim>(topBar, "animationTopbar", DialogPrefabs.Clips(topBar, 0.3f, "TopbarAnim", "TopBarOut"));
            SideRootAnim sideAnim = Wire.Add<SideRootAnim>(sideRoot, "animationSidRoot", DialogPrefabs.Clips(sideRoot, 0.3f, "SidRootAnim", "SidRootOut"));
            Wire.Add<TopRootAnim>(topRoot, "topbarAnim", topbarAnim, "sidbarAnim", sideAnim,
                "canvasGroup", Wire.Add<CanvasGroup>(topRoot),
                "animationTopRoot", DialogPrefabs.Clips(topRoot, 0.3f, "TopBarRoot", "TopBarRootOutAnim"));

            GameObject timerBoard = DialogPrefabs.Ui("UnlimitedTimer", topBar, active: false);
            CountDownTimerBoard board = Wire.Add<CountDownTimerBoard>(timerBoard,
                "_timeText", DialogPrefabs.Text("UnlimitedTime", timerBoard));
            TopStatusBar top = Wire.Add<TopStatusBar>(topBar,
                "heartCountTxt", DialogPrefabs.Text("HeartCount", topBar),
                "coinTxt", DialogPrefabs.Text("CoinCount", topBar),
                "unlimitedHeartText", Wire.Add<Image>(DialogPrefabs.Ui("UnlimitedHeart", topBar, active: false)),
                "timerText", DialogPrefabs.Text("HeartTimer", topBar),
                "fullTxt", DialogPrefabs.Ui("HeartFull", topBar),
                "timerBoard", board);
            // The heart button targets the TopStatusBar, so it can only be built after it and is
            // then assigned back.
            Wire.Set(top, "addHealthBtn", DialogPrefabs.Button("AddHeartButton", topBar, top, "OnBuyHeartBtnClick"));
            DialogPrefabs.Button("ShopButton", topBar, top, "OnShopBtnClick");

            LeftStatusBar left = Wire.Add<LeftStatusBar>(DialogPrefabs.Ui("LeftBar", sideRoot));
            RightStatusBar right = Wire.Add<RightStatusBar>(DialogPrefabs.Ui("RightBar", sideRoot));
            ExtraDialogPrefabs.AddSideItems(left.gameObject, right.gameObject);

            GameObject bottomRoot = DialogPrefabs.Ui("BottomRoot", canvas);
            bottomRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -490f);
            GameObject bottomGo = DialogPrefabs.Ui("BottomBar", bottomRoot);
            GameObject menuGo = DialogPrefabs.Ui("MenuRoot", bottomGo);
            MenuButtonAnim menuAnim = Wire.Add<MenuButtonAnim>(menuGo, "animation", DialogPrefabs.Clips(menuGo, 0.3f, "MenuOpen"));
            MenuButton menu = Wire.Add<MenuButton>(menuGo, "_anim", menuAnim, "_expandTop", DialogPrefabs.Ui("MenuTop", menuGo).transform);
            DialogPrefabs.Button("MenuButton", bottomGo, menu, "OnMenuSettingClick");
            DialogPrefabs.Button("MenuBackButton", menuGo, menu, "OnBackClick");
            ExtraDialogPrefabs.AddAudioButtons(menuGo);
            BottomStatusBar bottom = Wire.Add<BottomStatusBar>(bottomGo, "_menuButton", menu);

            // canvasRaycast is the GraphicRaycaster that NewCanvas already added.
            return Wire.Add<StatusBarManager>(canvas, "leftbar", left, "rightbar", right, "topbar", top,
                "bottombar", bottom, "canvasRaycast", canvas.GetComponent<GraphicRaycaster>());
        }

        /// <summary>
        /// The dialog canvas: the dim, the hidden panel template every dialog is shown in (with its
        /// Enter/Exit/Pause/Resume clips) and the prefab loader.
        /// </summary>
        internal static DialogManager DialogLayer(GameObject root)
        {
            GameObject canvas = NewCanvas("DialogCanvas", root, 20);
            GameObject dimGo = DialogPrefabs.Ui("DimLayer", canvas);
            Image dimImage = Wire.Add<Image>(dimGo);
            dimImage.color = new Color(0f, 0f, 0f, 1f);
            Wire.Add<CanvasGroup>(dimGo);
            DimLayer dim = Wire.Add<DimLayer>(dimGo);
            // The dim is itself a button, so clicks on it go to DimLayer.OnDimClicked.
            Wire.Add<Button>(dimGo).onClick.AddPersistentListener(dim, "OnDimClicked");

            GameObject panelGo = DialogPrefabs.Ui("DialogPanel", canvas, active: false);
            // Ten names. Indices 0–4 are None plus each status, and 5–9 are HorizontalMovement
            // plus the same status, so clips[1] is NoneExit and clips[6] is
            // HorizontalMovementExit. The size must stay twice statuses.Length.
            string[] clips = new string[10];
            string[] statuses = { "Enter", "Exit", "Pause", "Resume", "UnKnown" };
            for (int i = 0; i < statuses.Length; i++)
            {
                clips[i] = "None" + statuses[i];
                clips[i + 5] = "HorizontalMovement" + statuses[i];
            }
            UIDialogAnim anim = Wire.Add<UIDialogAnim>(panelGo, "animation", DialogPrefabs.Clips(panelGo, 0.2f, clips));
            DialogPanel panel = Wire.Add<DialogPanel>(panelGo, "dialogAnim", anim);

            return Wire.Add<DialogManager>(canvas, "_dimlayer", dim,
                "_prefabsManager", Wire.Add<DialogPrefabsManager>(canvas), "_dialogPanel", panel,
                "_dialogCanvasRaycaster", canvas.GetComponent<GraphicRaycaster>());
        }
    }
}
