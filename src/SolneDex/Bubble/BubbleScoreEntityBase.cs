/*
 * Abstract base for score labels: it exposes the displayed number as an int through the
 * TextMeshPro text, and Reset restores the label's position and opacity.
 */
using UnityEngine;
using TMPro;

namespace SolneDex.Bubble
{
	public abstract class BubbleScoreEntityBase : EntityBase
	{
		[SerializeField]
		protected TextMeshPro textMesh;

        /// <summary>
        /// Puts the text back at the entity's origin at full opacity, undoing the drift and fade
        /// that BubbleScoreEntity applies.
        /// </summary>
        public override void Reset()
        {
            textMesh.transform.localPosition = Vector3.zero;
            Color c = textMesh.color;
            textMesh.color = new Color(c.r, c.g, c.b, 1.0f);
        }

        public int Score
        {
            get
            {
                // int.Parse throws FormatException when the text is not a plain integer.
                return int.Parse(textMesh.text);
            }
            set
            {
                textMesh.text = value.ToString();
            }
        }
	}
}
