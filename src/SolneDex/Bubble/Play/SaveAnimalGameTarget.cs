/*
 * Completes the save-animal goal when no animal bubble of the 1-, 3- or 6-cell grid types remains.
 * Every removal rechecks the total, and the UI shows how many were freed against the total counted
 * at reload.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class SaveAnimalGameTarget : GamePlayTarget 
	{
		public SaveAnimalGameTarget()
		{

		}

		public override GamePlayTarget.TargetType type 
		{
			get { return TargetType.SaveAnim; }
		}


		public override void SetupTarget ()
		{
			base.SetupTarget ();
			playScene.gameLevel.onRemoveBubbleEvent += OnRemoveBubble;
		}

		private void OnRemoveBubble(BubbleItem item)
		{
			// The first removal that leaves zero animals unhooks the handler and reports, so the
			// goal is reported once.
			if (GetAnimalCount() == 0)
			{
				ReleaseResource ();
				OnTargetAcquired ();
			}
		}

		private void ReleaseResource()
		{
			playScene.gameLevel.onRemoveBubbleEvent -= OnRemoveBubble;
		}

		public override void OnDropToTarget ()
		{
			base.OnDropToTarget ();
			UpdateTargetUI ();
		}

		private int GetAnimalCount()
		{
			var animalCount1 = playScene.bubbleTracker.GetCount(BubbleType.Type.Grid1AnimBubble);
			var animalCount3 = playScene.bubbleTracker.GetCount(BubbleType.Type.Grid3AnimBubble);
			var animalCount6 = playScene.bubbleTracker.GetCount(BubbleType.Type.Grid6AnimBubble);
			// Sums all three grid sizes; for example 2, 1 and 1 give 4.
			var animalCount = animalCount1 + animalCount3 + animalCount6;
			return animalCount;
		}

		internal override void OnLevelReloaded(OnLevelReloadEvent e)
		{
			base.OnLevelReloaded (e);

			var ui =  playScene.playSceneUI.uiTarget;
			var animalCount = GetAnimalCount ();

			ui.SetMaxTarget(animalCount);

			UpdateTargetUI ();
		}

		private void UpdateTargetUI()
		{
			var ui = playScene.playSceneUI.uiTarget;
			// With 4 at reload and 2 left, this shows 2/4.
			ui.SetTargetCount (ui.m_maxTarget - GetAnimalCount());
		}
	}
}
