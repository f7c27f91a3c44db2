/*
 * Runs the first-start tutorial. A finger animation fades in and starts after a short delay, and
 * the first press or touch fades it out and completes the tutorial.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

namespace SolneDex.Bubble.Play
{
	public class FirstStartTutorial : BaseTutorial
	{
	    [SerializeField]
	    private Image _fingerImage;
	    [SerializeField]
	    private Animation _fingerAnimation;
		[SerializeField]
	    private CanvasGroup _canvasGroup;

	    public override TutorialType Type { get { return TutorialType.FirstStart; } }


	    public override void ShowTutorial()
	    {
	        base.ShowTutorial();
	        PlayFingerAnim();

	    }

	    private void PlayFingerAnim()
	    {
	        // Half speed from the middle of the clip; sampling the clip at half its length sets
	        // the finger pose before the 0.5-second delayed Play starts.
	        var state = _fingerAnimation["MoveFinger"];
	        state.speed = 0.5f;
	        state.normalizedTime = 0.5f;
	        _fingerAnimation.clip.SampleAnimation(_fingerAnimation.gameObject, _fingerAnimation.clip.length/2);
	        _canvasGroup.alpha = 0;
	        _canvasGroup.DOFade(1, 0.3f);

	        StartCoroutine(DelayFingerAnim());
	    }

		private IEnumerator DelayFingerAnim()
		{
	        yield return new WaitForSeconds(0.5f);
	        _fingerAnimation.Play();
	    }

	    void Update()
	    {
	        // Interactable doubles as a one-shot guard: OnPointerClick clears it, so a held press
	        // triggers the fade-out only once.
	        if (!_canvasGroup.interactable)
	            return;

	        if (Input.GetMouseButton(0) || Input.touchCount > 0)
	            OnPointerClick();
	    }

	    private void OnPointerClick()
	    {
	        _canvasGroup.interactable = false;
	        // StopTutorial waits for the 0.3-second fade so the completion handler does not remove
	        // the overlay while it is still visible.
	        _canvasGroup.DOFade(0, 0.3f).OnComplete(()=>
	        {
	            StopTutorial();
	        });
	    }
	}
}
