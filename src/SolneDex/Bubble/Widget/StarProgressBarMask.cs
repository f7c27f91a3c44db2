/*
 * Exposes an Image's fill amount, which Unity keeps from 0 to 1, as Value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Widget
{
	public class StarProgressBarMask : MonoBehaviour 
	{
		[SerializeField]
		private Image _maskImage;
		public Image maskImage { get { return _maskImage; } }

		public float Value
		{
			get { return maskImage.fillAmount; }
			set { maskImage.fillAmount = value; }
		}
	}
}
