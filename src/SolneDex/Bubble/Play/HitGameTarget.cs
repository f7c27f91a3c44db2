/*
 * Completes the destroy-devil goal when no DragonShieldBubble is left on the board. The count is
 * checked after every bubble removal, and the UI shows how many have been destroyed since the
 * level loaded.
 */
using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	using Balloon;
	public class HitGameTarget : GamePlayTarget
	{
		public HitGameTarget()
		{

		}

		public override TargetType type
		{
			get { return TargetType.DestroyDevil; }
		}

		public override void SetupTarget()
		{
			base.SetupTarget ();
			playScene.gameLevel.onRemoveBubbleEvent += OnRemoveBubble;
		}

		private bool IsAllBossDead()
		{
			var bossCount = playScene.bubbleTracker.GetCount(BubbleType.Type.DragonShieldBubble);
			if (bossCount > 0)
				return false;

			return true;
		}

		private void OnRemoveBubble(BubbleItem item)
		{
			// The first removal that leaves no shield bubbles unhooks this handler before
			// reporting, so the goal is reported once.
			if (IsAllBossDead ())
			{
				ReleaseResource ();
				OnTargetAcquired ();
			}
		}

		private void ReleaseResource()
		{
			playScene.gameLevel.onRemoveBubbleEvent -= OnRemoveBubble;
		}

		internal override void OnLevelReloaded(OnLevelReloadEvent e)
		{
			base.OnLevelReloaded (e);
			var bossCount = playScene.bubbleTracker.GetCount(BubbleType.Type.DragonShieldBubble);
			playScene.playSceneUI.uiTarget.SetMaxTarget(bossCount);
			UpdateTargetUI ();
		}

		public override void OnDropToTarget ()
		{
			base.OnDropToTarget ();
			UpdateTargetUI ();
		}

		private void UpdateTargetUI()
		{
			var ui = playScene.playSceneUI.uiTarget;
			var bossCount = playScene.bubbleTracker.GetCount(BubbleType.Type.DragonShieldBubble);
			// Shows destroyed out of the count at reload; for example 3 at reload with 1 left
			// shows 2/3.
			ui.SetTargetCount (ui.m_maxTarget - bossCount);
		}
	}
}
