/*
 * Runs the main menu. Awake loads a background image from streaming assets and scales it to cover
 * the camera view. Setup publishes the UI and ready events, refreshes the Facebook button and
 * starts music. The play button loads the level scene with null settings, which LevelScene reads
 * as a menu entry. The banner follows the level scene's ad rule: it is hidden for ad-free players
 * or while the last unlocked level is at or below NONE_AD_LEVEL. PlaySceneEntrySettings carries a
 * level and its boosters into the game-play scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using SolneDex.Bubble.Audio;
using System;
namespace SolneDex.Bubble
{
    public class MenuScene : BaseScene
    {

        [SerializeField]
        private Text m_version;

        public GameObject EventSystem;

        [SerializeField]
        private Camera _mainCamera;
        public Camera mainCamera
        {
            get { return _mainCamera; }
        }

        [SerializeField]
        private GameObject _uiContentGO;
        [SerializeField]
        private GameObject _progressGO;

        /// <summary>
        /// Set in Awake; SetupBackground reads the camera through it.
        /// </summary>
        public static MenuScene Instance;

        public FacebookLoginBtn facebookLoginBtn;

        public float bottomOffset = 76f;

        private PlayerProfile playerProfile;

        public LevelManagerService levelManager
        {
            get { return LevelManagerService.Instance; }
        }

        [SerializeField]
        SpriteRenderer backgroundSprite;

        /// <summary>
        /// The background coroutine also activates the camera once the sprite is in place.
        /// </summary>
        private	void Awake ()
		{
		    Instance = this;            
            StartCoroutine(LoadBackground());
		}

        /// <summary>
        /// Polls the WWW request each frame, then builds a centre-pivot sprite from the whole
        /// texture, disposes the request, and scales and shows the sprite.
        /// </summary>
        private IEnumerator LoadBackground()
        {
            string path = GetBackgrondTextPath("menu_scene.jpg");
            WWW www = new WWW(path);
            while (!www.isDone)
            {
                yield return null;
            }
            Texture2D tex = www.texture;
            www.Dispose();
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            backgroundSprite.sprite = sprite;
            this.SetupBackground();
            this.mainCamera.gameObject.SetActive(true);
        }

        string GetBackgrondTextPath(string fileName)
        {
            string filePath = Path.Combine(Application.streamingAssetsPath, @"MainMenu");
            filePath = Path.Combine(filePath, fileName);
            if (Application.platform != RuntimePlatform.Android)
            {
                filePath = "file://" + filePath;
            }
            return filePath;
        }
        /// <summary>
        /// Replaces the progress object with the UI content 0.5 s after OnKernelLoaded.
        /// </summary>
        IEnumerator _OpenScene()
        {

            yield return new WaitForSeconds(0.5f);
            _uiContentGO.SetActive(true);
            _progressGO.SetActive(false);
        }

        public override void OnKernelLoaded()
        {
            StartCoroutine(_OpenScene());
        }


        public override SceneInfo.Type SceneType
        {
            get { return SceneInfo.Type.MainMenu; }
        }

        IEnumerator ShowLevelScene(float delay)
        {

            // Null settings tell LevelScene this is a menu entry, not a return from a game.
            SceneManagerService.Instance.LoadScene(SceneInfo.Type.Level, null, delay);

            yield break;
        }

        public void OnPlayBtnClicked()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            
                SceneManagerService sceneManager = SceneManagerService.Instance;
                // Repeat taps during a transition are ignored.
                if (sceneManager.IsInSceneTransition)
                {
                    return;
                }
                StartCoroutine(ShowLevelScene(0.5f));
            
        }

        public override void OnFinishPreSetupScene(SceneSettings settings)
        {

            playerProfile = UserProfileManager.Instance.GetPlayer();
            LevelManagerService levelManager = SingletonMonoBehavior<LevelManagerService>.Instance;
            int unLockLevelID = levelManager.getLastUnlockLevel();
            if (playerProfile.m_IsNoneAdsPlayer || unLockLevelID <= playerProfile.NONE_AD_LEVEL)
            {
                //hide banner ad
                AN_VungleAdProxy.hideBanner();
            }
            else
            {
                AN_VungleAdProxy.showBanner();
            }

            base.OnFinishPreSetupScene(settings);
        }


        /// <summary>
        /// Completes in one step and calls OnFinishSetupScene itself at the end, after scene-ready
        /// has been published.
        /// </summary>
        public override IEnumerator SetupSceneAsync()
        {
            this.Publish<OnSetupSceneUIEvent>(default(OnSetupSceneUIEvent), false, false);
            Debug.Log("Menu Scene, Setup Scene");
            facebookLoginBtn.updateFacebookBtn(FacebookManager.Instance.isLogin());

            mainCamera.enabled = true;
            ShowVersion();

            this.Publish<OnSceneReadyEvent>(default(OnSceneReadyEvent), false, false);

            AudioManager.Instance.PlayMusic(MusicType.Level);

            OnFinishSetupScene();
            yield break;
        }
        private void ShowVersion()
        {
            // Hides the parent of the version text, so the version is never displayed.
            m_version.transform.parent.gameObject.SetActive(false);
        }

        public void LoginFackbook()
        {

            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);

            FacebookManager.Instance.Connect();
        }

        /// <summary>
        /// Scales the sprite uniformly so it covers the whole view; the larger of the width and
        /// height ratios wins, so one axis may be cropped. For example, size 5 and aspect 0.5625
        /// give a 5.625 × 10 view, and a 10 × 10 sprite scales by max(0.5625, 1) = 1.
        /// </summary>
        private void SetupBackground()
        {
            Bounds bounds = backgroundSprite.sprite.bounds;

            float z = backgroundSprite.gameObject.transform.localPosition.z;
            Vector3 pos = new Vector3(0, 0, z);

            Camera mainCamera = Instance.mainCamera;
            float worldScreenWidth = mainCamera.orthographicSize * mainCamera.aspect * 2;
            float scaleWidth = worldScreenWidth / bounds.size.x;
            float worldScreenHeight = mainCamera.orthographicSize * 2;
            float scaleHeight = worldScreenHeight / bounds.size.y;
            float scale = Mathf.Max(scaleWidth, scaleHeight);

            backgroundSprite.gameObject.transform.localPosition = pos;
            backgroundSprite.gameObject.transform.localScale = new Vector3(scale, scale, 1f);
        }
    }

    /// <summary>
    /// Built by the start-game dialog and passed to the game-play scene. LevelScene appends the
    /// chosen boosters to PreGameBooster and reads LevelIndex to mark the first game.
    /// </summary>
    public class PlaySceneEntrySettings : SceneSettings
    {

        public int LevelIndex { get; set; }

        public LevelDefinition LevelDefinition { get; set; }

        public bool LevelIsLoading = false;

        public List<PreGameBoosterType> PreGameBooster = new List<PreGameBoosterType>();
    }
}
