/*
 * Turns off the sibling Button component on the first OnBtnClicked call, so later clicks do
 * nothing; Start must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BtnRoot : MonoBehaviour {

    Button _button;
	// Use this for initialization
	void Start () {
        _button = GetComponent<Button>();
	}
	
	public void OnBtnClicked () {
        if (_button.enabled == true)
        {
            _button.enabled = false;
        }
	}
}
