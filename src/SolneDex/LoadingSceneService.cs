/*
 * Shows and hides a loading overlay placed under a serialized UI root, fading it in and out with
 * DOTween tweens on its CanvasGroup. The overlay is found again by the tag LoadingUI, so only one
 * is allowed at a time. ShowLoading may also put up banner and native ads, but only for players
 * who are not ad-free and have unlocked past their no-ad level. _haveNativeAd tells
 * DestroyLoadingUI whether to hide the native ad. inDestroy blocks both show and destroy while a
 * fade-out is running.
 */
using DG.Tweening;
using SolneDex;
using UnityEngine;
using UnityEngine.UI;
using SolneDex.Bubble;

namespace SolneDex
{
    public class LoadingSceneService : SystemService
    {

        /// <summary>
        /// True from the start of DestroyLoadingUI until its fade-out callback runs.
        /// </summary>
        bool inDestroy = false;

        [SerializeField]
        GameObject _uiRoot;
        Camera _uiCamera;
        GameObject _loadingPrefab;
        bool _haveNativeAd = false;
        void Awake()
        {
            // The prefab is loaded in Awake so it is ready when OnFinishSetup calls ShowLoading.
            _loadingPrefab = Resources.Load<GameObject>("prefabs/LoadingUI");
        }

        public override void OnFinishSetup()
        {
            inDestroy = false;
            _uiCamera = _uiRoot.GetComponentInChildren<Camera>();
            // Outside the main menu scene, the overlay appears at full speed with a zero-length
            // fade.
            if (SceneInfo.SceneTypeToName(SceneInfo.Type.MainMenu) != Application.loadedLevelName)
            {
                ShowLoading(0f);
            }
            Debug.Log("loadedLevelName " + Application.loadedLevelName);
            base.OnFinishSetup();
        }

        public bool IsShowLoadingUI()
        {
            // True only when an overlay exists and it is not fading out.
            return inDestroy == false && GameObject.FindGameObjectWithTag("LoadingUI") != null;
        }

        void setupNativeUI()
        {
            bool loaded = AN_VungleAdProxy.getNativeLoaded();
            bool haveBannerAd = AN_VungleAdProxy.getNativeWithBanner();
            // The banner shows when no native ad is loaded or when the native ad comes with a
            // banner. It is hidden only when a native ad is loaded without one.
            if (loaded)
            {
                if (haveBannerAd)
                {
                    AN_VungleAdProxy.showBanner();
                }
                else
                {
                    AN_VungleAdProxy.hideBanner();
                }
            }
            else
            {
                AN_VungleAdProxy.showBanner();
            }

            if (loaded)
            {
                float padY = 0;
                float scale = 5;
                float shiftY = (this.transform.position).y;
                if (haveBannerAd)
                {
                    padY = AN_VungleAdProxy.getNativeAdWithBannerOffset(shiftY, 0.9F, scale);
                }

                // pad y is -1 - 1. its not equal to unity window Y
                if (padY > 0)
                {
                    // Moves this object up by padY / 100 world units, so a padY of 20 gives +0.2.
                    // The native ad is then anchored 1.4 units below the new position.
                    Vector3 curPos = this.transform.position;
                    float tmpPadY = curPos.y + padY / 100f;
                    this.transform.position = new Vector2(curPos.x, tmpPadY);
                    shiftY = this.transform.position.y - 1.4F;
                }

                AN_VungleAdProxy.showNativeAdConvertCoord(shiftY, 0.9F, scale, 0f, false);
            }
            // Records whether a native ad was placed so that DestroyLoadingUI hides it.
            _haveNativeAd = loaded;
        }

        public void ShowLoading(float fadeinSpeed = 0.25f)
        {

            Debug.Log("ShowLoading inst id = " + GetInstanceID());
            var oldUi = GameObject.FindGameObjectWithTag("LoadingUI");
            // An existing overlay means one is already shown, so a second call only logs.
            if (oldUi != null)
            {
                Debug.LogError("Loading UI is show??");
                return;
            }

            if (inDestroy)
            {
                Debug.LogError("Loading UI is in destroy");
                return;
            }

            var levelService = SingletonMonoBehavior<SolneDex.Bubble.LevelManagerService>.Instance;
            var userService = SingletonMonoBehavior<SolneDex.Bubble.UserProfileManager>.Instance;
            // Ads go up only when both services exist, the player is not ad-free, and the last
            // unlocked level is above NONE_AD_LEVEL. Example: with NONE_AD_LEVEL 10, a last unlock
            // of 11 shows ads, while 10 does not.
            if (levelService != null && userService != null)
            {
                int lastUnlock = levelService.getLastUnlockLevel();
                var player = userService.GetPlayer();
                if (player != null && !player.m_IsNoneAdsPlayer
                    && lastUnlock > player.NONE_AD_LEVEL)
                {
                    setupNativeUI();
                }
            }

            var loadingUi = GameObject.Instantiate(_loadingPrefab);
            // Passing false keeps the prefab's local layout under the UI root.
            loadingUi.transform.SetParent(_uiRoot.transform, false);
            var canvasGroup = loadingUi.GetComponent<CanvasGroup>();
            // Starts fully transparent and tweens to opaque over fadeinSpeed seconds. The root is
            // activated so the overlay can be seen.
            canvasGroup.alpha = 0.0f;
            canvasGroup.DOFade(1.0f, fadeinSpeed).SetEase(Ease.InOutSine);
            _uiRoot.SetActive(true);
        }

        void OnFinishDestroyLoadingUI()
        {

        }
        public void DestroyLoadingUI(float fadeoutSpeed = 0.5f)
        {
            var loadingUI = GameObject.FindGameObjectWithTag("LoadingUI");
            // With no overlay there is nothing to do, and the ads are left as they are.
            if (loadingUI == null)
            {
                return;
            }

            if (inDestroy)
            {
                Debug.LogError("Loading UI is in destroy");
                return;
            }

            if (_haveNativeAd)
            {
                AN_VungleAdProxy.nativeAdHide();
                _haveNativeAd = false;
            }
            // The banner is hidden on every destroy, whether or not a native ad was placed.
            AN_VungleAdProxy.hideBanner();

            // Set before the tween so that calls made during the fade return early. The callback
            // destroys the overlay, clears the flag and deactivates the root.
            inDestroy = true;
            var canvasGroup = loadingUI.GetComponent<CanvasGroup>();
            canvasGroup.DOFade(0.0f, fadeoutSpeed).OnComplete(() =>
            {
                GameObject.Destroy(loadingUI);
                inDestroy = false;
                _uiRoot.SetActive(false);
            });
        }

    }

}
