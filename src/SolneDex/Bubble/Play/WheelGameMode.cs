/*
 * Wheel mode: the bubble field rotates around a pivot cell taken from the level definition. Forces
 * from shots add to angularVelocity, and FixedUpdate damps that spin, rotates the rotation
 * rigidbody and raises OnLevelRotationEvent on each step that moves it. Level data uses
 * configWidth(-5, 21) in place of the other modes' width, scrolling is turned off at game start,
 * and the pivot bubble becomes the hang search point.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class WheelGameMode : GameMode
	{
		public event Action OnLevelRotationEvent;

		public override LevelDefinition.GameMode mode 
		{
			get {
				return LevelDefinition.GameMode.WHEEL;
			}
		}

		public float angularVelocity;
		public float angularDamping = 2f;
		Rigidbody2D rotaterRigidBody;

		bool _isBusy;
		public bool isBusy
		{
			get { 
				return _isBusy; 
			}
		}

		public override void OnFinishSetup ()
		{
			base.OnFinishSetup ();

			m_playScene.OnEvent<OnLevelLoadedEvent>().Subscribe(OnLevelLoaded);
			m_playScene.OnEvent<OnSetupLevelDataEvent>().Subscribe(OnSetupLevelData);
			m_playScene.OnEvent<OnGameStartEvent>().Subscribe(OnGameStart);
		}

		/// <summary>
		/// Converts the level definition's offset coordinates of the pivot into a hex point.
		/// </summary>
		private HexPoint getPivotPoint() {
			return GameUtil.OffsetPointToHexPoint (PlaySceneSettings.Instance.levelDefinition.pivotPoint.x, PlaySceneSettings.Instance.levelDefinition.pivotPoint.y);
		}

		void OnSetupLevelData(OnSetupLevelDataEvent e) {
			m_playScene.gameLevel.levelData.configWidth(-5, 21); //whee mode에서는 특별히 이상한 짓을 해 두었다.

			HexPoint pivotPosition = getPivotPoint ();
			GameLevel level = m_playScene.gameLevel;

			level.SetWheelPivot(pivotPosition);
		}

		void OnGameStart(OnGameStartEvent e)
		{
			var bubbleFinder = m_playScene.bubbleFinder;
			HexPoint pivotPosition = getPivotPoint();
			GameLevel level = m_playScene.gameLevel;
			BubbleItem pivotBubbleItem = level.levelData.GetLevelItemInfo(pivotPosition);
			// The pivot bubble is the only search point this mode adds.
			bubbleFinder.AddHangSearchPoint(pivotBubbleItem);
			PlaySceneSettings.Instance.IsLevelCanScroll = false;
		}

		void OnLevelLoaded(OnLevelLoadedEvent e)
		{
			rotaterRigidBody = m_playScene.levelTransform.rotationRigidBody;
			setupTarget();
		}

		public override void OnEarlySetup (GamePlayScene playScene)
		{
			base.OnEarlySetup (playScene);

			GameObject go = playScene.levelTransform.targetObject;
			m_gamePlayTarget = go.AddComponent<SaveGhostGameTarget>();
			// Wheel mode is the one mode here that enables roof bounce.
			m_roofCanBounce = true;
		}

		void setupTarget()
		{
			m_gamePlayTarget.SetupTarget();
		}


		#region implemented abstract members of GameMode

		public override void OnApplyForce (BubbleLogicEntity bubble, Vector2 velocity)
		{
			base.OnApplyForce (bubble, velocity);


			Vector2 center = m_playScene.levelTransform.rotationObjectTr.position;
			Vector2 applyPoint = bubble.transform.position;

			Vector2 deltaP = applyPoint - center;

			// The z of the 2D cross product is dx*vy - dy*vx: an offset of (1, 0) with velocity
			// (0, 2) gives 2, adding 20, and counter-clockwise spin is positive.
			angularVelocity +=  Vector3.Cross(deltaP, velocity).z * 10;

		}

		protected override void FixedUpdate ()
		{
			base.FixedUpdate ();

			if(m_playScene.IsGameRunning == false)
			{
				return;
			}

			// Below 0.1 in magnitude, neither damping nor rotation is applied, so the small
			// remaining value stays but moves nothing.
			if(Mathf.Abs(angularVelocity) <= 0.1f)
				return;

			// Each step divides by 1 + dt * damping: with dt 0.02 and damping 2, the factor is
			// 1/1.04, about 0.96. Rigidbody2D rotation is in degrees, so angularVelocity is in
			// degrees per second.
			angularVelocity *= (1/(1 + (Time.fixedDeltaTime * angularDamping)));
			rotaterRigidBody.MoveRotation(rotaterRigidBody.rotation +  Time.fixedDeltaTime * angularVelocity);

			if(OnLevelRotationEvent != null ) {
				OnLevelRotationEvent ();
			}
		}

		public override void OnRevive (ReviveReason reason)
		{
			base.OnRevive(reason);

			// Runs after base has already published the restart game-start event; it clears the
			// spin and resets the wheel to angle 0.
			if(reason == ReviveReason.Restart)
			{
				angularVelocity = 0f;
				rotaterRigidBody.rotation = 0f;
			}

		}

		#endregion

		protected override void OnGameWin ()
		{
			// Unlike the other modes shown, this win drops the bubbles without a lightning effect.
			var op = LMDropAllBubbleAction.Create();
			m_playScene.levelModifyManager.PerformAction(op);
		}
	}
}
