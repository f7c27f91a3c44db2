/*
 * A base render for bubbles that can be iced or covered. A finite state machine built in Awake has
 * one state per State value, and each state's OnEnter handler toggles the normal, ice and cover
 * renders. TriggerState moves the machine and records m_curState. Attaching logic picks a state
 * from the logic's attribute flags, and detaching returns to None.
 */
namespace SolneDex.Bubble.Play
{
	using UnityEngine;

	public abstract class TroubledBaseBubbleRender : BubbleRender
	{
		public enum State
		{
			None = 0,
			Idle,
			Ice,
			Cover,
		}
		/// <summary>
		/// Holds the last triggered state so that repeated triggers can be skipped.
		/// </summary>
		protected State m_curState;
		
		//------------------------------------
		FiniteStateMachine _fsm;

		[SerializeField]
		protected SpriteRenderer iceSpriteRender;
		[SerializeField]
		protected SpriteRenderer coverSpriteRender;
	
		//------------------------------------
		protected override void Awake()
		{
			base.Awake();

			// The machine is built once per component, so it exists before any logic attaches.
			SetupFsm();
		}
		protected override void OnBubbleSetup()
		{
			base.OnBubbleSetup();

			// This is reset without entering None, so the next UpdateRender always triggers a
			// state change.
			m_curState = State.None;
		}

		//------------------------------------	
		public virtual void ShowNormalRender(bool show)
		{
		}
	
		public virtual void ShowIceRender(bool show)
		{
			// Subclasses with no ice sprite assigned skip the toggle.
			if (iceSpriteRender == null){
				return;
			}
			
			iceSpriteRender.gameObject.SetActive(show);
		}
	
		public virtual void ShowCoverRender(bool show)
		{
			if (coverSpriteRender == null){
				return;
			}

			coverSpriteRender.gameObject.SetActive(show);
		}

		public virtual void UpdateRender()
		{
			// Cloud takes priority over Ice, so a bubble with both flags shows the cover state.
			if (_logicDef.HasAttrFlag((uint)BubbleAttrType.Cloud)) {
				TriggerState(State.Cover);
			}else if (_logicDef.HasAttrFlag((uint)BubbleAttrType.Ice)) {
				TriggerState(State.Ice);
			}else {
				TriggerState(State.Idle);
			}
		}
		
		//------------------------------------
		// States
		//------------------------------------
		static string StateToName(State state)
		{
			switch (state)
			{
				case State.None:
					return "None";
	
				case State.Cover:
					return "Cover";
	
				case State.Ice:
					return "Ice";
	
				case State.Idle:
					return "Idle";
			}
	
			// Values outside the enum map to null.
			return null;
		}
	
		//------------------------------------
		protected virtual void Idle_OnEnter()
		{
			ShowNormalRender(true);
			ShowCoverRender(false);
			ShowIceRender(false);
		}
	
		protected virtual void Ice_OnEnter()
		{
			// Ice is drawn over the normal render rather than replacing it.
			ShowIceRender(true);
			ShowNormalRender(true);
			ShowCoverRender(false);
		}
	
		protected virtual void Cover_OnEnter()
		{
			ShowCoverRender(true);
			ShowIceRender(false);
			// Cover hides both the normal and ice renders.
			ShowNormalRender(false);
		}

		protected virtual void None_OnEnter()
		{
		}

		protected void TriggerState(State state)
		{
			// Triggering the current state again does nothing, so OnEnter handlers do not rerun.
			if (state == m_curState){
				return;
			}

			_fsm.TriggerState(StateToName(state));
			m_curState = state;
		}

		//------------------------------------
		void SetupFsm()
		{
			// States are registered under StateToName names, and TriggerState looks them up
			// through the same mapping, so both sides stay in step.
			_fsm = new FiniteStateMachine("TroubledBaseBubbleRender");

			var stateNone = _fsm.AddEmptyState(StateToName(State.None));
			stateNone.OnEnter = None_OnEnter;

			var stateIdle = _fsm.AddEmptyState(StateToName(State.Idle));
			stateIdle.OnEnter = Idle_OnEnter;
	
			var stateIce = _fsm.AddEmptyState(StateToName(State.Ice));
			stateIce.OnEnter = Ice_OnEnter;
	
			var stateCover = _fsm.AddEmptyState(StateToName(State.Cover));
			stateCover.OnEnter = Cover_OnEnter;
		}

		//------------------------------------
		protected override void OnAttachLogic()
		{
			base.OnAttachLogic();

			UpdateRender();
		}

		protected override void OnDetachLogic()
		{
			base.OnDetachLogic();
			
			// Entering None on detach lets subclasses clear their extras, such as the light
			// bubble's particle.
			TriggerState(State.None);
		}
	}
}
