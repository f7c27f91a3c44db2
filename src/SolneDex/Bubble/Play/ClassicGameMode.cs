/*
 * Classic game mode. Early setup attaches a collection target to the level's target object. Once
 * the level has loaded, it calls configWidth with 0 and GameLevel.MAX_BUBBLE_IN_WIDTH, enables
 * scrolling and sets up that target. On a win it fires a lightning effect from the roof line and
 * then hands an LMDropAllBubbleAction to the level modify manager.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class ClassicGameMode : GameMode
    {
        public override LevelDefinition.GameMode mode { get {
                return LevelDefinition.GameMode.CLASSIC;
            }
        }

        public override void OnFinishSetup()
        {
            base.OnFinishSetup();

            // onLevelLoaded uses m_gamePlayTarget, so OnEarlySetup must have added that component
            // before the level-loaded event fires.
            m_playScene.OnEvent<OnLevelLoadedEvent>().Subscribe(onLevelLoaded);
        }
        void onLevelLoaded(OnLevelLoadedEvent e)
        {
            m_playScene.gameLevel.levelData.configWidth(0,GameLevel.MAX_BUBBLE_IN_WIDTH);

            PlaySceneSettings.Instance.IsLevelCanScroll = true;
            m_gamePlayTarget.SetupTarget();
        }

        public override void OnEarlySetup(GamePlayScene playScene)
        {
            base.OnEarlySetup(playScene);

            GameObject targetObj = playScene.levelTransform.targetObject;
            m_gamePlayTarget = targetObj.AddComponent<CollectionGameTarget>();
        }

        protected override void OnGameWin()
        {
            LightningVisualEffect lighningEffect = m_playScene.prefabFactory.SpawnEntity<LightningVisualEffect>(EntityType.Type.VisualEffect_Lightning);
			lighningEffect.transform.SetParent(m_playScene.levelTransform.effectRoot.transform, false);
			lighningEffect.transform.localPosition = Vector3.zero;

			// The effect sits at the effect root's origin and takes its start point from the roof
			// row's world height, with x and z at zero.
			lighningEffect.m_originatorPosition = new Vector3(0, m_playScene.gameLevel.RoofBubbleHeightWorld, 0);
			lighningEffect.TriggerEffect ();

            LMDropAllBubbleAction action = LMDropAllBubbleAction.Create();
            m_playScene.levelModifyManager.PerformAction (action);
        }
    }
}
