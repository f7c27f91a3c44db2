/*
 * Registers the cut scenes found under this object and runs them by type. Init collects the child
 * BaseGamePlayCutScene components and hooks each one's finish event, which is re-published on the
 * game scene as OnCutSceneFinishEvent. The two properties report whether any registered cut scene
 * is running and whether a running one blocks player shots.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SolneDex.Bubble.Play
{
	public class PlaySceneCutSceneManager : BaseGameService
	{
		private GamePlayScene bubbleGame;
		private List<BaseGamePlayCutScene> m_cutSceneList = new List<BaseGamePlayCutScene>();

		public enum CutSceneType{
			OnGameStart,
			OnGameWin,
			OnGameLose,
			OnGameSurrender
		}

        public override int InitPriority
        {
            get
            {
                return -100;
            }
        }

		void Start()
		{
			bubbleGame = GamePlayScene.Instance;
		}

		//use init instead of start,because this class is singleton
		internal override void Init(EventDispatcher e){
			base.Init(e);
			CollectCutScene();
		}

        public bool IsCutSceneRuning
        {
            get
            {
                // True as soon as any registered cut scene reports IsRunning.
                var cutScene = m_cutSceneList.FirstOrDefault(p => p.IsRunning);
                return cutScene != null;
            }
        }

        public bool IsCutSceneStopPlayerFireBubble
        {
            get
            {
                // Only running cut scenes whose CanBlockPlayerAction is true count here.
                var cutScene = m_cutSceneList.FirstOrDefault(p => p.IsRunning && p.CanBlockPlayerAction == true);
                return cutScene != null;
            }
        }


        void onCutSceneFinish(BaseGamePlayCutScene cutScene)
        {
            bubbleGame.Publish(new OnCutSceneFinishEvent { cutScene = cutScene });
        }

        void CollectCutScene()
		{
            // GetComponentsInChildren without arguments skips inactive objects, so cut scenes on
            // inactive children are not registered. Each found one is added and hooked without a
            // duplicate check.
            BaseGamePlayCutScene[] cutScenes = GetComponentsInChildren<BaseGamePlayCutScene>();
            foreach (BaseGamePlayCutScene cutScene in cutScenes)
            {
                m_cutSceneList.Add(cutScene);
                cutScene.m_OnCutSceneFinishEvent += onCutSceneFinish;
            }
		}

        public void RunCutScene(CutSceneType type)
        {
            // Only the first cut scene of the type is used. With none registered, FirstOrDefault
            // returns null and the next line throws NullReferenceException.
            var cutScene = m_cutSceneList.FirstOrDefault(p => p.type == type);
            cutScene.StartCutScene();
        }

        public int GetCutSceneRunningCount(PlaySceneCutSceneManager.CutSceneType type)
        {
            // Same lookup as RunCutScene: the first match is used, and a missing type throws on
            // the next line.
            var cutScene = m_cutSceneList.FirstOrDefault(p => p.type == type);
            return cutScene.RunningCount;
        }
	}
}
