using SolneDex.Bubble;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BubbleHost
{
    /// <summary>
    /// MainMenuScene: the menu scene root with its camera, background, content, progress display,
    /// version text and the Play and Facebook buttons.
    /// </summary>
    public static class MainMenuSceneBuilder
    {
        public static void Register()
        {
            StandIn.RegisterScene("MainMenuScene", Build);
        }

        private static void Build()
        {
            GameObject root = Wire.Go("MenuScene", active: false);
            GameObject cameraGo = Wire.Go("Main Camera", root, "MainCamera", active: false);
            Camera camera = Wire.Add<Camera>(cameraGo);
            camera.orthographic = true;
            camera.orthographicSize = 6.4f;
            camera.enabled = false;
            SpriteRenderer background = Wire.Add<SpriteRenderer>(Wire.Go("Background", root));
            GameObject eventSystem = Wire.Go("EventSystem", root);
            Wire.Add<UnityEngine.EventSystems.EventSystem>(eventSystem);

            GameObject canvas = Wire.Go("Canvas", root);
            GameObject content = Wire.Go("Content", canvas, active: false);
            GameObject progress = Wire.Go("Progress", canvas);
            GameObject versionRoot = Wire.Go("VersionRoot", canvas);
            Text version = Wire.Add<Text>(Wire.Go("Version", versionRoot));

            GameObject facebookGo = DialogPrefabs.Ui("FacebookButton", content);
            Wire.Add<Image>(facebookGo).sprite = Art.Sprite(1f, 0.5f);
            FacebookLoginBtn facebook = Wire.Add<FacebookLoginBtn>(facebookGo,
                "loginStatus", Wire.Add<TextMeshProUGUI>(Wire.Go("LoginStatus", facebookGo)),
                "loginReward", Wire.Add<Image>(Wire.Go("LoginReward", facebookGo)),
                "canvaGroup", Wire.Add<CanvasGroup>(facebookGo),
                "giftImage", Wire.Add<Image>(DialogPrefabs.Ui("GiftImage", facebookGo)));
            facebook.giftImage.sprite = Art.Sprite(0.5f, 0.5f);

            MenuScene scene = Wire.Add<MenuScene>(root,
                "m_version", version, "EventSystem", eventSystem, "_mainCamera", camera,
                "_uiContentGO", content, "_progressGO", progress, "facebookLoginBtn", facebook,
                "backgroundSprite", background);

            Wire.Add<Button>(Wire.Go("PlayButton", content)).onClick.AddListener(scene.OnPlayBtnClicked);
            Button facebookButton = Wire.Add<Button>(facebookGo);
            facebookButton.onClick.AddPersistentListener(facebook, "setupRewardCoin", 10);
            facebookButton.onClick.AddListener(facebook.OnFacebookClicked);
            root.SetActive(true);
        }
    }
}
