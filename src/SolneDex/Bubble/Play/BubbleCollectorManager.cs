using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The row of buckets at the bottom of the game frame; bounds are those of the buckets'
    /// sprites.
    /// </summary>
    public class BubbleCollectorManager : BubbleCollectorManagerBase
    {
        public override Bounds getBounds()
        {
            Bounds bounds = getBucketBounds(0);
            for (int i = 1; i < collectors.Count; i++)
            {
                Bounds bucket = getBucketBounds(i);
                bounds.Encapsulate(bucket.min);
                bounds.Encapsulate(bucket.max);
            }
            return bounds;
        }

        public override Bounds getBoundsWorld()
        {
            Bounds bounds = getBounds();
            bounds.center = transform.TransformPoint(bounds.center);
            bounds.size = transform.TransformVector(bounds.size);
            return bounds;
        }

        /// <summary>
        /// Puts the bottom of the buckets on the bottom of the game frame, centred on it.
        /// </summary>
        public override void DoLayout()
        {
            Rect frame = playScene.playSceneUI.gameFrame;
            Bounds bounds = getBoundsWorld();
            Vector3 p = transform.position;
            transform.position = new Vector3(frame.center.x, p.y + frame.yMin - bounds.min.y, p.z);
        }

        public override Bounds getBucketBounds(int i)
        {
            return getBucketBounds(collectors[i].gameObject);
        }

        /// <summary>
        /// The bucket's sprite bounds in this object's space.
        /// </summary>
        public override Bounds getBucketBounds(GameObject bucket)
        {
            Bounds world = bucket.GetComponent<SpriteRenderer>().bounds;
            return new Bounds(transform.InverseTransformPoint(world.center), transform.InverseTransformVector(world.size));
        }
    }
}
