/*
 * Drives one dragon actor across the level's dragon-shield bubbles with a small state machine.
 * When the player can first act, it spawns the dragon just outside the left or right edge of the
 * game frame and enters FindBubble. That state flies the dragon to the dragon-shield bubble with
 * the smallest hex Y or, when none is left, enters Hide and drops the dragon. Other code calls
 * back through OnReachBubble (Idle), FlyToNextBubble and OnShieldForceDestroy (recycle, Unborn).
 * Game start resets the state to Unborn, and game exit recycles any dragon still held.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolneDex.Bubble.Play
{
	public class DragonLogic : BaseGameService 
	{
		enum State {
			Hide,
			FindBubble,
			Idle,
			Unborn
		}

        private FiniteStateMachine _fsm = null;
        /// <summary>
        /// Mirrors the last state passed to TriggerState. FlyToNextBubble reads it to refuse a
        /// second search while one is already pending.
        /// </summary>
        private State _curState = State.Unborn;

		GamePlayScene _playScene;

		public DragonActorEntity m_dragonEntity { get; protected set; }

		/// <summary>
		/// Clears the cached target list and builds a new state machine before subscribing, so each
		/// setup starts from fresh state.
		/// </summary>
		public override void OnFinishSetup()
		{
			_playScene = GamePlayScene.Instance;
			dragonPointList = null;
			SetupState();
			OnEvent<OnPlayerCanPlayEvent> ().Subscribe (OnUserCanPlay);
			OnEvent<OnGameExitEvent> ().Subscribe (OnGameExit);

            OnEvent<OnGameStartEvent>().Subscribe(OnGameStart);
            base.OnFinishSetup();
		}

        void OnGameStart(OnGameStartEvent e)
        {
            TriggerState(State.Unborn);
        }

        void OnGameExit(OnGameExitEvent e)
		{
			if( m_dragonEntity != null )
			{
				m_dragonEntity.Recyle ();
			}
		}

		void OnUserCanPlay(OnPlayerCanPlayEvent e)
		{
			StartWelcomDragon ();
		}

        /// <summary>
        /// _curState is only updated here, so a state change made directly on _fsm would leave it
        /// stale.
        /// </summary>
        void TriggerState(State state)
        {
            _fsm.TriggerState(state.ToString());
            _curState = state;
        }

        void SetupState()
        {
            _fsm = new FiniteStateMachine("Dragon");
			// Only Hide and FindBubble get enter actions; Idle and Unborn are marker states with
			// no behaviour of their own.
			_fsm.AddEmptyState(State.Hide.ToString()).OnEnter = Hide_OnEnter;
            _fsm.AddEmptyState(State.FindBubble.ToString()).OnEnter = FindBubble_OnEnter;
			_fsm.AddEmptyState(State.Idle.ToString());
			_fsm.AddEmptyState (State.Unborn.ToString ());
        }

		/// <summary>
		/// Fetched from the bubble tracker on first use and then kept. It is reset to null only in
		/// OnFinishSetup, so later searches reuse the same list object.
		/// </summary>
		LinkedList<BubbleLogicEntity> dragonPointList;

		BubbleLogicEntity GetNextBubble()
		{
			if (dragonPointList == null) {
				dragonPointList = _playScene.bubbleTracker.GetBubbleListByType(new BubbleTypeColor(BubbleType.Type.DragonShieldBubble, BubbleColor.Color.None));
            }
            if (dragonPointList.Count == 0)
            {
                return null;
            }
            // The lowest hex Y wins: with bubbles at Y 3, 1 and 5, the one at Y 1 is returned.
            // Ties go to the earlier entry, because OrderBy is stable.
            return dragonPointList.OrderBy(e => e.m_bubbleDef.hexPoint.Y).First();
        }

        BubbleItem nextPoint;

        void FindBubble_OnEnter()
        {
            BubbleLogicEntity point = GetNextBubble();
            if (point == null)
            {
                OnNoMoreBubble();
            }
            else
            {
				m_dragonEntity.FlyToBubble(point as DragonShieldBubbleLogic);
            }
        }

        void Hide_OnEnter()
        {
            m_dragonEntity.Hide();
            // Once the reference is cleared, OnGameExit has nothing to recycle, and only
            // StartWelcomDragon sets a new dragon.
            m_dragonEntity = null;
        }

        void OnNoMoreBubble()
        {
			TriggerState(State.Hide);
        }

        internal void OnReachBubble()
        {
			TriggerState(State.Idle);
        }

        internal void FlyToNextBubble(float delay)
        {
            // A search that is already under way is not restarted; the call only logs an error.
            if (_curState == State.FindBubble)
            {
                Debug.LogError("GotoNextPosition err");
                return;
            }

            // Reattaches the dragon under objectRoot while keeping its world position, so a dragon
            // placed under another transform starts from where it visibly is.
            if (m_dragonEntity.transform.parent != _playScene.objectRoot.transform)
            {
                m_dragonEntity.transform.SetParent(_playScene.objectRoot.transform, true);
            }

            // The switch to FindBubble is deferred by delay seconds through a coroutine on this
            // service.
            StartCoroutine(_DelayFindNextBubble(delay));
        }

        internal void OnShieldForceDestroy(BubbleLogicEntity bubbleLogic)
        {
            // Reparented unconditionally before recycling, and the reference is dropped after the
            // state becomes Unborn.
            m_dragonEntity.transform.SetParent(_playScene.objectRoot.transform, true);
            m_dragonEntity.Recyle();
			TriggerState (State.Unborn);
            m_dragonEntity = null;
        }

        IEnumerator _DelayFindNextBubble(float delay)
        {
            yield return new WaitForSeconds(delay);
            TriggerState(State.FindBubble);
        }

		void StartWelcomDragon()
		{
			float offsetX = 0.0f;
			// A coin flip picks the side: the spawn X is half a unit past the left or right edge
			// of the game frame.
			if (Dest.Math.Rand.Instance.NextBool())
			{
				offsetX = _playScene.playSceneUI.gameFrame.xMin -0.5f;
			}
			else
			{
				offsetX = _playScene.playSceneUI.gameFrame.xMax + 0.5f;
			}
			m_dragonEntity = SingletonMonoBehavior<BubbleEntityFactory>.Instance.SpawnEntity<DragonActorEntity>(EntityType.Type.DragonActor);
			m_dragonEntity.m_logic = this;
			// Spawn height is 3 plus NextFloat(1.0, 2.0); for instance, a draw of 1.5 places the
			// dragon at y 4.5.
			m_dragonEntity.transform.position = new Vector3(offsetX, 3f + Dest.Math.Rand.Instance.NextFloat(1.0f, 2f), 0.0f);
			FlyToNextBubble(0.0f);
		}
    }
}
