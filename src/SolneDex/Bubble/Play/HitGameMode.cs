/*
 * Hit mode. Early setup adds a HitGameTarget and a DragonLogic to the level's target object. On
 * level load it configures the level width as 0 to MAX_BUBBLE_IN_WIDTH, enables scrolling and sets
 * up the target. On game start every dragon shield bubble becomes a hang search point. A win fires
 * lightning from the roof height and drops all bubbles.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class HitGameMode : GameMode
	{
		public override LevelDefinition.GameMode mode 
		{
			get {
				return LevelDefinition.GameMode.HIT;
			}
		}

		#region implemented abstract members of GameMode

		public override void OnFinishSetup ()
		{
			base.OnFinishSetup ();

			// These subscriptions go through m_playScene, so OnEarlySetup must already have run.
			m_playScene.OnEvent<OnLevelLoadedEvent>().Subscribe(OnLevelLoaded);
			m_playScene.OnEvent<OnGameStartEvent>().Subscribe(OnGameStart);
		}

		void OnLevelLoaded(OnLevelLoadedEvent e)
		{
			// 세로 11칸
			m_playScene.gameLevel.levelData.configWidth(0, GameLevel.MAX_BUBBLE_IN_WIDTH);
			PlaySceneSettings.Instance.IsLevelCanScroll = true; 

			m_gamePlayTarget.SetupTarget();
		}

		void OnGameStart(OnGameStartEvent e)
		{
			SetupSearchPoint();
		}
		

		/// <summary>
		/// Each game start adds the dragon shield bubbles found at that moment as search points,
		/// then sets the finder's top offset to 10.
		/// </summary>
		void SetupSearchPoint()
		{
			var dragonshieldList = m_playScene.bubbleTracker.GetBubbleListByType(new BubbleTypeColor(BubbleType.Type.DragonShieldBubble, BubbleColor.Color.None));

			foreach(var item in dragonshieldList)
			{
				m_playScene.bubbleFinder.AddHangSearchPoint(item.m_bubbleDef);	
			}

			m_playScene.bubbleFinder.m_searchTopOffset =10;
		}

		#endregion

		internal DragonLogic m_dragonLogic;
		public override void OnEarlySetup (GamePlayScene playScene)
		{
			base.OnEarlySetup (playScene);

			// The target and the dragon logic live on the same target object.
			GameObject go = playScene.levelTransform.targetObject;
			m_gamePlayTarget = go.AddComponent<HitGameTarget>();
			m_dragonLogic = go.AddComponent<DragonLogic>();
		}

		/// <summary>
		/// The lightning is parented under effectRoot, whose child count the base ammo guard treats
		/// as activity.
		/// </summary>
		protected override void OnGameWin ()
		{

			var lightining = m_playScene.prefabFactory.SpawnEntity<LightningVisualEffect>(EntityType.Type.VisualEffect_Lightning);
			lightining.transform.SetParent(m_playScene.levelTransform.effectRoot.transform, false);
			lightining.transform.localPosition = Vector3.zero;
			lightining.m_originatorPosition = new Vector3(0,  m_playScene.gameLevel.RoofBubbleHeightWorld, 0);

			lightining.TriggerEffect();

			var op = LMDropAllBubbleAction.Create();
			m_playScene.levelModifyManager.PerformAction(op);
		}
	}



}
