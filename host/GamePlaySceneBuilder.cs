/*
 * Builds GamePlayScene on demand: Register maps the scene name to Build, which StandIn calls when
 * that scene loads. Build first names the bubble layers and sets which layers ignore each other,
 * then creates the scene root inactive. Helper methods fill it with the level, walls, buckets,
 * shooter and UI, handing back the components Build needs through return values and out
 * parameters. Services are then added to one holder object, and a single GamePlayScene component
 * receives references to these parts before the root is activated.
 */
using System.Collections.Generic;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Widget;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BubbleHost
{
    /// <summary>
    /// GamePlayScene: the scene object with its services, the level transform, walls and
    /// triggers, the buckets, the turret with its slots, the loader mascot, the camera and the UI
    /// bars. Also the project's physics settings for the bubble layers.
    /// </summary>
    public static class GamePlaySceneBuilder
    {
        /// <summary>
        /// Layer of the turret's input collider; the camera's raycaster sees only this layer.
        /// </summary>
        public const int TurretLayer = 5;

        public static void Register()
        {
            StandIn.RegisterScene("GamePlayScene", Build);
        }

        private static void Build()
        {
            // Names the three bubble layers, so lookups by layer name find the indices BubbleLayer
            // defines.
            LayerMask.SetLayerName(BubbleLayer.m_ammoLayerIndex, "BubbleAmmo");
            LayerMask.SetLayerName(BubbleLayer.m_hangLayerIndex, "BubbleHang");
            LayerMask.SetLayerName(BubbleLayer.m_attachedLayerIndex, "BubbleAttached");
            // Neither TurretLayer nor the ignore layer collides with any of the three bubble
            // layers, so the turret's own objects do not block or deflect bubbles.
            foreach (int bubble in new[] { BubbleLayer.m_ammoLayerIndex, BubbleLayer.m_hangLayerIndex, BubbleLayer.m_attachedLayerIndex })
            {
                Physics2D.IgnoreLayerCollision(TurretLayer, bubble);
                Physics2D.IgnoreLayerCollision(BubbleLayer.m_ignoreLayerIndex, bubble);
            }
            // Hanging bubbles collide with no bubble layer, themselves included, and ammo bubbles
            // pass through each other. Ammo against attached is left on, so a fired bubble still
            // strikes the grid.
            Physics2D.IgnoreLayerCollision(BubbleLayer.m_hangLayerIndex, BubbleLayer.m_attachedLayerIndex);
            Physics2D.IgnoreLayerCollision(BubbleLayer.m_hangLayerIndex, BubbleLayer.m_ammoLayerIndex);
            Physics2D.IgnoreLayerCollision(BubbleLayer.m_hangLayerIndex, BubbleLayer.m_hangLayerIndex);
            Physics2D.IgnoreLayerCollision(BubbleLayer.m_ammoLayerIndex, BubbleLayer.m_ammoLayerIndex);
            // With this off, raycasts and overlap queries skip trigger colliders, such as the wall
            // triggers and bucket triggers built below.
            Physics2D.queriesHitTriggers = false;

            // The root stays inactive while every reference below is wired; it is switched on as
            // the last step of Build.
            GameObject root = Wire.Go("GamePlayScene", active: false);
            GameObject eventSystem = Wire.Go("EventSystem", root);
            Wire.Add<EventSystem>(eventSystem);

            GameObject cameraGo = Wire.Go("Main Camera", root, "MainCamera");
            // Orthographic size 5 is half the view height, so from y 5 the camera sees y 0 to 10.
            // At z -10 it sits in front of content at z 0.
            cameraGo.transform.localPosition = new Vector3(0, 5, -10);
            Camera camera = Wire.Add<Camera>(cameraGo);
            camera.orthographic = true;
            camera.orthographicSize = 5f;
            camera.enabled = false;
            // 1 << 5 is 32, a mask with only TurretLayer set, so this raycaster produces pointer
            // events only for colliders on that layer.
            Wire.Add<Physics2DRaycaster>(cameraGo).eventMask = 1 << TurretLayer;

            GameObject services = Wire.Go("GamePlayServices", root);
            GameObject objectRoot = Wire.Go("ObjectRoot", root);

            // BuildLevel hands back Translate, and the walls are built under it, so they move with
            // the scrolled level but not with the Rotation body beneath it.
            LevelTransform levelTransform = BuildLevel(root, out Transform disabledHolder, out GameObject translate);
            GameObject backgroundGo = Wire.Go("Background", root);
            // At z 10 the background lies behind the level at z 0, as seen from the camera at z
            // -10.
            backgroundGo.transform.localPosition = new Vector3(0, 0, 10);
            Wire.Add<SpriteRenderer>(backgroundGo);
            // As elsewhere, the arguments after the object come as field-name and value pairs;
            // here the two side sprites are children of Background.
            GamePlayBackground background = Wire.Add<GamePlayBackground>(backgroundGo,
                "_leftTransRender", Wire.Add<SpriteRenderer>(Wire.Go("LeftTrans", backgroundGo)),
                "_rightTransRender", Wire.Add<SpriteRenderer>(Wire.Go("RightTrans", backgroundGo)));
            EnvColliderManager env = BuildWalls(translate);
            BuildBuckets(root);
            BubbleShooterManager shooter = BuildShooter(root, out PipiActorAnimatorEntity pipi);
            GameObject canvas = BuildUi(root, out TopBar topBar, out PlaySceneInventory inventory);
            // The dialog layer and status bars come from LevelSceneBuilder; the status bar output
            // is not used here.
            LevelSceneBuilder.DialogLayer(root);
            LevelSceneBuilder.StatusBars(root, out _);

            // All gameplay services share the GamePlayServices object. Those kept in locals are
            // passed to GamePlayScene below, while the chameleon, frog, ice and tutorial managers
            // are added without a kept reference.
            GameLevel gameLevel = Wire.Add<GameLevel>(services);
            BubbleManager bubbleManager = Wire.Add<BubbleManager>(services, "_disableBubbleHolderTr", disabledHolder);
            PlaySceneUI playSceneUi = Wire.Add<PlaySceneUI>(services, "_topBar", topBar);
            LevelModifyManager levelModify = Wire.Add<LevelModifyManager>(services);
            BubbleFinder finder = Wire.Add<BubbleFinder>(services);
            // LevelScroll tuning: roof gap 0.5, move speed 4, and 6 for GameInMoveSpeed.
            LevelScroll scroll = Wire.Add<LevelScroll>(services, "roofGap", 0.5f, "moveSpeed", 4f, "GameInMoveSpeed", 6f);
            RandomBubbleManager random = Wire.Add<RandomBubbleManager>(services);
            BubbleTracker tracker = Wire.Add<BubbleTracker>(services);
            ComboTracker combo = Wire.Add<ComboTracker>(services);
            BubbleScoreManager score = Wire.Add<BubbleScoreManager>(services);
            BubbleTimerManager timers = Wire.Add<BubbleTimerManager>(services);
            BubbleFountain fountain = Wire.Add<BubbleFountain>(services);
            PlayerActor player = Wire.Add<PlayerActor>(services);
            Wire.Add<ChameleonBubbleManager>(services);
            Wire.Add<FrogBubbleManager>(services);
            Wire.Add<IceBubbleManager>(services);
            Wire.Add<TutorialManager>(services);
            // One sprite entry per color value from 1 to 8, each int cast to BubbleColor.Color;
            // value 0 gets no entry.
            var colors = new List<BubbleSpriteManager.ColorSprite>();
            for (int c = 1; c <= 8; c++)
            {
                colors.Add(new BubbleSpriteManager.ColorSprite { color = (BubbleColor.Color)c, sprite = Art.Sprite() });
            }
            BubbleSpriteManager sprites = Wire.Add<BubbleSpriteManager>(services, "colorSpriteList", colors);
            GameObject decoration = Wire.Go("BucketDecoration", root);
            Wire.Add<SpriteRenderer>(decoration);
            Wire.Add<BucketDecoration>(decoration);

            // The FriendTouch object starts inactive and is given both to PipiFriendManager and to
            // BoosterPrefabs.FriendPlaces, so both work on the same object.
            GameObject friends = Wire.Go("PipiFriendManager", root);
            GameObject touch = Wire.Go("FriendTouch", friends, active: false);
            Wire.Add<PipiFriendManager>(friends, "_haloParticle", Wire.Add<ParticleSystem>(Wire.Go("Halo", friends, active: false)), "_touchGameobject", touch);
            BoosterPrefabs.FriendPlaces(friends, touch);

            GameObject cutScenes = Wire.Go("CutScenes", root);
            // The Start, Win, Lose and Surrender cut scenes are children of the manager's object;
            // only the manager is kept and passed to GamePlayScene.
            PlaySceneCutSceneManager cutSceneManager = Wire.Add<PlaySceneCutSceneManager>(cutScenes);
            Wire.Add<GameStartCutScene>(Wire.Go("Start", cutScenes));
            Wire.Add<GameWinCutScene>(Wire.Go("Win", cutScenes));
            Wire.Add<GameLoseCutScene>(Wire.Go("Lose", cutScenes));
            Wire.Add<GameSurrenderCutScene>(Wire.Go("Surrender", cutScenes));

            // The field names are passed as strings, so they are matched by spelling and not
            // checked by the compiler; the values are the objects built above.
            Wire.Add<GamePlayScene>(root,
                "EventSystem", eventSystem, "_gameLevel", gameLevel, "_bubbleMananger", bubbleManager,
                "_playSceneUI", playSceneUi, "_levelModifyManager", levelModify, "_objectRoot", objectRoot,
                "_bubbleFinder", finder, "_levelScroll", scroll, "_cutSceneManager", cutSceneManager,
                "_envCollider", env, "_levelTransform", levelTransform, "_gamePlayServices", services,
                "_bubbleShooter", shooter, "_randomBubbleManager", random, "_inventoryBar", inventory,
                "_mainCamera", camera, "_bubbleTracker", tracker, "_spriteManager", sprites,
                "_bubbleFountain", fountain, "_comboTracker", combo, "_scoreManager", score,
                "_canvasRoot", canvas, "_background", background, "_bubbleTimerManager", timers,
                "_playerActor", player, "_pipiActor", pipi);
            // Activated only now, after GamePlayScene and every component beneath it have their
            // references.
            root.SetActive(true);
        }

        /// <summary>
        /// Scrolled object → rotation body → bubble grid, plus the roots for hanging bubbles,
        /// effects, the mode target and particles, and the holder of hidden bubbles.
        /// </summary>
        private static LevelTransform BuildLevel(GameObject root, out Transform disabledHolder, out GameObject translate)
        {
            // Level holds Translate, which holds the Rotation body, which holds the bubble grid
            // and Target. HangRoot, EffectRoot and ParticleRoot sit directly under Level, so they
            // do not follow the translation or rotation.
            GameObject level = Wire.Go("Level", root);
            translate = Wire.Go("Translate", level);
            GameObject rotation = Wire.Go("Rotation", translate);
            // Child colliders attach to this kinematic body. Full kinematic contacts let it report
            // contacts against other kinematic bodies, such as the wall body, and against static
            // colliders, which a kinematic body otherwise does not.
            Rigidbody2D body = Wire.Add<Rigidbody2D>(rotation);
            body.isKinematic = true;
            body.useFullKinematicContacts = true;
            GameObject bubbles = Wire.Go("Bubbles", rotation);
            GameObject hang = Wire.Go("HangRoot", level);
            GameObject effect = Wire.Go("EffectRoot", level);
            GameObject target = Wire.Go("Target", rotation);
            GameObject particle = Wire.Go("ParticleRoot", level);
            // The holder is inactive, so any bubble moved under it is inactive in the hierarchy
            // while it stays there.
            disabledHolder = Wire.Go("DisabledBubbles", level, active: false).transform;
            return Wire.Add<LevelTransform>(level,
                "_rotationlRigidBody", body, "_rotationObjectTr", rotation.transform, "_translateObject", translate,
                "_bubblesObjectTr", bubbles.transform, "_hangRoot", hang, "_effectRoot", effect,
                "_targetObject", target, "_particleRoot", particle);
        }

        private static EnvColliderManager BuildWalls(GameObject parent)
        {
            GameObject envGo = Wire.Go("EnvCollider", parent);
            // The wall and trigger colliders are children of this kinematic body and move with it.
            Rigidbody2D body = Wire.Add<Rigidbody2D>(envGo);
            body.isKinematic = true;
            // One material with bounciness 1 is shared by all three walls, so a bubble rebounds
            // elastically; whether the roof counts as bouncing is set by its canBounce flag, false
            // here.
            var bounce = new PhysicsMaterial2D { bounciness = 1f };
            // Builds one wall tagged Wall: an edge collider, the WallEntity that describes it, and
            // a WallColliderProxy pointing back at that entity.
            WallEntity Wall(string name, EntityType.WallType type, bool canBounce)
            {
                GameObject go = Wire.Go(name, envGo, "Wall");
                EdgeCollider2D edge = Wire.Add<EdgeCollider2D>(go);
                edge.sharedMaterial = bounce;
                WallEntity wall = Wire.Add<WallEntity>(go, "_wallType", type, "_canBounce", canBounce,
                    "_edgeCollider2D", edge);
                Wire.Add<WallColliderProxy>(go, "_Entity", wall);
                return wall;
            }
            // Triggers are plain untagged edge colliders with no entity component.
            EdgeCollider2D Trigger(string name)
            {
                EdgeCollider2D edge = Wire.Add<EdgeCollider2D>(Wire.Go(name, envGo));
                edge.isTrigger = true;
                return edge;
            }
            return Wire.Add<EnvColliderManager>(envGo,
                "leftWall", Wall("LeftWall", EntityType.WallType.Left, true),
                "rightWall", Wall("RightWall", EntityType.WallType.Right, true),
                "topWall", Wall("TopWall", EntityType.WallType.Roof, false),
                "leftTrigger", Trigger("LeftTrigger"), "rightTrigger", Trigger("RightTrigger"),
                "topTrigger", Trigger("TopTrigger"), "bottomTrigger", Trigger("BottomTrigger"),
                "levelBottomTrigger", Trigger("LevelBottomTrigger"));
        }

        /// <summary>
        /// Four buckets across the bottom of the frame, each a sprite with a trigger.
        /// </summary>
        private static void BuildBuckets(GameObject root)
        {
            GameObject managerGo = Wire.Go("Collectors", root, "collectors");
            GameObject indicator = Wire.Go("ScoreIndicator", managerGo, active: false);
            // The score indicator starts inactive; the manager gets it with a max timeout of 5.
            BubbleCollectorManager manager = Wire.Add<BubbleCollectorManager>(managerGo, "ScoreIndicator", indicator, "scoreIndicatorMaxTimeout", 5);
            // The outer buckets score 10 and the two middle ones 20.
            int[] scores = { 10, 20, 20, 10 };
            // Four buckets share 5.625 units, so each is 1.40625 wide.
            const float width = 5.625f / 4f;
            for (int i = 0; i < scores.Length; i++)
            {
                GameObject bucket = Wire.Go("Bucket" + (i + 1), managerGo);
                // x = (i - 1.5) × width centers the row on 0: i = 0 gives -2.109375, i = 3 gives
                // 2.109375, and neighbouring buckets touch. A y of 0.4 with a height of 0.8 puts
                // each bucket's bottom edge at y 0.
                bucket.transform.localPosition = new Vector3((i - 1.5f) * width, 0.4f, 0);
                Wire.Add<SpriteRenderer>(bucket).sprite = Art.Sprite(width, 0.8f);
                BoxCollider2D trigger = Wire.Add<BoxCollider2D>(bucket);
                trigger.size = new Vector2(width, 0.8f);
                trigger.isTrigger = true;
                GameObject spawn = Wire.Go("ScorePoint", bucket);
                // 0.6 above the bucket's center, which is 0.2 above its top edge.
                spawn.transform.localPosition = new Vector3(0, 0.6f, 0);
                Wire.Add<BubbleCollector>(bucket, "_collectorManager", manager, "_scoreSpawnPoint", spawn,
                    "_baseScore", scores[i], "_multiply", 1, "_indicatorScore", Wire.Add<TextMeshPro>(Wire.Go("Score", bucket)));
            }
        }

        /// <summary>
        /// The shooter with the aim indicator, the turret (input collider on its own layer, the
        /// EventTrigger wired to its pointer methods, a 1.2-unit Spine body) and the turret slot;
        /// the loader mascot beside it holds the second slot.
        /// </summary>
        private static BubbleShooterManager BuildShooter(GameObject root, out PipiActorAnimatorEntity pipi)
        {
            GameObject shooterGo = Wire.Go("BubbleShooter", root);
            GameObject indicatorGo = Wire.Go("ShooterIndicator", shooterGo);
            ShooterIndicator indicator = Wire.Add<ShooterIndicator>(indicatorGo);
            // The indicator's mask covers attached bubbles and bit 0, Unity's Default layer, and
            // leaves out ammo and hanging bubbles.
            indicator.layerMask = (1 << BubbleLayer.m_attachedLayerIndex) | (1 << 0);
            indicator.gap = 0.4f;
            Wire.Add<ShooterIndicatorDrawer>(indicatorGo);

            GameObject turretGo = Wire.Go("Turret", shooterGo);
            // Placed on TurretLayer, matching the eventMask of the camera's Physics2DRaycaster.
            turretGo.layer = TurretLayer;
            GameObject rotater = Wire.Go("Rotater", turretGo);
            GameObject spineGo = Wire.Go("TurretSpine", rotater);
            // The mesh bounds and the TurretBounds box below are both 1.2 by 1.2, so the drawn
            // body and its box match.
            Wire.Add<MeshRenderer>(spineGo).localBounds = new Bounds(Vector3.zero, new Vector3(1.2f, 1.2f, 0));
            SkeletonAnimation spine = Wire.Add<SkeletonAnimation>(spineGo);
            // The skeleton data defines a 0.3-second "shoot" animation, the same name passed to
            // the turret as _shootAnim.
            spine.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>().SetAnimation("shoot", 0.3f);
            GameObject boundsGo = Wire.Go("TurretBounds", turretGo);
            // On the ignore layer, which collides with none of the bubble layers, so shots are not
            // stopped by the turret's own box.
            boundsGo.layer = BubbleLayer.m_ignoreLayerIndex;
            BoxCollider2D bounds = Wire.Add<BoxCollider2D>(boundsGo);
            bounds.size = new Vector2(1.2f, 1.2f);
            BubbleTurret turret = Wire.Add<BubbleTurret>(turretGo, "_rotater", rotater, "_shootSpeed", 15f,
                "_turretSpine", spine, "_shootAnim", "shoot", "_boundsCollider", bounds);
            EventTrigger trigger = Wire.Add<EventTrigger>(turretGo);
            // Adds one EventTrigger entry whose persistent listener calls the named turret method;
            // Drag is routed to OnPointerMove.
            void Entry(EventTriggerType id, string method)
            {
                var entry = new EventTrigger.Entry { eventID = id };
                entry.callback.AddPersistentListener(turret, method);
                trigger.triggers.Add(entry);
            }
            Entry(EventTriggerType.PointerDown, "OnPointerDown");
            Entry(EventTriggerType.Drag, "OnPointerMove");
            Entry(EventTriggerType.PointerUp, "OnPointerUp");

            GameObject turretSlotGo = Wire.Go("TurretSlot", turretGo);
            // The slot is marked First and uses its own object as the position mark.
            TurretBubbleSlot turretSlot = Wire.Add<TurretBubbleSlot>(turretSlotGo, "_order", BubbleSlotName.First, "m_positionMark", turretSlotGo);

            // The queue count starts hidden, left of and below the shooter.
            GameObject queueGo = Wire.Go("QueueCount", shooterGo, active: false);
            queueGo.transform.localPosition = new Vector3(-1.2f, -0.4f, 0);
            UIBubbleQueueCount queue = Wire.Add<UIBubbleQueueCount>(queueGo,
                "_animation", Wire.Add<Animation>(queueGo), "_queueCountText", Wire.Add<TextMeshPro>(Wire.Go("Count", queueGo)));

            // The parent is the scene root, so the mascot is a sibling of BubbleShooter, not a
            // child of it.
            GameObject pipiGo = Wire.Go("PipiActor", shooterGo.transform.parent.gameObject);
            pipiGo.transform.localPosition = new Vector3(-1.3f, 1.2f, 0);
            Animator animator = Wire.Add<Animator>(pipiGo);
            // The HasBubble bool switches Idle to Ready when true and switches Ready back to Idle
            // when false.
            animator.DefineState("Idle", 1f, true);
            animator.DefineState("Ready", 1f, true);
            animator.DefineTransition("Idle", "Ready", "HasBubble", true);
            animator.DefineTransition("Ready", "Idle", "HasBubble", false);
            GameObject pipiSlotGo = Wire.Go("PipiSlot", pipiGo);
            // The two slots point at each other: the pipi slot targets the turret slot here, and
            // the turret slot points back at the end. The mascot needs its slot when it is added,
            // so the slot's m_pipiActor can only be set afterwards.
            PipiBubbleSlot pipiSlot = Wire.Add<PipiBubbleSlot>(pipiSlotGo, "m_positionMark", pipiSlotGo, "m_targetBubbleSlot", turretSlot);
            pipi = Wire.Add<PipiActorAnimatorEntity>(pipiGo, "m_animator", animator, "_bubbleSlot", pipiSlot);
            pipiSlot.m_pipiActor = pipi;
            turretSlot.m_targetBubbleSlot = pipiSlot;

            // The angle clamp is 80 and the ammo switch takes 0.3; the queue count and turret
            // built above are handed in.
            BubbleShooterManager shooter = Wire.Add<BubbleShooterManager>(shooterGo,
                "shooterIndicator", indicator, "angleClamp", 80f, "_ammoSwitchDuration", 0.3f,
                "_uiQueueCount", queue, "_bubbleTurret", turret);
            return shooter;
        }

        /// <summary>
        /// The screen canvas with the top and bottom bars (tagged barUp/barDown), the top bar's
        /// score, star progress and target widgets, the combo banner and the inventory bar.
        /// </summary>
        private static GameObject BuildUi(GameObject root, out TopBar topBar, out PlaySceneInventory inventory)
        {
            GameObject canvasGo = Wire.Go("Canvas", root);
            Wire.Add<RectTransform>(canvasGo);
            Canvas canvas = Wire.Add<Canvas>(canvasGo);
            Wire.Add<CanvasScaler>(canvasGo);
            Wire.Add<GraphicRaycaster>(canvasGo);
            GameObject barUp = Wire.Go("BarUp", canvasGo, "barUp");
            Wire.Add<RectTransform>(barUp);
            GameObject barDown = Wire.Go("BarDown", canvasGo, "barDown");
            Wire.Add<RectTransform>(barDown);

            GameObject topGo = Wire.Go("TopBar", barUp);
            GameObject scoreGo = Wire.Go("Score", topGo);
            UIScore score = Wire.Add<UIScore>(scoreGo, "scoreText", Wire.Add<TextMeshProUGUI>(scoreGo), "_animation", Wire.Add<Animation>(scoreGo));
            GameObject progressGo = Wire.Go("Progress", topGo);
            // Three stars with indices 0 to 2, each with a toggle and a star icon child; the array
            // is handed to the progress bar.
            var stars = new StarProgressBarStar[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject starGo = Wire.Go("Star" + (i + 1), progressGo);
                Wire.Add<RectTransform>(starGo);
                stars[i] = Wire.Add<StarProgressBarStar>(starGo, "_index", i,
                    "imageToggle", Wire.Add<Toggle>(Wire.Go("Toggle", starGo)), "_starGameObject", Wire.Go("StarIcon", starGo));
            }
            GameObject maskGo = Wire.Go("Mask", progressGo);
            UIProgressBar progress = Wire.Add<UIProgressBar>(progressGo,
                "_mask", Wire.Add<StarProgressBarMask>(maskGo, "_maskImage", Wire.Add<Image>(maskGo)),
                "_stars", stars, "_barRect", Wire.Add<RectTransform>(progressGo));
            GameObject targetGo = Wire.Go("Target", topGo);
            UIGameTarget target = Wire.Add<UIGameTarget>(targetGo, "_gameTypeIcon", Wire.Add<Image>(Wire.Go("Icon", targetGo)),
                "_text", Wire.Add<TextMeshProUGUI>(Wire.Go("Text", targetGo)), "_animation", Wire.Add<Animation>(targetGo));
            // One sprite per game type: classic, hit, save and wheel.
            target.gameTypeSpriteClassic = Art.Sprite();
            target.gameTypeSpriteHit = Art.Sprite();
            target.gameTypeSpriteSave = Art.Sprite();
            target.gameTypeSpriteWheel = Art.Sprite();
            topBar = Wire.Add<TopBar>(topGo, "_labelScore", score, "_progressBar", progress, "_target", target);

            // The combo banner is a world-space sprite under the scene root, not a canvas child,
            // placed at (2, 6).
            GameObject comboGo = Wire.Go("Combo", root);
            comboGo.transform.localPosition = new Vector3(2f, 6f, 0);
            SpriteRenderer comboSprite = Wire.Add<SpriteRenderer>(comboGo);
            comboSprite.sprite = Art.Sprite(1.5f, 0.6f);
            Wire.Add<UICombo>(comboGo, "comboLabel", Wire.Add<TextMeshPro>(Wire.Go("Label", comboGo)),
                "comboSpriteRender", comboSprite, "_animation", Wire.Add<Animation>(comboGo));

            GameObject inventoryGo = Wire.Go("Inventory", barDown);
            // The highlight root sits under the canvas itself, outside the inventory, and is
            // tagged HighLightRoot.
            GameObject highlight = Wire.Go("HighlightRoot", canvasGo, "HighLightRoot");
            // Order matters: the slot created for item i becomes child i of Inventory and takes
            // slotX[i] below, and button i is paired with item i.
            var items = new[]
            {
                InventoryItemType.Name.LavaBubble, InventoryItemType.Name.RainbowBuble, InventoryItemType.Name.FireBubble,
                InventoryItemType.Name.BombBubble, InventoryItemType.Name.MagicBottle
            };
            var itemButtons = new List<Button>();
            var itemComponents = new List<InventoryItem>();
            foreach (InventoryItemType.Name type in items)
            {
                GameObject slot = Wire.Go(type + "Slot", inventoryGo);
                GameObject itemGo = Wire.Go(type + "Item", slot);
                Button button = Wire.Add<Button>(itemGo);
                itemButtons.Add(button);
                itemComponents.Add(Wire.Add<InventoryItem>(itemGo, "_type", type,
                    "_backgroundImage", Wire.Add<Image>(itemGo), "_itemImage", Wire.Add<Image>(Wire.Go("Icon", itemGo)),
                    "_lockBgSprite", Art.Sprite(), "_normalBgSprite", Art.Sprite(),
                    "_countText", Wire.Add<TextMeshProUGUI>(Wire.Go("Count", itemGo)),
                    "_countImageBg", Wire.Add<Image>(Wire.Go("CountBg", itemGo)), "button", button,
                    "_blockImage", Wire.Add<Image>(Wire.Go("Block", itemGo, active: false))));
            }
            inventory = Wire.Add<PlaySceneInventory>(inventoryGo, "_highlightRoot", highlight,
                "canvasGroup", Wire.Add<CanvasGroup>(inventoryGo), "_thisCanvas", canvas);
            // Each button's click calls OnInventoryItemClick on the inventory, with that button's
            // own InventoryItem as the argument.
            for (int i = 0; i < itemButtons.Count; i++)
            {
                itemButtons[i].onClick.AddPersistentListener(inventory, "OnInventoryItemClick", itemComponents[i]);
            }
            // This runs after all canvas children exist: every object under the canvas, inactive
            // ones included, gets a RectTransform, which the casts below depend on.
            foreach (Transform t in canvasGo.GetComponentsInChildren<Transform>(true))
            {
                Wire.Add<RectTransform>(t.gameObject);
            }
            ((RectTransform)barUp.transform).anchoredPosition = new Vector2(0f, 590f);
            ((RectTransform)barDown.transform).anchoredPosition = new Vector2(0f, -590f);
            // Five x positions for the five slots: three on the left at -310, -210 and -110, and
            // two on the right at 210 and 310, leaving a gap between -110 and 210.
            float[] slotX = { -310f, -210f, -110f, 210f, 310f };
            for (int i = 0; i < items.Length; i++)
            {
                ((RectTransform)inventoryGo.transform.GetChild(i)).anchoredPosition = new Vector2(slotX[i], 0f);
            }
            // Only Graphics on an object that also has a Button stay raycast targets. Each item's
            // background Image does, while icons, counts, the block image and text labels do not.
            foreach (Graphic graphic in canvasGo.GetComponentsInChildren<Graphic>(true))
            {
                graphic.raycastTarget = graphic.GetComponent<Button>() != null;
            }
            return canvasGo;
        }
    }
}
