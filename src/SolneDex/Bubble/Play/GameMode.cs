/*
 * Base game-mode service that tracks the play state (Playing, Win, Lose, Surrender) and reacts to
 * events on the shared dispatcher. OnEarlySetup must run first to store the play scene, since
 * nearly every handler reaches into it; OnFinishSetup then subscribes the handlers. Shots in
 * flight are tracked in m_shootingBubbleList, which shoot events fill and drain, and both the win
 * coroutine and the out-of-ammo guard wait for it to empty before settling a result. Subclasses
 * supply the mode, the target component and the win, lose and restart hooks. Update and
 * FixedUpdate drive bubble and level updates while the scene runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Play
{
	public abstract class GameMode : BaseGameService
	{
		#region implemented abstract members of GameMode

		protected GamePlayScene m_playScene;

		public abstract LevelDefinition.GameMode mode {
			get;
		}

		#endregion


		/// <summary>
		/// False unless a subclass sets it; WheelGameMode sets it to true in OnEarlySetup.
		/// </summary>
		public bool m_roofCanBounce { get; set; }

		/// <summary>
		/// Set to Playing on game enter or revive, to Win on target completion, to Lose when the
		/// ammo guard runs out, and to Surrender through OnGameSurrender; the Is... properties
		/// below read only this value.
		/// </summary>
		public GameState m_curGameState { get; protected set;  }

		public bool m_isWinAnimationFinished { get; set;  }

		/// <summary>
		/// Bubbles currently in flight: added when a shoot event starts and removed when one
		/// reports isFinished.
		/// </summary>
		internal List<BubbleLogicEntity> m_shootingBubbleList = new List<BubbleLogicEntity>();

		public GamePlayTarget m_gamePlayTarget{ get; protected set; }

		public bool IsPlayerWin{ get { return m_curGameState == GameState.Win; } }

		public bool IsPlayerLose{ get { return m_curGameState == GameState.Lose; } }

		public bool IsPlayerSurrender{ get { return m_curGameState == GameState.Surrender; } }

		/// <summary>
		/// Consecutive shots that ended as a Miss; any Match or TriggerEffect result clears it, and
		/// so does game start.
		/// </summary>
		public int m_matchFailCount { get; protected set; }
		/// <summary>
		/// Time.time at the most recent game start or restart.
		/// </summary>
		public float m_startTime { get; protected set; }

		public ReviveReason m_reviveReason { get; protected set;  }

		/// <summary>
		/// Counts revives other than Restart, and is cleared at each game start.
		/// </summary>
		public int m_playerReviveCount { get; protected set;  }


		public virtual void Awake()
		{
		}

		internal override void Init(EventDispatcher e)
		{
			base.Init(e);
		}


		public override void OnFinishSetup ()
		{
			base.OnFinishSetup ();
			// Starts true once setup finishes.
			m_isWinAnimationFinished = true;
			OnEvent<OnGameStartEvent>().SubscribePost(OnGameStarted);
			OnEvent<OnGameTargetComplete>().Subscribe(OnTargetComplete);
			OnEvent<OnShootBubbleEvent>().Subscribe(OnShootBubble);
			OnEvent<OnPlayerBubblePreMatchEvent>().Subscribe(OnPlayBubbleMatch);
			OnEvent<OnGoBackEvent>().Subscribe(OnGoBack);
			OnEvent<OnGameEnterEvent>().Subscribe(OnGameEnter);
			OnEvent<OnMenuBtnAnim> ().Subscribe (OnMenuBtnAnim);
			OnEvent<OnPlayerClickInventoryItemEvent>().Subscribe(OnPlayerClickInventoryItem);
			OnEvent<OnPlayerBubbleMatchResultEvent>().Subscribe(OnPlayerBubbleMatchResult);
		}

		public virtual void OnGameRestart()
		{
		}

		/// <summary>
		/// Only the magic bottle item is handled, and only while no bottle is active, so repeated
		/// clicks neither spawn nor consume a second bottle until OnMagicBottleFinish clears the
		/// current one.
		/// </summary>
		void OnPlayerClickInventoryItem(OnPlayerClickInventoryItemEvent e)
		{
			if(e.type != InventoryItemType.Name.MagicBottle)
				return;

			if(_currentMagicBottle != null)
				return;

			AddMagicBottle();
		}

		protected MagicBottleDaemon _currentMagicBottle;
		/// <summary>
		/// Loads the bottle prefab from Resources, places it at the object root's local origin,
		/// starts its effect, then publishes a consume event so one item is spent per spawned
		/// bottle.
		/// </summary>
		void AddMagicBottle()
		{
			GameObject prefab = Resources.Load<GameObject>("prefabs/MagicBottle");
			GameObject go = GameObject.Instantiate(prefab);
			// Passing false keeps the prefab's local values, so the next line places it exactly at
			// the root's origin.
			go.transform.SetParent(m_playScene.objectRoot.transform, false);
			go.transform.localPosition = Vector3.zero;
			_currentMagicBottle = go.GetComponent<MagicBottleDaemon>();
			_currentMagicBottle.PlayEffect();
			Publish(new OnComsumeInventoryItemEvent(){ itemType = InventoryItemType.Name.MagicBottle});
		}

		/// <summary>
		/// Until this clears the reference, every further bottle click is ignored.
		/// </summary>
		public void OnMagicBottleFinish()
		{
			_currentMagicBottle = null;
		}

		/// <summary>
		/// Runs at the start and at the end of each menu open and close animation. _menuOpenCount
		/// counts menu opens: it is incremented only at the start of an open.
		/// </summary>
		void OnMenuBtnAnim(OnMenuBtnAnim e) {
			bool isShowStatusBar = e.isOpened;
			bool isAnimStart = e.isAnimStart;

			if(isAnimStart)
			{
				// Once more than two opens have been counted, the count restarts at 0 at the start
				// of the next open, before the ad checks below read it.
				if( isShowStatusBar && _menuOpenCount > 2) {
					_menuOpenCount = 0;
				}
			}

			PlayerProfile player = SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer();
			int curentLevel = SingletonMonoBehavior<LevelManagerService>.Instance.getLastUnlockLevel();

			//no adsFree
			bool isStopShowNative = player.m_IsNoneAdsPlayer || curentLevel <= player.NONE_AD_LEVEL;
			// Ad handling is skipped entirely when the player has the no-ads flag or the last
			// unlocked level is at or below the player's NONE_AD_LEVEL.
			if(!isStopShowNative){
				if(isShowStatusBar) {
					// Trace over three opens: the first and second open starts see counts 0 and 1.
					// The third open's start sees 2 and shows ad 0, then the count rises to 3, so
					// the same open's end sees 3 and shows ad 1. The fourth open's start resets
					// the count to 0.
					bool isShowNextInterstitial = (_menuOpenCount == 2 && isAnimStart != false) || (_menuOpenCount == 3 && isAnimStart == false) ;
					if(isShowNextInterstitial) {
						if(isAnimStart) {
							AN_VungleAdProxy.showGameAd (0);
						}
						else {
							AN_VungleAdProxy.showGameAd (1);
						}

						AN_VungleAdProxy.hideBanner ();
						// After an interstitial, the native ad is shown only if both proxy checks
						// pass; otherwise the only condition is that one is loaded.
						_showNativeAd = AN_VungleAdProxy.getNativeWithNgs () && AN_VungleAdProxy.getNativeLoaded ();
					} else {
						_showNativeAd = AN_VungleAdProxy.getNativeLoaded ();
					}

					if(_showNativeAd) {
						setupNativeUI ();
					}
				} else {
					// On close, the native ad is hidden only if one was set up, and the flag is
					// cleared so later closes do nothing.
					if(_showNativeAd) {
						AN_VungleAdProxy.nativeAdHide ();
						_showNativeAd = false;
					}
				}
			}

			//++
			if(isAnimStart) {
				if(isShowStatusBar) {
					_menuOpenCount++;
				}
			}
		}
			
		int _menuOpenCount;
		/// <summary>
		/// True while a native ad has been set up for the open menu.
		/// </summary>
		bool _showNativeAd;

		/// <summary>
		/// Gathers the camera's orthographic half-height in world units, the pixel Y at 55% of
		/// viewport height, and the pixel Y of the status bar's menu button top (0 when there is no
		/// StatusBarManager), then hands them with 0.90 to the ad proxy.
		/// </summary>
		void setupNativeUI() {
			float statusBarY = 0;

			float screenHalfHeight = GamePlayScene.Instance.mainCamera.orthographicSize;
			float screenMiddleY = GamePlayScene.Instance.mainCamera.ViewportToScreenPoint(new Vector2(0.5f, 0.55f)).y;

			StatusBarManager sbm = StatusBarManager.Instance;
			if(sbm != null) {
				statusBarY = GamePlayScene.Instance.mainCamera.WorldToScreenPoint(sbm.GetMenuBtnTopPos()).y;
			}

			AN_VungleAdProxy.showNativeAdConvertCoord (screenMiddleY, 0.90f, screenHalfHeight, statusBarY);
		}

		void OnGameEnter(OnGameEnterEvent e)
		{
			// Game enter and OnRevive are the only paths back to Playing, and OnTargetComplete
			// acts only in that state.
			m_curGameState = GameState.Playing;
		}

		void OnGoBack(OnGoBackEvent e)
		{
			// This only starts the surrender cut scene; the state changes to Surrender only when
			// OnGameSurrender is called.
			m_playScene.cutSceneManager.RunCutScene(PlaySceneCutSceneManager.CutSceneType.OnGameSurrender);
		}

		/// <summary>
		/// The counters and start time are cleared before OnGameRestart runs, so overrides already
		/// see fresh values; the start cut scene runs on every start, restart included.
		/// </summary>
		public virtual void OnGameStarted(OnGameStartEvent e)
		{ 
			m_matchFailCount = 0;
			m_startTime = Time.time;
			m_playerReviveCount = 0;
			if(e.isRestart)
			{
				OnGameRestart();
			}
			m_playScene.cutSceneManager.RunCutScene(PlaySceneCutSceneManager.CutSceneType.OnGameStart);

		}

		#region ApplyForce

		/// <summary>
		/// Spawns a point-force entity at the bubble, aimed along the normalized velocity, with
		/// radius 1.5 and ApplyForce(5, 0.2f). WheelGameMode calls this and then adds spin.
		/// </summary>
		public virtual void OnApplyForce(BubbleLogicEntity bubble, Vector2 velocity)
		{
			PointForceEntity e =  m_playScene.prefabFactory.SpawnEntity<PointForceEntity>(EntityType.Type.PointForce);
			e.transform.SetParent(m_playScene.objectRoot.transform, false);
			e.transform.position = bubble.transform.position;
			e.SetAngleClamp(velocity.normalized, 0, 1);
			e.SetRadius(1.5f);
			e.ApplyForce(5, 0.2f);
		}

		#endregion

		/// <summary>
		/// Must run before OnFinishSetup and before any event arrives, because the handlers
		/// dereference m_playScene; overrides call base first and then attach their target
		/// component.
		/// </summary>
		public virtual void OnEarlySetup(GamePlayScene playScene)
		{
			m_playScene = playScene;
		}

		public virtual void OnGameSurrender()
		{
			m_curGameState = GameState.Surrender;
			Publish(new OnPlayResultChangedEvent(){result = GameState.Surrender});
		}

		/// <summary>
		/// Outside Playing the event is logged and ignored, so a target completing a second time,
		/// or after a loss, cannot change the result.
		/// </summary>
		protected virtual void OnTargetComplete(OnGameTargetComplete e)
		{
			if(m_curGameState != GameState.Playing)
			{
				Debug.LogError("Error");
				return;
			}

			m_curGameState = GameState.Win;
			Publish(new OnPlayResultChangedEvent(){result = GameState.Win});

			StartCoroutine(_DoGameWin());
		}

		/// <summary>
		/// Hides and locks the menu button, then destroys every in-flight bubble. The list is
		/// iterated through a ToArray snapshot, so removals during the loop do not break it. The
		/// routine then waits until the list is empty, plus one more frame, before the win hook and
		/// the cut scene.
		/// </summary>
		IEnumerator _DoGameWin()
		{
			Publish<SystemBarCmdCtrMenuBtn> (new SystemBarCmdCtrMenuBtn (false));
			Publish<SystemBarCmdLockMenuBtn> (new SystemBarCmdLockMenuBtn (true));
			foreach (var bubble in m_shootingBubbleList.ToArray()) 
			{
				bubble.DestroyBubble (delay: 0f);
			}
				
			while (m_shootingBubbleList.Count > 0) {
				yield return null;
			}
			yield return null;

			OnGameWin ();
			RunWinCutScene ();
		}

		protected virtual void OnGameWin()
		{
		}

		protected virtual void RunWinCutScene()
		{
			m_playScene.cutSceneManager.RunCutScene(PlaySceneCutSceneManager.CutSceneType.OnGameWin);
		}


		/// <summary>
		/// Each finished shot removes its bubble and, only while Playing, turns every active
		/// windmill once; a start event adds the bubble.
		/// </summary>
		internal virtual void OnShootBubble(OnShootBubbleEvent e)
		{
			if(e.isFinished)
			{
				m_shootingBubbleList.Remove(e.bubbleLogic);
				if(m_curGameState == GameState.Playing)
				{
					foreach(var windmill in m_playScene.bubbleTracker.ActiveWindmillBubbleList)
					{
						windmill.Turn();
					}
				}
			}
			else
			{
				m_shootingBubbleList.Add(e.bubbleLogic);
			}
		}

		public virtual void OnOutOfBubbleAmmo()
		{
			// Each call restarts the guard, so the one-second quiet window is measured from the
			// latest call.
			StartCheckBubbleAmmoCount();
		}

		#region CheckBubbleAmmo

		Coroutine _ammoEmptyGuard;
		protected virtual void StartCheckBubbleAmmoCount()
		{
			// A guard that is already running is stopped, so only one can declare the loss.
			if(_ammoEmptyGuard != null)
				StopCoroutine(_ammoEmptyGuard);
			_ammoEmptyGuard = StartCoroutine(CheckBubbleAmmoEmptyGuard());
		}

		/// <summary>
		/// The one-second timer counts down only on frames with no bubble in flight and no child
		/// under effectRoot; any such activity resets it to 1. If the shooter queue has bubbles on
		/// a quiet frame, the guard ends with no result. At 60 fps a loss needs about 60
		/// consecutive quiet frames.
		/// </summary>
		protected virtual IEnumerator CheckBubbleAmmoEmptyGuard()
		{
			float checkTime = 1f;
			while(checkTime > 0f)
			{
				if(m_shootingBubbleList.Count == 0 && m_playScene.levelTransform.effectRoot.transform.childCount == 0)
				{
					checkTime -= Time.deltaTime;
					if(m_playScene.bubbleShooter.GetBubbleQueueCount() > 0)
					{
						// has bubble
						yield break;
					}
				}
				else
				{
					checkTime = 1f;
				}
				yield return null;

			}

			// When the target is already acquired, nothing is done here.
			if(m_gamePlayTarget.isTargetAcquired)
			{
				//취소.
			}
			else
			{
				m_curGameState = GameState.Lose;
				Publish(new OnPlayResultChangedEvent(){result = GameState.Lose});
				OnGameLose();

				m_playScene.cutSceneManager.RunCutScene(PlaySceneCutSceneManager.CutSceneType.OnGameLose);
			}

		}

		/// <summary>
		/// Hides and locks the menu button; an override that skips base leaves the button active
		/// after a loss.
		/// </summary>
		protected virtual void OnGameLose()
		{
			Publish<SystemBarCmdCtrMenuBtn> (new SystemBarCmdCtrMenuBtn (false));
			Publish<SystemBarCmdLockMenuBtn> (new SystemBarCmdLockMenuBtn (true));
		}

		#endregion


		#region Bubble Match Function

		/// <summary>
		/// True when any hit bubble is a small bomb, bomb, Award3 or light bubble; the loop checks
		/// every result.
		/// </summary>
		bool IsTriggerEffectOnMatch(List<BubbleHitResult> results)
		{
			bool isTriggerEffect = false;
			for (int i = 0; i < results.Count; i++) {
				var hitResult = results [i];
				switch (hitResult.bubbleLogic.m_bubbleType) {
				case BubbleType.Type.SmallBombBubble:
				case BubbleType.Type.BombBubble:
				case BubbleType.Type.Award3Bubble:
				case BubbleType.Type.LightBubble:
					isTriggerEffect = true;
					break;
				}
			}
			return isTriggerEffect;
		}

		/// <summary>
		/// Match size picks the sound: 8 or more gives large, 5 to 7 gives medium, and fewer gives
		/// few. A miss gives the fail sound. The sound is spawned at the shot bubble's position.
		/// </summary>
		void PlayMatchSound(OnPlayerBubblePreMatchEvent e)
		{

			var sound = SfxSoundType.End;
			if (e.hasMatch) {
				int matchCount = e.matchResult.Count;
				if(matchCount >= 8)
				{
					sound = SfxSoundType.Sfx_Match_Success_Large;
				}
				else if(matchCount >= 5)
				{
					sound = SfxSoundType.Sfx_Match_Success_Medium;
				}
				else
				{
					sound = SfxSoundType.Sfx_Match_Success_Few;
				}
			} else {
				sound = SfxSoundType.Sfx_Match_Fail;
			}
			if (sound != SfxSoundType.End) {
				SfxSoundEntity ss = m_playScene.prefabFactory.SpawnEntity<SfxSoundEntity> (EntityType.Type.SfxSound);
				ss.transform.SetParent(m_playScene.objectRoot.transform, false);
				ss.transform.position = e.bubble.transform.position;
				ss.Play(sound);
			}	
		}

		void OnMatchSuccess()
		{
			m_matchFailCount = 0;
		}

		void OnMatchFail()
		{
			++m_matchFailCount;
		}

		/// <summary>
		/// Handles the result that OnPlayBubbleMatch publishes: TriggerEffect spawns no gadget
		/// event, Match sends isSpawn true, and Miss sends false.
		/// </summary>
		void OnPlayerBubbleMatchResult(OnPlayerBubbleMatchResultEvent e)
		{
			if(e.state == OnPlayerBubbleMatchResultEvent.State.TriggerEffect)
				return;

			Publish<OnSpawnGadageEvent>(new OnSpawnGadageEvent(){
				isSpawn = e.state == OnPlayerBubbleMatchResultEvent.State.Match,
				fromPos = e.bubble.transform.position
			});
		}

		/// <summary>
		/// Three outcomes. A match adds to the combo and gives Match. With no match, a hit on a
		/// special bubble still adds to the combo and gives TriggerEffect. Otherwise the combo
		/// resets and the result is Miss, the only case that raises m_matchFailCount.
		/// </summary>
		void OnPlayBubbleMatch(OnPlayerBubblePreMatchEvent e)
		{
			PlayMatchSound(e);

			var result = OnPlayerBubbleMatchResultEvent.State.Miss;

			//drop
			bool hasMatch = false;
			if (e.hasMatch) {
				hasMatch = true;
			}

			//trigger
			bool triggerEffect = false;
			if (!hasMatch) {
				triggerEffect = IsTriggerEffectOnMatch(e.hitResults);
			}

			//fail
			bool failOne = !hasMatch && !triggerEffect;
			if (hasMatch) {
				m_playScene.comboTracker.AddCombo ();

				result = OnPlayerBubbleMatchResultEvent.State.Match;
			}
			else if (failOne) {
				m_playScene.comboTracker.ResetCombo ();
			} else {
				m_playScene.comboTracker.AddCombo ();
				result = OnPlayerBubbleMatchResultEvent.State.TriggerEffect;
			}

			if(result == OnPlayerBubbleMatchResultEvent.State.Miss)
			{
				OnMatchFail();
			}
			else
			{
				OnMatchSuccess();
			}

			Publish(new OnPlayerBubbleMatchResultEvent(){
				state = result,
				bubble = e.bubble
			});
		}
		#endregion

		protected virtual void Update()
		{
			Loop();
		}

		/// <summary>
		/// Runs only while the scene reports it is running. Visible-bubble updates need the Playing
		/// state, but hang and scroll updates continue in any state, for example during the win
		/// drop.
		/// </summary>
		void Loop()
		{
			if(m_playScene.IsGameRunning)
			{
				if(m_curGameState == GameState.Playing)
				{
					m_playScene.bubbleMananger.UpdateVisibleBubble();
				}

				m_playScene.levelModifyManager.UpdateHang();
				m_playScene.levelModifyManager.UpdateLevelScroll();

			}
		}

		/// <summary>
		/// Bubble physics ticks only while Playing, so bubbles freeze once a result is set;
		/// WheelGameMode extends this with rotation.
		/// </summary>
		protected virtual void FixedUpdate()
		{
			if(m_playScene.IsGameRunning)
			{
				if(m_curGameState == GameState.Playing)
				{
					m_playScene.bubbleMananger.TickBubbleFixedUpdate(Time.fixedDeltaTime);
				}
			}
		}


		/// <summary>
		/// A Restart does not count as a revive. Restart also publishes a game-start event with
		/// isRestart set, which leads through OnGameStarted into OnGameRestart and clears the
		/// counters again.
		/// </summary>
		public virtual void OnRevive(ReviveReason reason)
		{
			if(reason != ReviveReason.Restart)
			{
				m_playerReviveCount += 1;
			}
			m_reviveReason = reason;
			m_curGameState = GameState.Playing;
			Publish(new OnPlayResultChangedEvent(){result = GameState.Playing, isRevive = true});

			if(reason == ReviveReason.Restart)
			{
				Publish(new OnGameStartEvent(){isRestart = true});
			}
		}
	}
}
