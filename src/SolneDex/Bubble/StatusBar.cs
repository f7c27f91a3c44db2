/*
 * Base for the screen-edge bars, each identified by a Direction flag. Bars subscribe to commands
 * and publish events through the StatusBarManager given in init, and isOwn decides whether a show
 * or hide flag applies to them.
 */
using UnityEngine;
using System;

namespace SolneDex.Bubble
{
	public abstract class StatusBar : MonoBehaviour
	{

		/// <summary>
		/// All four direction bits together, value 15.
		/// </summary>
		public static readonly int ALL_MASK = (int)(Direction.TOP_BAR | Direction.LEFT_BAR | Direction.RIGHT_BAR | Direction.BOTTOM_BAR);

		[Flags]
		public enum Direction
		{
			TOP_BAR = 1,
			LEFT_BAR = 2,
			RIGHT_BAR = 4,
			BOTTOM_BAR = 8
		};
		
		public enum ItemType{
			NONE,
			DISCOUNT,
			REWARD_STARS,
			MIN_LUCKY_ROLL,
			DEV_AD,
			
		};

		protected StatusBarManager statusBarManager;

		public abstract Direction direction {
			get;
		}
	
		internal virtual void init (StatusBarManager statusBarManger){
			statusBarManager = statusBarManger;
		}
	
		internal void registerCommand<TCommand>(Action<TCommand> action){
			// init must have run first, because statusBarManager is used here without a null
			// check.
			statusBarManager.EventDispatcher.OnEvent<TCommand> ().Subscribe (action);
		}
	
		internal void sendStatusbarMessage<TEvent>(TEvent e, bool nextFrame = false){
			// Before init, messages are dropped.
			if (statusBarManager != null) {
				statusBarManager.Publish<TEvent> (e, nextFrame, false);
			}
		}

		internal abstract void showBar (int flag);
	
		internal abstract void hidBar (int flag);

		protected  bool isActive(){
			return gameObject.activeSelf;
		}

		protected  bool isOwn(int flag){
			// True when the flag contains this bar's bit: BOTTOM_BAR (8) matches flag 9 but not
			// flag 6.
			return (flag & (int)direction) == 0 ? false : true;
		}
	}
}
