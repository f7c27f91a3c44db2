/*
 * When no Animation is assigned, finds one on the same GameObject and plays it at start; if none
 * exists it does nothing.
 */
using UnityEngine;

public class DiscountBoardAnim : MonoBehaviour
{
    public Animation DiscountBoardAnimation;
	// Use this for initialization
	void Start ()
	{
	    if (DiscountBoardAnimation == null)
	    {
	        DiscountBoardAnimation = this.GetComponent<Animation>();
	        if (DiscountBoardAnimation == null)
	        {
	            return;
	        }
	        DiscountBoardAnimation.Play();
	    }
	}
}
