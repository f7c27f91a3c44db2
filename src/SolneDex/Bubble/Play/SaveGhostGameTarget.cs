/*
 * Drives the save-ghost goal display: the maximum is the ghost bubble count at reload, and each
 * drop refreshes the freed count.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class SaveGhostGameTarget : GamePlayTarget 
	{
		public SaveGhostGameTarget()
		{

		}

		public override GamePlayTarget.TargetType type 
		{
			get { return TargetType.SaveGhost; }
		}


		public override void SetupTarget ()
		{
			base.SetupTarget ();
		}

		internal override void OnLevelReloaded(OnLevelReloadEvent e)
		{
			base.OnLevelReloaded (e);
			var ghostCount = playScene.bubbleTracker.GetCount(BubbleType.Type.GhostBubble);
			playScene.playSceneUI.uiTarget.SetMaxTarget(ghostCount);
			UpdateTargetUI ();
		}

		public override void OnDropToTarget ()
		{
			base.OnDropToTarget ();
			UpdateTargetUI ();
            OnTargetAcquired();
        }

		private void UpdateTargetUI()
		{
			var ui = playScene.playSceneUI.uiTarget;
			var ghostCount = playScene.bubbleTracker.GetCount(BubbleType.Type.GhostBubble);
			// Shows freed out of the count at reload; 5 at reload with 3 left shows 2/5.
			ui.SetTargetCount (ui.m_maxTarget - ghostCount);
		}
	}
}
