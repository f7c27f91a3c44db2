/*
 * A level-modify action that makes every live bubble in the level hang, then asks for a level
 * scroll update.
 */
namespace SolneDex.Bubble.Play
{
	using System.Collections.Generic;
	using UnityEngine;

    public class LMDropAllBubbleAction : LevelModifyAction
	{
		//------------------------------------
		bool doFindHang;


		//------------------------------------
		// Override methods
		//------------------------------------
		public override string ActionName
		{
			get { return GetType().Name; }
		}


		public override void DoAction()
		{
			LinkedList<BubbleLogicEntity> bubbleList = bubbleGame.gameLevel.m_bubbleLists;
			var nextBubbleNode = bubbleList.First;
			while (nextBubbleNode != null)
			{
				var currBubbleNode = nextBubbleNode;
				// Next is read before Hang runs, so the walk can go on even if Hang unlinks the
				// current node.
				nextBubbleNode = nextBubbleNode.Next;
				
				var bubble = currBubbleNode.Value;
				// Bubbles that are no longer alive are skipped.
				if (bubble.m_isAlive){
					bubble.Hang();
				}
			}

			levelModifyManager.RequestUpdateLevelScroll();
		}
		

		public static LMDropAllBubbleAction Create()
		{
			var lmAction = new LMDropAllBubbleAction();

			return lmAction;
		}
    }
}
