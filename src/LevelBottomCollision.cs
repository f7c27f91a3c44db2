/*
 * When this trigger enters a collider tagged levelBottom while the parent's Rigidbody2D is not
 * moving up, it asks onHitLevelBottom whether to stop and then freezes the body by making it
 * kinematic.
 */
using UnityEngine;
using System;
using SolneDex.Bubble.Play;

public class LevelBottomCollision : MonoBehaviour
{
    public event Func<Collider2D, bool> onHitLevelBottom;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "levelBottom")
        {
            Rigidbody2D playerBody = transform.parent.GetComponent<Rigidbody2D>();
            // The dot product with up gives the vertical speed, so zero counts as falling; with
            // several handlers, only the last handler's return value decides.
            float playerVelY = Vector2.Dot(playerBody.velocity, Vector2.up);
            if (playerVelY <= 0)
            {
                // Without a handler the body stops; a handler returning false keeps it moving.
                bool shouldCallbackOverride = true;

                if (onHitLevelBottom != null)
                    shouldCallbackOverride = onHitLevelBottom(other);

                if (shouldCallbackOverride)
                {
                    playerBody.isKinematic = true;
                }
            }
        }
    }
}
