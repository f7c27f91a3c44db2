/*
 * Gives the award bubble's render its type tag, its sprite bounds, a scale that fits the sprite
 * into one grid cell, and the switch for its plain sprite.
 */
namespace SolneDex.Bubble.Play
{
    using UnityEngine;

    /// <summary>
    /// Sprite-based award bubble that can be frozen or covered through the base state machine.
    /// </summary>
    public class Award3BubbleRender : TroubledBaseBubbleRender
    {
        [SerializeField]
        SpriteRenderer mainTexSprite;

        public override BubbleType.Type bubbleType { get { return BubbleType.Type.Award3Bubble; } }

        public override Bounds GetBounds()
        {
            return mainTexSprite.sprite.bounds;
        }

        public override void UpdateRadius(float gridRadius)
        {
            Bounds bounds = GetBounds();
            // The uniform scale fits the sprite's larger side to the cell diameter. For example,
            // radius 0.32 with a 0.8 x 0.7 sprite gives min(0.8, 0.914) = 0.8. The z scale is
            // kept.
            float scale = Mathf.Min(gridRadius * 2 / bounds.size.x, gridRadius * 2 / bounds.size.y);
            rootObject.transform.localScale = new Vector3(scale, scale, rootObject.transform.localScale.z);
            m_bubbleRadius = gridRadius;
        }

        public override void ShowNormalRender(bool show)
        {
            mainTexSprite.gameObject.SetActive(show);
        }
    }
}
