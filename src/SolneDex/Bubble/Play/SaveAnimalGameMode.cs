/*
 * Save-animal mode: it adds a SaveAnimalGameTarget during early setup, then on level load sets the
 * width to 0 to MAX_BUBBLE_IN_WIDTH, enables scrolling and sets up the target. A win plays
 * lightning from the roof height and drops every bubble, in the same way as HitGameMode.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class SaveAnimalGameMode : GameMode {

		public override LevelDefinition.GameMode mode 
		{
			get {
				return LevelDefinition.GameMode.SAVE;
			}
		}

		#region implemented abstract members of GameMode

		public override void OnFinishSetup ()
		{
			base.OnFinishSetup ();

			// Subscribes through m_playScene, so OnEarlySetup must have run first.
			m_playScene.OnEvent<OnLevelLoadedEvent>().Subscribe(OnLevelLoaded);
		}

			void OnLevelLoaded(OnLevelLoadedEvent e)
		{
			// 세로 11칸
			m_playScene.gameLevel.levelData.configWidth(0, GameLevel.MAX_BUBBLE_IN_WIDTH);
			PlaySceneSettings.Instance.IsLevelCanScroll = true; 

			m_gamePlayTarget.SetupTarget();
		}

		public override void OnEarlySetup (GamePlayScene playScene)
		{
			base.OnEarlySetup (playScene);

			GameObject go = playScene.levelTransform.targetObject;
			m_gamePlayTarget = go.AddComponent<SaveAnimalGameTarget>();
		}

		protected override void OnGameWin ()
		{
			// The effect sits under effectRoot, which the base ammo guard counts as activity.
			var lightining = m_playScene.prefabFactory.SpawnEntity<LightningVisualEffect>(EntityType.Type.VisualEffect_Lightning);
			lightining.transform.SetParent(m_playScene.levelTransform.effectRoot.transform, false);
			lightining.transform.localPosition = Vector3.zero;
			lightining.m_originatorPosition = new Vector3(0,  m_playScene.gameLevel.RoofBubbleHeightWorld, 0);

			lightining.TriggerEffect();

			var op = LMDropAllBubbleAction.Create();
			m_playScene.levelModifyManager.PerformAction(op);
		}

		#endregion

	}



}
