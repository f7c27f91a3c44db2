/*
 * A level-modify action that only reports its runtime class name as its ActionName.
 */
using UnityEngine;
using SolneDex.Bubble;

namespace SolneDex.Bubble.Play
{
	public class BubbleLavaAction : LevelModifyAction
	{
	
		//------------------------------------
		// Override methods
		//------------------------------------
		public override string ActionName
		{
			get { return GetType().Name; }
		}
	}
}
