/*
 * A progress bar that acts as a LayoutGroup. Its preferred size comes from the background image,
 * and the mask is sized to the mask's own image. Setting ProgressValue writes a "value/max" label,
 * sets the mask fill to value divided by the max from setupMax, clamped to 0..1, and notifies
 * subscribers when the value changes. Start resets the value and clears any handlers added before
 * it ran.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SolneDex.Bubble.Widget;
using TMPro;

namespace SolneDex.Bubble.Dialog
{
	/// <summary>
	/// 目标完成进度条
	/// </summary>
	public class UIDialogProgressBar : LayoutGroup
	{

		[SerializeField]
		private Image _backgroundImage;
		[SerializeField]private StarProgressBarMask _mask;

		private Action<float> progressValueChangedHandler;
		public event Action<float> OnProgressValueChangedEvent{
			add{
					progressValueChangedHandler += value;
			}
			remove{
				progressValueChangedHandler -= value;
			}
		}

		protected override void Start ()
		{
			base.Start ();
			_value = 0;
			progressValueChangedHandler = null;
		}

		private float _max = 1f;
		[SerializeField]private TextMeshProUGUI _RatioText ;


			/// <summary>
			/// A non-positive max is ignored, which keeps the divisor in ProgressValue above zero;
			/// the default max is 1.
			/// </summary>
			public void setupMax (float max)
			{
				if (max <= 0)
						return;
			
				_max = max;
		}

		#region LayoutGroup Update

		public override void CalculateLayoutInputHorizontal ()
		{
				base.CalculateLayoutInputHorizontal ();
				// Axis 0 is horizontal, with min 0, preferred equal to the background width, and
				// flexible 0.
				SetLayoutInputForAxis (0, _backgroundImage.preferredWidth, 0, 0);
		}

		public override void CalculateLayoutInputVertical ()
		{
				// Vertical input (axis 1) comes from the background height; unlike the horizontal
				// pass, this one does not call the base method.
				SetLayoutInputForAxis (0, _backgroundImage.preferredHeight, 0, 1);
		}

		public override void SetLayoutHorizontal ()
		{
				// Both dimensions of the mask are set here, during the horizontal pass.
				RectTransform maskRect = _mask.GetComponent<RectTransform> ();
				Image maskImage = _mask.maskImage;
				maskRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, maskImage.preferredWidth);
				maskRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, maskImage.preferredHeight);

		}

		public override void SetLayoutVertical ()
		{
				RectTransform maskRect = _mask.GetComponent<RectTransform> ();
				Vector3[] localCorners = new Vector3[4];
				maskRect.GetLocalCorners (localCorners);
		}
	
		#endregion

		#region Basic Update

		private int _value;
		public int ProgressValue {
				get{ 
					return _value ; 
				}
				set{
				
				
						// The label is refreshed before the equality check, so it picks up a new
						// max even when the value is unchanged.
						if(_RatioText != null){
							_RatioText.text = string.Format("{0}/{1}",value,_max);
						}
						if (_value == value)
								return;
						// Value 3 with max 5 gives a fill of 0.6; value 7 with max 5 clamps to 1.
						float ratio = value / _max;
						ratio = Mathf.Clamp01 (ratio);
				_mask.Value = ratio ;
						_value = value;

						if (progressValueChangedHandler != null) {
								progressValueChangedHandler (value);
						}

			}
				
		}

		public void RequestUpdate ()
		{
				LayoutRebuilder.MarkLayoutForRebuild (this.rectTransform);
		}

		/// <summary>
		/// Resets the value and the fill without touching the label or raising the event.
		/// </summary>
		public void ResetProgress ()
		{
				_value = 0;
				_mask.Value = 0;
		}

		#endregion

	
	}
}
