/*
 * Component holding a read-only visible flag that only its constructor sets.
 */
using UnityEngine;

public class OnSetDimVisibleEvent : MonoBehaviour {

    public bool visible
    {
        get;
        private set;
    }

    public OnSetDimVisibleEvent(bool visible)
    {
        this.visible = visible;
    }
}
