/*
 * Exercises EventDispatcher. Start subscribes a handler for DumpyEvent on a private dispatcher,
 * then Update publishes 200 such events every frame, each with an empty name.
 */
using UnityEngine;
using SolneDex;
using SolneDex.Bubble;
using System;

public class TestEventDispatch : MonoBehaviour {
	EventDispatcher dispatcher = new EventDispatcher();
	struct DumpyEvent{
		public string name;
	}
	// Use this for initialization
	void Start () {		
		dispatcher.OnEvent<DumpyEvent> ().Subscribe (OnReceiveEvent);
	}


	void OnReceiveEvent(DumpyEvent e){
	}


	void SendEvent(){
		DumpyEvent e = default(DumpyEvent);
		e.name = string.Empty;
		dispatcher.Publish<DumpyEvent>(e);


	}


	
	void Update () {
		int repeatCount = 200;
		// The post-decrement tests the old value, so the body runs exactly 200 times.
		while (repeatCount -- > 0) {
			SendEvent();
		}
	}
}
