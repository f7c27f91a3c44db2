/*
 * Plays the opening of a level. It locks the menu, warms list pools, and scrolls the level in with
 * collision and inventory off. It then shows the plot and tutorial dialogs that the level
 * definition asks for. After the shooter appears and an optional 10-bubble award plays, collision,
 * the environment colliders and inventory come back on, a gadget spawn is published and the menu
 * unlocks. Each dialog wait subscribes to dialog results only for its own duration and polls a
 * flag set by OnDialogResult.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SolneDex.Bubble.Dialog;

namespace SolneDex.Bubble.Play
{
    public class GameStartCutScene : BaseGamePlayCutScene
    {
        GamePlayScene playScene;

        public override PlaySceneCutSceneManager.CutSceneType type { get { return PlaySceneCutSceneManager.CutSceneType.OnGameStart; } }

        public override void OnFinishSetup()
        {
            base.OnFinishSetup();
            playScene = GamePlayScene.Instance;
        }

        IEnumerator DoAward10()
        {
            // Spawned under the effect root, the effect flies from (0, 4) to the shooter's first
            // slot; the coroutine resumes only after OnCompleteEvent fires.
            Award10BubbleVisualEffect effect = BubbleEntityFactory.Instance.SpawnEntity<Award10BubbleVisualEffect>(EntityType.Type.VisualEffect_Award10);
            effect.transform.SetParent(playScene.levelTransform.effectRoot.transform, false);
            effect.transform.localPosition = Vector3.zero;
            effect.m_spawnPosition = new Vector3(0f, 4f);
            effect.m_destinationPosition = playScene.bubbleShooter.GetFirstSlotPosition();
            effect.m_awardCount = 10;
            bool isFinished = false;
            effect.OnCompleteEvent += () =>
            {
                isFinished = true;
            };
            effect.TriggerEffect();
            while (!isFinished)
            {
                yield return null;
            }
        }

        bool _introOver;
        bool _isTutorialOver;
        /// <summary>
        /// One handler serves both waits; each wait resets its own flag before subscribing, so an
        /// early result for the other dialog does not carry over.
        /// </summary>
        void OnDialogResult(OnDialogResultEvent e)
        {
            if (e.type == DialogType.Type.PlotDialog)
            {
                _introOver = true;
            }
            if (e.type == DialogType.Type.Tutorials)
            {
                _isTutorialOver = true;
            }
        }

        IEnumerator _showIntro()
        {
            _introOver = false;

            this.OnEvent<OnDialogResultEvent>().Subscribe(OnDialogResult);
            // The second argument is true when the level also has a tutorial dialog.
            PlotDialogInfo dialogInfo = new PlotDialogInfo(PlaySceneSettings.Instance.levelDefinition.plotDialogId
                , PlaySceneSettings.Instance.levelDefinition.tutorialDialogId != 0);
            Publish<OnShowDialogUIEvent>(new OnShowDialogUIEvent {dialogInfo = dialogInfo});

            while (!_introOver)
            {
                yield return null;
            }
            // Unsubscribing after each dialog stops the handler from being attached twice when the
            // tutorial wait subscribes again.
            this.OnEvent<OnDialogResultEvent>().Unsubscribe(OnDialogResult);
        }

        IEnumerator _showTutorial()
        {
            _isTutorialOver = false;
            this.OnEvent<OnDialogResultEvent>().Subscribe(OnDialogResult);
            TutorialsDialogInfor dialogInfor = new TutorialsDialogInfor(PlaySceneSettings.Instance.levelDefinition.tutorialDialogId);
            Publish<OnShowDialogUIEvent>(new OnShowDialogUIEvent { dialogInfo = dialogInfor });

            while (!_isTutorialOver)
            {
                yield return null;
            }
            this.OnEvent<OnDialogResultEvent>().Unsubscribe(OnDialogResult);
        }

        protected override IEnumerator _cutScene()
        {
            Publish<SystemBarCmdLockMenuBtn>(new SystemBarCmdLockMenuBtn(true));

            CacheList();
            yield return null;

            // Collision and inventory stay off through the scroll, dialogs and award, and are
            // re-enabled together near the end.
            playScene.levelTransform.EnableCollision = false;
            playScene.inventoryBar.lockInventory = true;

            playScene.levelScroll.ScrollLevelOnGameStart(1f);

            // 这里暂时把collector转到前面，不让他遮挡炮台
            Vector3 bubbleCollectorPosition = playScene.bubbleCollector.transform.localPosition;
            // Moved one unit along z here; the saved position is restored once the board is
            // interactive again.
            Vector3 newBCPos = new Vector3(bubbleCollectorPosition.x, bubbleCollectorPosition.y, bubbleCollectorPosition.z + 1f);
            playScene.bubbleCollector.transform.localPosition = newBCPos;

            // isScrolling is polled each frame until the start scroll finishes.
            while (playScene.levelScroll.isScrolling)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.5f);

            // An id of 0 means no dialog; the intro and the tutorial each run only for a non-zero
            // id, intro first.
            if (PlaySceneSettings.Instance.levelDefinition.plotDialogId != 0)
            {
                yield return this.StartCoroutine(_showIntro());
            }

            if (PlaySceneSettings.Instance.levelDefinition.tutorialDialogId != 0)
            {
                yield return this.StartCoroutine(_showTutorial());
            }

            playScene.bubbleShooter.ShowShooter();

            // 这里判断是否要给玩家10个bubble
            if (PlaySceneSettings.Instance.HasBooster(PreGameBoosterType.Add_10_Bubble))
            {
                // Boosters are cleared before the award plays, so the award is used up even if the
                // scene stops mid-animation.
                PlaySceneSettings.Instance.CleanBoosters();
                yield return this.StartCoroutine(DoAward10());
            }

            playScene.levelTransform.EnableCollision = true;

            // This is the point where the environment colliders' simulation, left off by
            // EnvColliderManager, first turns on.
            playScene.envCollider.enableCollision = true;

            playScene.inventoryBar.lockInventory = false;

            playScene.bubbleCollector.transform.localPosition = bubbleCollectorPosition;

            Publish<OnSpawnGadageEvent>(new OnSpawnGadageEvent { isGameStart = true });

            Publish<SystemBarCmdLockMenuBtn>(new SystemBarCmdLockMenuBtn(false));

            // A tutorial registered for this level appears half a second after the menu unlocks.
            BaseTutorial tutorial = TutorialManager.Instance.GetTutorialByLevel(PlaySceneSettings.Instance.levelIndex);
            if (tutorial != null)
            {
                yield return new WaitForSeconds(0.5f);
                tutorial.ShowTutorial();
            }
        }

        /// <summary>
        /// Gets and then releases three BubbleLogicEntity lists, three BubbleItem lists and two
        /// BubbleHitResult lists. All lists of a type are taken before any is released, so each
        /// pool hands out that many at once.
        /// </summary>
        void CacheList()
        {
            List<object> caches = new List<object>();
            for (int i = 0, imax = 3; i < imax; ++i)
            {
                caches.Add(ListPool<BubbleLogicEntity>.Get());
            }

            for (int i = 0; i < caches.Count; ++i)
            {
                List<BubbleLogicEntity> cache = caches[i] as List<BubbleLogicEntity>;
                ListPool<BubbleLogicEntity>.Release(cache);
            }

            caches.Clear();
            for (int i = 0, imax = 3; i < imax; ++i)
            {
                caches.Add(ListPool<BubbleItem>.Get());
            }

            for (int i = 0; i < caches.Count; ++i)
            {
                List<BubbleItem> cache = caches[i] as List<BubbleItem>;
                ListPool<BubbleItem>.Release(cache);
            }

            caches.Clear();
            for (int i = 0, imax = 2; i < imax; ++i)
            {
                caches.Add(ListPool<BubbleHitResult>.Get());
            }

            for (int i = 0; i < caches.Count; ++i)
            {
                List<BubbleHitResult> cache = caches[i] as List<BubbleHitResult>;
                ListPool<BubbleHitResult>.Release(cache);
            }

            caches.Clear();
        }
    }
}
