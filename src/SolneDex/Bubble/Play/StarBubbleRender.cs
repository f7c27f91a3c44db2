/*
 * Sizes the star sprite to one cell: UpdateRadius scales the root so the sprite's larger side
 * spans the cell's diameter.
 */
namespace SolneDex.Bubble.Play
{
    using UnityEngine;

    /// <summary>
    /// Sprite-based star bubble, scaled so the sprite fits one cell.
    /// </summary>
    public class StarBubbleRender : BubbleRender
    {
        [SerializeField]
        SpriteRenderer mainTexSprite;

        public override BubbleType.Type bubbleType { get { return BubbleType.Type.StarBubble; } }

        public override Bounds GetBounds()
        {
            return mainTexSprite.sprite.bounds;
        }

        public override void UpdateRadius(float gridRadius)
        {
            Bounds bounds = GetBounds();
            // For radius 0.5 and a 2 by 1 sprite, scale is min(0.5, 1) = 0.5, so the sprite fits
            // both ways.
            float scale = Mathf.Min(gridRadius * 2 / bounds.size.x, gridRadius * 2 / bounds.size.y);
            rootObject.transform.localScale = new Vector3(scale, scale, rootObject.transform.localScale.z);
            m_bubbleRadius = gridRadius;
        }
    }
}
