/*
 * A level-modify action that burns bubbles found around an attached bubble. DoAction fills a
 * pooled matchList through bubbleFinder and fires OnPreMatchEvent. It then kills the matches one
 * after another and requests hang and scroll updates. OnComplete returns the list to the pool, so
 * anything reading matchList must do so before then.
 */
namespace SolneDex.Bubble.Play
{
using System;
	using System.Collections.Generic;
	using UnityEngine;

    class LMBurnAction : LevelModifyAction
	{
		public int MaxBubbleCount;
		public List<BubbleLogicEntity> matchList;

		BubbleLogicEntity m_bubbleLogic;

		System.Action onPreMatch;
		public event System.Action OnPreMatchEvent
		{
			add { this.onPreMatch += value; }
			remove { this.onPreMatch -= value; }
		}

		//------------------------------------
		LMBurnAction()
		{
			// The default is 3, and Create overwrites it with its own argument.
			MaxBubbleCount = 3;
		}

		public override string ActionName
		{
			get { return GetType().Name; }
		}


		public override void DoAction()
		{
			matchList = ListPool<BubbleLogicEntity>.Get();
			bubbleGame.bubbleFinder.FindBubbleCanbeLava(m_bubbleLogic, null, matchList, MaxBubbleCount, true);
			
			if (this.onPreMatch!=null)
			{
				// Subscribers run after matchList is filled but before any bubble is killed.
				onPreMatch.Invoke();
			}
			
			if (matchList.Count > 0)
			{
				// Kills are staggered 0.1 seconds apart, so three matches die at 0.1, 0.2 and 0.3
				// seconds.
				float delayTime = 0.1f;
				foreach (BubbleLogicEntity bubble in matchList) {
					bubble.m_killable.kill(BubbleHitType.KillByBurnSkill, delayTime);
					delayTime += 0.1f;
				}

				// Both updates are requested only when something was matched.
				levelModifyManager.RequestUpdateHangBubble(1);
				levelModifyManager.RequestUpdateLevelScroll(1);
			}
		}

		public override void OnComplete()
		{
			base.OnComplete();

			if (matchList != null) {
				matchList.Clear();
				ListPool<BubbleLogicEntity>.Release(matchList);
				matchList = null;
			}
		}

		public static LMBurnAction Create(BubbleLogicEntity bubbleAttached, int maxBubbleCount)
		{
			var lmAction = new LMBurnAction();
			lmAction.m_bubbleLogic = bubbleAttached;
			lmAction.MaxBubbleCount = maxBubbleCount;

			return lmAction;
		}
    }
}
