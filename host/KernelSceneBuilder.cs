/*
 * Builds KernelScene when StandIn loads it. Each root object is created inactive and filled with
 * its components and references, then marked DontDestroyOnLoad. The roots are then activated one
 * by one, with the application object last, before the pool and dialog registrations run.
 */
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play;
using SolneDex.Core;
using UnityEngine;

namespace BubbleHost
{
    /// <summary>
    /// KernelScene: the application object, the system services on their holder, the three scene
    /// loaders, the loading UI root, the audio listener and the pool manager.
    /// </summary>
    public static class KernelSceneBuilder
    {
        public static void Register()
        {
            StandIn.RegisterScene("KernelScene", Build);
        }

        private static void Build()
        {
            // The three loaders share one holder, later given to SceneManagerService as
            // loaderHolder.
            GameObject loaders = Wire.Go("Loaders", active: false);
            Wire.Add<MenuSceneLoader>(loaders);
            Wire.Add<LevelSceneLoader>(loaders);
            Wire.Add<GamePlaySceneLoader>(loaders);

            GameObject uiRoot = Wire.Go("LoadingUIRoot", active: false);
            GameObject uiCamera = Wire.Go("LoadingCamera", uiRoot);
            Wire.Add<Camera>(uiCamera);

            GameObject services = Wire.Go("Services", active: false);
            Wire.Add<GameDataService>(services);
            Wire.Add<BubbleEntityManager>(services);
            Wire.Add<BubbleEntityFactory>(services);
            Wire.Add<SceneManagerService>(services, "loaderHolder", loaders);
            Wire.Add<LoadingSceneService>(services, "_uiRoot", uiRoot);
            Wire.Add<LevelManagerService>(services);
            Wire.Add<UserProfileManager>(services);
            Wire.Add<ResourceManager>(services,
                "LavaImage", Art.Sprite(), "RainbowImage", Art.Sprite(), "BombImage", Art.Sprite(),
                "FireBallImage", Art.Sprite(), "Award10Image", Art.Sprite(), "MagicBottleImage", Art.Sprite(),
                "HeartImage", Art.Sprite(), "ReplenishmentImag", Art.Sprite(), "CoinImg", Art.Sprite());
            Wire.Add<AudioManager>(services);
            Wire.Add<LocalPushManager>(services);
            Wire.Add<FacebookManager>(services);
            Wire.Add<AndroidBillingManager>(services);
            Wire.Add<TextureManagerService>(services);

            // GameServiceManager gets the Services holder, so the services are built before the
            // application object.
            GameObject app = Wire.Go("GameApplication", active: false);
            Wire.Add<GameApplication>(app);
            Wire.Add<GameServiceManager>(app, "serviceHolder", services);

            GameObject listener = Wire.Go("MainAudioListener", active: false);
            Wire.Add<MainAudioListener>(listener, "_audioListener", Wire.Add<AudioListener>(listener));

            GameObject pools = Wire.Go("FastPoolManager", active: false);
            Wire.Add<FastPoolManager>(pools);

            // DontDestroyOnLoad keeps all six roots alive when later scene loads replace the
            // active scene.
            foreach (GameObject root in new[] { loaders, uiRoot, services, app, listener, pools })
            {
                Object.DontDestroyOnLoad(root);
            }
            // The app comes on last, after the service holder its GameServiceManager references is
            // already active.
            uiRoot.SetActive(true);
            loaders.SetActive(true);
            services.SetActive(true);
            listener.SetActive(true);
            pools.SetActive(true);
            app.SetActive(true);
            // The pool and kernel-side dialog registrations run only after every root is active.
            BubblePools.Register();
            ExtraDialogPrefabs.AddPushProxy();
            ResultDialogPrefabs.AddKernelParts();
        }
    }
}
