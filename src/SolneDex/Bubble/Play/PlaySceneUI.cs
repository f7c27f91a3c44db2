/*
 * Lays out the bubble play scene to fit the current screen shape, and drives the score and star
 * display in the top bar. After setup it listens for level-load and game-start events. When
 * landscape rotation is possible, it also checks the screen every frame, and a flip between
 * portrait and landscape runs StartLayout. The layout coroutine sizes the camera and gameFrame,
 * then the bars, canvas scaler and background. It waits a frame, then lays out the bucket,
 * shooter, play area and gadage region from those results. Autorotation stays off while a layout
 * runs and is restored when it ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
namespace SolneDex.Bubble.Play
{
    public class PlaySceneUI : BaseGameService
    {
        GamePlayScene playScene;

        /// <summary>
        /// True when the screen was last seen as portrait, with a square screen counted as
        /// portrait; only a change in this value starts a layout.
        /// </summary>
        bool lastOrientationPort;

        /// <summary>
        /// OnFinishSetup replaces both bar transforms with the objects tagged barUp and barDown,
        /// whatever the inspector set.
        /// </summary>
        [SerializeField]
        private RectTransform barUpObjectRt;

        [SerializeField]
        private RectTransform barDownObjectRt;

        /// <summary>
        /// Set in OnFinishSetup when landscape autorotation is allowed and an accelerometer exists.
        /// It decides whether orientation is polled and whether landscape autorotation comes back
        /// after a layout.
        /// </summary>
        bool hasLandOrientation = false;
		private Rect _gameFrame;

        [SerializeField]
        private TopBar _topBar;

        /// <summary>
        /// Camera size captured by UpdateAspect before layoutGameCamera resizes the camera;
        /// LayoutBackground reads the width.
        /// </summary>
        private float _cameraWidth;
        private float _cameraHeight;
        private float designAspect;
        // the design height
        public readonly float cameraDesignHeight = 10f;
        /// <summary>
        /// Both clamp bounds are 9/16, so UpdateAspect always yields 0.5625, making the game frame
        /// 5.625 wide for the 10-unit design height.
        /// </summary>
        private readonly float maxAspect = 9f / 16f;
        private readonly float minAspect = 9f / 16f;
        /// <summary>
        /// World-unit heights; updateCameraInfo takes three quarters of the top bar and the whole
        /// bottom bar off the design height.
        /// </summary>
        public float topBarHeight = 0.2f;

        // in baobao cases,screen height was not enough
        public float bottomBarHeight = 0.3f;

        /// <summary>
        /// 屏幕游戏可视区域矩形，以相机底部中心为坐标原点
        /// </summary>
        public Rect gameFrame
        {
            get
            {
                return _gameFrame;
            }
        }

        public bool IsLayouting
        {
            get;
            private set;
        }

        public TopBar topBar
        {
            get
            {
                return _topBar;
            }
        }

        public UIScore uiLabelScore
        {
            get
            {
                return topBar.labelScore;
            }
        }
        public Widget.UIProgressBar uiProgressBar
        {
            get
            {
                return topBar.progressBar;
            }
        }
        public UIGameTarget uiTarget
        {
            get
            {
                return topBar.target;
            }
        }
        public int bubbleCountDefault
        {
            get;
            protected set;
        }

        public void updateCameraInfo()
        {
            updateCameraInfo(getCamera());
        }
        /// <summary>
        /// 根据当前机型的分辨率比和设计分辨率比 ,调整相机的Orth Size。
        /// </summary>
        public void updateCameraInfo(Camera camera)
        {
            // With the defaults, the frame is 10 - 0.15 - 0.3 = 9.55 high and, after UpdateAspect,
            // 5.625 wide, from x -2.8125 to 2.8125. Portrait or square screens get size 5 at y
            // 4.7, so the view runs from -0.3 to 9.7 and the bottom bar sits below the frame.
            // Landscape gets size 4.775 at y 4.775, matching the frame exactly. Before
            // UpdateAspect runs, designAspect is 0 and the frame has zero width.
            float screenAspect = (float)Screen.width / Screen.height;

            bool isPortraitOrSquare = screenAspect <= 1;

            // 计算GameFrame

            float gameFrameHeight = cameraDesignHeight - topBarHeight * 0.75f - bottomBarHeight;

            float newWidth = cameraDesignHeight * designAspect;

            float newZ = camera.transform.localPosition.z;


            // sense bottom bar height and layout game frame

            if (isPortraitOrSquare)
            {

                camera.orthographicSize = cameraDesignHeight / 2f;
                camera.transform.localPosition = new Vector3(0, cameraDesignHeight / 2f - bottomBarHeight, newZ);

            }
            else
            {
                camera.orthographicSize = gameFrameHeight / 2f;
                camera.transform.localPosition = new Vector3(0, gameFrameHeight / 2f, newZ);
            }

            _gameFrame = new Rect(-newWidth / 2f, 0, newWidth, gameFrameHeight);


        }
        /// <summary>
        /// Runs no layout itself; a layout starts from the orientation poll or an outside
        /// StartLayout call. Both tagged bar objects must exist, since their components are fetched
        /// with no null check.
        /// </summary>
        public override void OnFinishSetup()
        {
            playScene = GamePlayScene.Instance;
            if ((Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight) && SystemInfo.supportsAccelerometer)
            {
                hasLandOrientation = true;
            }
            else
            {
                hasLandOrientation = false;
            }

            if (Screen.width > Screen.height)
            {
                lastOrientationPort = false;
            }
            else
            {
                lastOrientationPort = true;
            }

            barUpObjectRt = GameObject.FindGameObjectWithTag("barUp").GetComponent<RectTransform>();
            barDownObjectRt = GameObject.FindGameObjectWithTag("barDown").GetComponent<RectTransform>();

            if (hasLandOrientation)
            {
                StartCoroutine(_CheckScreenRotation());
            }

            this.OnEvent<OnLevelLoadedEvent>().Subscribe(OnLevelLoaded);
            this.OnEvent<OnGameStartEvent>().Subscribe(OnGameStart);

            base.OnFinishSetup();
        }

        /// <summary>
        /// Clears the progress bar and animates the score label back to zero.
        /// </summary>
        void OnGameStart(OnGameStartEvent e)
        {
            this.uiProgressBar.ResetProgress();
            this.uiLabelScore.SetScore(0, anim: true);
        }

        /// <summary>
        /// Records the level's stock bubble count as the default, then sets the star thresholds for
        /// the new level.
        /// </summary>
        void OnLevelLoaded(OnLevelLoadedEvent e)
        {
            bubbleCountDefault = playScene.bubbleTracker.stockBubbleCount;
            SetScoreTarget();
        }

        /// <summary>
        /// Stars 0 to 2 take their thresholds from the level's starLevel entries, and the bar is
        /// asked to redraw after the handler is attached.
        /// </summary>
        void SetScoreTarget()
        {
            uiProgressBar.ProgressValue = 0;
            uiProgressBar.SetStarValue(2, PlaySceneSettings.Instance.levelDefinition.starLevel[2]);
            uiProgressBar.SetStarValue(1, PlaySceneSettings.Instance.levelDefinition.starLevel[1]);
            uiProgressBar.SetStarValue(0, PlaySceneSettings.Instance.levelDefinition.starLevel[0]);
            uiProgressBar.OnStarStateChangedEvent += OnProgressStarChange;

            uiProgressBar.RequestUpdate();
        }

        /// <summary>
        /// Only a star turning on gets an effect. It is spawned under the effect root at local zero
        /// and flies from one unit above the shooter to the star's world position.
        /// </summary>
        void OnProgressStarChange(Widget.StarProgressBarStar star, bool state)
        {
            if (state == false)
            {
                return;
            }
            GetStarBubbleVisualEffect fx = playScene.prefabFactory.SpawnEntity<GetStarBubbleVisualEffect>(EntityType.Type.VisualEffect_Get_Star);
            fx.transform.SetParent(playScene.levelTransform.effectRoot.transform, false);
            fx.transform.localPosition = Vector3.zero;
            fx.m_targetPosition = star.m_starGameObject.transform.position;
            fx.m_targetStar = star;
            Vector3 fromP = playScene.bubbleShooter.transform.position;
            fromP.y += 1f;
            fx.m_fromPosition = fromP;

            fx.TriggerEffect();

        }
        /// <summary>
        /// Checks orientation once per frame while this component runs; yielding first skips the
        /// frame in which the check started.
        /// </summary>
        IEnumerator _CheckScreenRotation()
        {
            while (true)
            {
                yield return null;
                DetectScreenOrientation();
            }
        }
        private void DetectScreenOrientation()
        {

            bool isPortWhenThisFrame;

            if (Screen.width > Screen.height)
            {
                isPortWhenThisFrame = false;
            }
            else
            {
                isPortWhenThisFrame = true;
            }

            // On a flip, all autorotation is switched off right after the layout starts, so the
            // screen cannot rotate again until _startLayout turns it back on.
            if (isPortWhenThisFrame != lastOrientationPort)
            {

                lastOrientationPort = isPortWhenThisFrame;
                StartLayout();

                Screen.autorotateToPortrait = false;
                Screen.autorotateToPortraitUpsideDown = false;
                Screen.autorotateToLandscapeLeft = false;
                Screen.autorotateToLandscapeRight = false;
            }
        }

        /// <summary>
        /// 开始UI放置流程
        /// </summary>
        public void StartLayout()
        {
            // The guard reads the scene's IsInSceneLayout, not this class's IsLayouting;
            // IsLayouting is set here and cleared at the end of _startLayout.
            if (playScene.IsInSceneLayout)
            {
                Debug.LogError("layout is running");
                return;
            }
            DebugUtils.Log("start layout");
            IsLayouting = true;

            StartCoroutine(_startLayout());

        }


        /// <summary>
        /// Runs after layoutGameCamera so gameFrame is current. The rect keeps the frame's left
        /// edge and y origin, grows 0.5 upward and takes the camera width, so any change in width
        /// happens on the right side.
        /// </summary>
        private void LayoutBackground()
        {
            Rect rect = gameFrame;
            rect.height += 0.5f;
            rect.width = _cameraWidth;
            Publish(new OnSetupGamePlayBackgroundEvent()
            {
                region = rect
            });
        }


        /// <summary>
        /// 布局相机 可视区域
        /// </summary>
        void layoutGameCamera()
        {
            this.playScene.playSceneUI.updateCameraInfo(getCamera());
        }

        void calcTopDownBarHeight()
        {

        }

        /// <summary>
        /// 布局东门球投放区
        /// </summary>
        void LayoutGadageRegion()
        {

            // The region lies between collector and turret: its bottom is 0.75 above the
            // collector's top and its top is 0.45 above the turret's top. Example: a collector top
            // of 1 and a turret top of 3 give a bottom of 1.75, a height of 1.7 and a top of 3.45.
            // The width comes from the play area, so UpdatePlayArea must run first.
            BubbleCollectorManagerBase collector = playScene.bubbleCollector;
            Bounds collectorBounds = collector.getBoundsWorld();
            BubbleShooterManager shooter = playScene.bubbleShooter;
            Bounds shooterBounds = shooter.m_bubbleTurret.GetWorldBounds();
            Rect rect = new Rect();
            rect.height = shooterBounds.max.y + 0.2f + 0.25f - (collectorBounds.max.y + 0.5f + 0.25f);

            rect.width = this.playScene.gameLevel.m_playArea.width;

            float y = collectorBounds.max.y + 0.5f + 0.25f + rect.height / 2;
            rect.center = new Vector2(this.gameFrame.center.x, y);

            Publish(new OnSetupGadageRegionEvent()
            {
                region = rect
            });
        }

        void LayoutTopBottomBar()
        {
            if (Screen.width > Screen.height)
            {
                return;
            }

            // Reads the size set by layoutGameCamera, so this must run after it; only the bar
            // heights change.
            float visibleHeight = getCamera().orthographicSize * 2;

            // Turns world heights into canvas units as a fraction of the visible height. With a height
            // of 10, the top bar gets 2% of DESIGN_HEIGHT and the bottom bar 3%.
            float upBoundsWorldCameraLocalHeight = GameSettings.DESIGN_HEIGHT * (topBarHeight / visibleHeight);
            float downBoundsWorldCameraLocalHeight = GameSettings.DESIGN_HEIGHT * (bottomBarHeight / visibleHeight);

            barUpObjectRt.sizeDelta = new Vector2(barUpObjectRt.sizeDelta.x, upBoundsWorldCameraLocalHeight);
            barDownObjectRt.sizeDelta = new Vector2(barDownObjectRt.sizeDelta.x, downBoundsWorldCameraLocalHeight);
        }

        void RebuiltUiCanvas()
        {
            var canvas = playScene.canvasRoot;
            LayoutRebuilder.MarkLayoutForRebuild(canvas.GetComponent<RectTransform>());
        }

        void updateUICanvasScaler()
        {
            var canvas = playScene.canvasRoot;
            var cam = getCamera();
            CanvasScaler scalar = canvas.GetComponent<CanvasScaler>();

            // The reference long side is always DESIGN_HEIGHT, and the short side follows the
            // camera aspect. Aspect 0.5 gives (DESIGN_HEIGHT/2, DESIGN_HEIGHT); aspect 2 gives
            // (DESIGN_HEIGHT, DESIGN_HEIGHT/2).
            float panelLongSideLen = GameSettings.DESIGN_HEIGHT;
            float panelShortSideLen = cam.aspect > 1 ? panelLongSideLen / cam.aspect : panelLongSideLen * cam.aspect;
            if (cam.aspect > 1)
            {
                scalar.referenceResolution = new Vector2(panelLongSideLen, panelShortSideLen);
            }
            else
            {
                scalar.referenceResolution = new Vector2(panelShortSideLen, panelLongSideLen);
            }
        }

        void updateBarVisiblity()
        {
            // Here a square screen counts as landscape and hides both bars, whereas the
            // orientation poll treats it as portrait.
            bool isPortMode = (Screen.height > Screen.width);

            if (barUpObjectRt == null || barDownObjectRt == null)
            {
                Debug.LogError("can not find barUp or barDown");
                return;
            }
            if (isPortMode == false)
            {
                barUpObjectRt.gameObject.SetActive(false);
                barDownObjectRt.gameObject.SetActive(false);
            }
            else
            {
                barUpObjectRt.gameObject.SetActive(true);
                barDownObjectRt.gameObject.SetActive(true);
            }
        }

        void layoutBucket()
        {
            BubbleCollectorManagerBase bucketManager = playScene.bubbleCollector;
            bucketManager.DoLayout();
        }
        /// <summary>
        /// 设置波波枪的可视区域
        /// </summary>
        void LayoutShooter()
        {
            BubbleShooterManager shooterManaver = playScene.bubbleShooter;
            shooterManaver.DoLayout();
        }

        Camera getCamera()
        {
            return playScene.mainCamera;
        }


        /// <summary>
        /// 更新游戏区域也就是游戏内泡泡2d可见区域游戏区域，区别于游戏矩形frame，这个仅仅是在除了射击泡泡的区域
        /// </summary>
        void UpdatePlayArea()
        {
            // A play area that already has width is kept, so later layouts leave it unchanged. A
            // new one spans the game frame's full width, from the turret's top to the frame's top.
            if (playScene.gameLevel.m_playArea.width > 0)
            {
                return;
            }

            Rect playArea = new Rect();
            var shooter = playScene.bubbleShooter;
            Bounds shooterAreaBounds = shooter.m_bubbleTurret.GetWorldBounds();
            playArea.yMin = shooterAreaBounds.max.y;
            playArea.yMax = this.gameFrame.yMax;
            float playAreaWidth = this.gameFrame.width;
            playArea.xMin = this.gameFrame.center.x - playAreaWidth / 2f;
            playArea.xMax = this.gameFrame.center.x + playAreaWidth / 2f;

            playScene.gameLevel.UpdatePlayArea(ref playArea);
        }

        void UpdateAspect()
        {
            Camera camera = getCamera();
            _cameraHeight = camera.orthographicSize * 2;
            _cameraWidth = _cameraHeight * camera.aspect;
            float ratio = camera.aspect;
            designAspect = Mathf.Clamp(ratio, minAspect, maxAspect);

        }
        IEnumerator _startLayout()
        {

            UpdateAspect();
            calcTopDownBarHeight();

            layoutGameCamera();
            LayoutTopBottomBar();
            updateBarVisiblity();
            updateUICanvasScaler();
            LayoutBackground();
            RebuiltUiCanvas();

            // Waits one frame so the canvas rebuild and camera changes apply before the bucket and
            // shooter lay themselves out; the play area and gadage region then read their bounds.
            yield return null;

            layoutBucket();
            LayoutShooter();

            UpdatePlayArea();
            LayoutGadageRegion();

            IsLayouting = false;

            // Autorotation is restored only here, and landscape only when hasLandOrientation is
            // set.
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;

            if (hasLandOrientation)
            {
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = true;
            }

            Screen.orientation = ScreenOrientation.AutoRotation;

            // Tells listeners that gameFrame, the play area and the gadage region are now final.
            playScene.Publish(new OnSceneLayoutFinishEvent());

            DebugUtils.Log("layout Finish");


            yield break;
        }




        /// <summary>
        /// Editor drawing: the game frame in red, collector bounds in green in the collector's
        /// local space, turret bounds in cyan, and the play area in blue. Nothing is drawn until
        /// OnFinishSetup has set playScene.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (playScene == null)
                return;

            Gizmos.color = Color.red;
            GameUtil.DrawGizmosRect(gameFrame);

            Gizmos.color = Color.green;
            BubbleCollectorManagerBase collector = GameObject.FindGameObjectWithTag("collectors").GetComponent<BubbleCollectorManagerBase>();
            Bounds collectorBounds = collector.getBounds();
            Gizmos.matrix = collector.transform.localToWorldMatrix;
            GameUtil.DrawGizmosRect(collectorBounds);
            Gizmos.matrix = Matrix4x4.identity;

            Gizmos.color = Color.cyan;
            BubbleShooterManager shooter = playScene.bubbleShooter;
            if (shooter != null)
                GameUtil.DrawGizmosRect(shooter.m_bubbleTurret.GetWorldBounds());


            if (playScene.gameLevel != null)
            {
                Gizmos.color = Color.blue;
                GameUtil.DrawGizmosRect(playScene.gameLevel.m_playArea);
            }
        }

        /// <summary>
        /// The label and the progress bar both take the score manager's current score.
        /// </summary>
        public void UpdateBubbleScore()
        {
            uiLabelScore.SetScore(playScene.scoreManager.Score, anim: true);
            uiProgressBar.ProgressValue = playScene.scoreManager.Score;
        }
    }
}
