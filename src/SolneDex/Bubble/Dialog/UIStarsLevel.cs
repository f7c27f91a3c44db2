/*
 * Shows a star rating by turning on the first N images of a list set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// UI stars level.
    /// </summary>
    public class UIStarsLevel : MonoBehaviour
    {
        [SerializeField]
        private List<Image> _starsList;

        public List<Image> starsList
        {
            get { return _starsList; }
        }

        /// <summary>
        /// 初始化显示.
        /// </summary>
        void init()
        {
            for (int i = 0; i < _starsList.Count; i++)
            {
                _starsList[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Updates the stars U.
        /// </summary>
        /// <param name="stars">Stars.</param>
        public void UpdateStarsUI(int stars)
        {
            // Hiding every star first means a lower count shown after a higher one leaves no extra
            // stars lit.
            init();

            // The count is clamped to the list size: 5 stars with 3 images lights 3. Zero or a
            // negative count lights none.
            int max = Mathf.Min(stars, _starsList.Count);

            for (int i = 0; i < max; i++)
            {
                _starsList[i].gameObject.SetActive(true);
            }
        }
    }
}
