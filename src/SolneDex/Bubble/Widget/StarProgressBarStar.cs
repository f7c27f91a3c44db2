/*
 * Holds one progress-bar star: its Inspector index, a toggle for its image, a reached flag and
 * free position and value fields set by other code.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Widget
{
	public class StarProgressBarStar : MonoBehaviour 
	{
		[SerializeField]
		private int _index;
		public int index { get { return _index; } }

		[SerializeField]
		private Toggle imageToggle;
		[SerializeField]
		private GameObject _starGameObject;

		public void SetStarImageOn(bool isOn)
		{
			imageToggle.isOn = isOn;
		}

		public float position { get; set;}
		public float value { get; set; }

		public GameObject m_starGameObject 
		{
			get { return _starGameObject; }
		}

		/// <summary>
		/// The reached flag is separate from the toggle; SetReached changes only the flag and
		/// SetStarImageOn only the toggle.
		/// </summary>
		public bool m_isReached { get; protected set; }

		public void SetReached(bool reached)
		{
			m_isReached = reached;
		}

		public bool IsImageOn
		{
			get
			{
				return imageToggle.isOn;
			}
		}
	}
}
