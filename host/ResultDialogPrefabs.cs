using SolneDex.Bubble;
using SolneDex.Bubble.Dialog;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Widget;
using UnityEngine;
using UnityEngine.UI;

namespace BubbleHost
{
    /// <summary>
    /// The dialogs that end a level (Win and its simple variant Treasure, Lose and LoseSimpleAd,
    /// QuitLevel, FreeVideoAds, LoseReplenishment); for the kernel scene, the win lightning's pool
    /// and the object the ads' video callback is sent to.
    /// </summary>
    public static class ResultDialogPrefabs
    {
        public static void Register()
        {
            DialogPrefabs.Add(DialogType.Type.Win, () => Win("Win", DialogType.Type.Win));
            DialogPrefabs.Add(DialogType.Type.Treasure, () => Win("Treasure", DialogType.Type.SimpleWin));
            DialogPrefabs.Add(DialogType.Type.Lose, () => Lose("Lose", DialogType.Type.Lose));
            DialogPrefabs.Add(DialogType.Type.LoseSimpleAd, () => Lose("LoseSimpleAd", DialogType.Type.SimpleLose));
            DialogPrefabs.Add(DialogType.Type.QuitLevel, QuitLevel);
            DialogPrefabs.Add(DialogType.Type.FreeVideoAds, FreeVideo);
            DialogPrefabs.Add(DialogType.Type.LoseReplenishment, () => DialogPrefabs.Replenishment(DialogType.Type.LoseReplenishment));
        }

        /// <summary>
        /// The lightning pool (before the entity factory sorts the pools) and the AN_VungleAdProxy
        /// object, kept across scenes.
        /// </summary>
        public static void AddKernelParts()
        {
            StandIn.RegisterPrefab("Pools/VisualEffect_Lightning", () =>
            {
                GameObject go = Wire.Go("VisualEffect_Lightning");
                Wire.Add<SpriteRenderer>(go).sprite = Art.Sprite(0.4f, 10f);
                Wire.Add<LightningVisualEffect>(go, "_duration", 0.5f);
                return go;
            });
            FastPoolManager.CreatePool(Resources.Load<GameObject>("Pools/VisualEffect_Lightning"));
            GameObject proxy = Wire.Go(UnityAdvertisement.CallbackObjectName);
            Wire.Add<AN_VungleAdProxy>(proxy);
            Object.DontDestroyOnLoad(proxy);
        }

        /// <summary>
        /// Win: level title, three stars, the score count-up and "{name}Continue" (next level).
        /// </summary>
        private static GameObject Win(string name, DialogType.Type typeName)
        {
            GameObject go = DialogPrefabs.Root(name);
            GameObject starsGo = DialogPrefabs.Ui(name + "Stars", go);
            StarCountView stars = Wire.Add<StarCountView>(starsGo, "starLeft", Star("StarLeft", starsGo),
                "starMid", Star("StarMid", starsGo), "starRight", Star("StarRight", starsGo));
            GameObject scoreGo = DialogPrefabs.Ui(name + "Score", go);
            UIDialogScore score = Wire.Add<UIDialogScore>(scoreGo, "scoreText", DialogPrefabs.Text(name + "ScoreText", scoreGo));
            WinDialog dialog = Wire.Add<WinDialog>(go, "DialogTypeName", typeName, "starCountView", stars,
                "levelName", DialogPrefabs.Text(name + "Title", go), "scoreNumber", score);
            dialog.mReplayBtn = (RectTransform)DialogPrefabs.Button(name + "Continue", go, dialog, "onPlayNextLevelClicked").transform;
            return go;
        }

        private static StarItem Star(string name, GameObject parent)
        {
            GameObject go = DialogPrefabs.Ui(name, parent);
            Image image = Wire.Add<Image>(go);
            image.sprite = Art.Sprite(0.3f, 0.3f);
            return Wire.Add<StarItem>(go, "image", image, "selectedImage", Art.Sprite(0.3f, 0.3f));
        }

        /// <summary>
        /// Lose: level title, "{name}Retry" (replay) and "{name}Quit" (back to the map).
        /// </summary>
        private static GameObject Lose(string name, DialogType.Type typeName)
        {
            GameObject go = DialogPrefabs.Root(name);
            LoseDialog dialog = Wire.Add<LoseDialog>(go, "DialogTypeName", typeName, "levelName", DialogPrefabs.Text(name + "Title", go));
            dialog.mReplayBtn = Wire.Add<LayoutElement>(DialogPrefabs.Button(name + "Retry", go, dialog, "playReplayLevelClicked"));
            DialogPrefabs.Button(name + "Quit", go, dialog, "onCloseClicked");
            return go;
        }

        private static GameObject QuitLevel()
        {
            GameObject go = DialogPrefabs.Root("QuitLevel");
            QuitLevelDialog dialog = Wire.Add<QuitLevelDialog>(go);
            DialogPrefabs.Button("QuitLevelQuit", go, dialog, "OnQuitLevelClicked");
            DialogPrefabs.Button("QuitLevelClose", go, dialog, "Close");
            return go;
        }

        /// <summary>
        /// FreeVideoAds: the countdown bar, "FreeVideoWatch" and "FreeVideoClose".
        /// </summary>
        private static GameObject FreeVideo()
        {
            GameObject go = DialogPrefabs.Root("FreeVideoAds");
            GameObject bar = DialogPrefabs.Ui("FreeVideoProgress", go);
            GameObject mask = DialogPrefabs.Ui("FreeVideoMask", bar);
            UIDialogProgressBar progress = Wire.Add<UIDialogProgressBar>(bar,
                "_backgroundImage", Wire.Add<Image>(DialogPrefabs.Ui("FreeVideoBackground", bar)),
                "_mask", Wire.Add<StarProgressBarMask>(mask, "_maskImage", Wire.Add<Image>(DialogPrefabs.Ui("FreeVideoFill", mask))),
                "_RatioText", DialogPrefabs.Text("FreeVideoSeconds", bar));
            FreeVideoAdsDialog dialog = Wire.Add<FreeVideoAdsDialog>(go, "mProcessBar", progress);
            DialogPrefabs.Button("FreeVideoWatch", go, dialog, "OnFreeClicked");
            DialogPrefabs.Button("FreeVideoClose", go, dialog, "Close");
            return go;
        }
    }
}
