using UnityEngine;

/// <summary>
/// Keeps the attached Rigidbody2D's simulated flag in step with the public simulate field every
/// frame.
/// </summary>
public class PhysicsSimlateToggle : MonoBehaviour {

	public bool simulate;
	
	private Rigidbody2D physicsBody;
	
	// Use this for initialization
	void Start () {
		physicsBody = GetComponent<Rigidbody2D> ();		
	}
	
	// Update is called once per frame
	void Update () {
		
		updateToggle ();
	}
	
	void updateToggle(){
		// Only writes when the value differs.
		if (physicsBody.simulated != simulate) {
			physicsBody.simulated = simulate;
		}
	}
}
