/*
 * Test behaviour wired from the inspector. updateTimeText copies a time string into timeText, and
 * OnCompleted writes a log line.
 */
using UnityEngine;
using UnityEngine.UI;
using SolneDex.Bubble;

public class TestCountDown : MonoBehaviour {
	public Text timeText;
	public CountDownTimer timer ;
	public TopStatusBar topStatusBar;
	// Use this for initialization
	void Start () {
		System.DateTime now = System.DateTime.Now;
	}


	public void OnStartCountDownClicked(){
	}


	public void OnStopCountDownClicked(){
	}
	void updateTimeText(string time){
		timeText.text = time;
	}


	void OnCompleted(){
		Debug.Log ("TestCountDown: OnCompleted======================> ");
	}




}
