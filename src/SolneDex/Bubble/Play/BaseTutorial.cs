/*
 * Base for tutorial overlays: Initialize clears completion handlers and the running flag,
 * ShowTutorial sets running and activates the object, and StopTutorial clears running and raises
 * the completion event.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public abstract class BaseTutorial : MonoBehaviour
	{
		public int m_levelIndex;

	    public abstract TutorialType Type { get; }
		public event System.Action m_onCompleteEvent;

		public bool m_running  { get; protected set; }

		public virtual void Initialize()
		{
			m_onCompleteEvent = null;
			m_running = false;
		}

		public virtual bool HasBeenShown()
		{
			return false;
		}

		public virtual void ShowTutorial()
		{
			m_running = true;
			this.gameObject.SetActive (true);
		}

		public virtual void StopTutorial()
		{
			m_running = false;
			if (m_onCompleteEvent != null)
				m_onCompleteEvent ();
		}
	}
}
