using UnityEngine;

public class CameraDisabler : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Turns off this object's camera as soon as it wakes.
        GetComponent<Camera>().enabled = false;
    }
}
