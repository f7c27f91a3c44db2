/*
 * Keeps the last hit data for a shot bubble and launches it: shootBubble records the launch
 * velocity, switches the attached Rigidbody2D to simulated and dynamic, then applies that velocity
 * as a single impulse.
 */
using UnityEngine;

public class CollisionInfo : MonoBehaviour
{
    public GameObject hitTarget = null;
    public Vector2 relativeVelocity;
    public Vector2 contactPoint;
    public Vector2 originalVeclotiy;

    public void reset()
    {
        hitTarget = null;
        relativeVelocity = Vector2.zero;
        contactPoint = Vector2.zero;
    }
    
    public void shootBubble(Vector2 velocity)
    {
        originalVeclotiy = velocity;
        
        Rigidbody2D bubbleRB = transform.GetComponent<Rigidbody2D>();
        bubbleRB.simulated = true;
        bubbleRB.isKinematic = false;
        bubbleRB.AddForce(velocity, ForceMode2D.Impulse);
    }
}
