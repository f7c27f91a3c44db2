/*
 * A level-modify action that recolours regular bubbles near the bottom of the grid to one target
 * colour. DoAction walks the rows upward from the last row and gathers qualifying bubble logics
 * into a pooled list. It then recolours each one while keeping bubbleTracker's stock map in step.
 * Finally it asks the level modify manager to refresh scrolling.
 */
namespace SolneDex.Bubble.Play
{
	using SolneDex.Bubble;
using System.Collections.Generic;
	using UnityEngine;

    public class LMAssimilateAction : LevelModifyAction
	{
		// Required parameter
		public BubbleColor.Color m_targetColor;
		public int maxRowCount;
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
			var level = bubbleGame.gameLevel.levelData;
			// An empty grid returns before a pooled list is taken, so nothing needs releasing.
			if (level.gridList.RowCount == 0){
				return;
			}

			List<BubbleLogicEntity> list = ListPool<BubbleLogicEntity>.Get();
			var findRowNode = level.gridList.LastRow.rowNode;
			while (findRowNode != null)
			{
				// At most maxRowCount rows are scanned, counting upward from the last row. A value
				// of zero or less scans no rows, but a scroll update is still requested.
				if (maxRowCount <= 0){

					break;
				}
				maxRowCount -= 1;
				var currRowNode = findRowNode;
				findRowNode = findRowNode.Previous;
				var currRow = currRowNode.Value;
				
				for (int i = currRow.BufferStart; i < currRow.BufferEnd; i++) 
				{
					var item = currRow.RowData[i];
					if (item == null){
						
						continue;
					}
					
					// Only the head cell of an item is taken, so a bubble spanning several cells
					// is collected once.
					if (!item.IsHead){
						
						continue;
					}
					if (!item.m_bubbleLogic.m_isAlive){
						continue;
					}
					if (item.m_bubbleLogic.m_bubbleType != BubbleType.Type.RegularBubble){
						
						continue;
					}
					if (item.m_bubbleLogic.m_bubbleColor == m_targetColor){

						continue;
					}
					// This check stops the same logic from being added twice if it turns up again
					// in the scan.
					if (!list.Contains(item.m_bubbleLogic)){

						list.Add(item.m_bubbleLogic);
					}
				}
			}

			for (int i = 0; i < list.Count; i++)
			{
				var bubble = list[i];
				if (bubble.m_bubbleType != BubbleType.Type.RegularBubble){
					
					continue;
				}
				// Removing the bubble before SetColor and adding it back afterwards keeps the
				// tracker's record in step with the colour change.
				bubble.m_playScene.bubbleTracker.RemoveBubbleFromStockmap(bubble.m_bubbleDef);
				bubble.SetColor(m_targetColor);
				bubble.m_playScene.bubbleTracker.AddBubbleToStockmap(bubble.m_bubbleDef);
			}

			list.Clear();
			ListPool<BubbleLogicEntity>.Release(list);

			levelModifyManager.RequestUpdateLevelScroll();
		}
		

		public static LMAssimilateAction Create()
		{
			var lmAction = new LMAssimilateAction();

			return lmAction;
		}
    }
}
