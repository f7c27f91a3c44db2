/*
 * A default status bar item. It keeps its owning bar and shows or hides by toggling its own
 * object, while subclasses can override the item type and the behaviour.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
	public class StatusBarItem : MonoBehaviour
	{

	
		protected StatusBar mStatusbar;
	
		virtual public StatusBar.ItemType itemType {
			get {
				return StatusBar.ItemType.NONE;
			}
		}
		
		virtual public void Init (StatusBar sb)
		{
			mStatusbar = sb;
		}
	
		virtual public void showBar ()
		{
			this.gameObject.SetActive(true);
		}
	
		virtual public void hideBar ()
		{
			this.gameObject.SetActive(false);
		}

	}
}
