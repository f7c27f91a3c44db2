/*
 * Slides a combo badge in from the right screen edge when the combo reaches 3 or more, updates its
 * number, and slides it out when the combo resets or a visibility timer runs out. Delay is the
 * remaining show time, refilled by each qualifying combo and counted down by a coroutine started
 * on each slide-in. IsShowingCombo keeps show and hide from restarting slides that are already
 * under way.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using TMPro; // for text mesh pro
using UnityEngine.UI;

namespace SolneDex.Bubble.Play
{
	public class UICombo : BaseGameService
	{
		[SerializeField]
		private float ComboVisibleTime = 1.0f; // Displaytime for the combo
		
		[SerializeField]
		private TextMeshPro comboLabel;
		

		
		[SerializeField]
		private SpriteRenderer comboSpriteRender; // display combo texture
		
		// Visible Animation
		[SerializeField]
		private float showSpeed = 3f;
		[SerializeField]
		private float hideSpeed = 2f; // no combo then out

		private Vector3 defaultLocalPosition;
		private Vector3 hideLocalPosition;	

		private bool IsShowingCombo = false;
		private float Delay = 0.0f;

		
		[SerializeField]
		private bool ShowComboIfGreatThan = false;
		[SerializeField]
		private Animation _animation;
		
		public UICombo()
		{
			
		}
		
		public override void OnFinishSetup()
		{
			base.OnFinishSetup();

			Delay = 0f;
			this.IsShowingCombo = false;
			
			this.DoLayout();
			
			this.gameObject.SetActive(false);
			
			// Subscribe for Combo Event
			this.OnEvent<OnComboChangeEvent>().Subscribe(OnComboChange);
		}
		
		private void DoLayout()
		{
			var mainCamera = GamePlayScene.Instance.mainCamera;
			// Half the orthographic view width in world units, measured from the camera centre.
			float camRight = mainCamera.orthographicSize * mainCamera.aspect;
			
			defaultLocalPosition = this.transform.localPosition;
			
			// Off screen: the sprite centre sits half its width past the right edge; with camRight
			// 2.8 and width 2, x is 3.8.
			hideLocalPosition = new Vector3 (
				(camRight + comboSpriteRender.sprite.bounds.size.x / 2),
				defaultLocalPosition.y,
				defaultLocalPosition.z
			);
			
			// On screen, flush with the right edge; with the same numbers, x is 1.8.
			defaultLocalPosition = new Vector3 (
				(camRight - comboSpriteRender.sprite.bounds.size.x / 2),
				defaultLocalPosition.y,
				defaultLocalPosition.z
			);
			
			this.transform.localPosition = hideLocalPosition;
		}
		
		private void OnComboChange(OnComboChangeEvent e)
		{
			// A combo of 1 or 2 changes nothing; 0 zeroes Delay so a running Timer also ends on
			// its next frame.
			if (e.Combo == 0)
			{
				Delay = 0;
				HideCombo();
			}
			else if (e.Combo >= 3)
			{
				ShowCombo(ComboVisibleTime);	
			}
		}
		
		private IEnumerator Timer()
		{
			while (Delay > 0.0f)
			{
				// Time.deltaTime is zero while the game is paused, so the countdown holds.
				Delay -= Time.deltaTime;
				yield return null;
			}
			
			OnTimeout();
		}
		
		private void OnTimeout()
		{
			this.HideCombo();
		}
		
		private void ShowCombo(float time)
		{
			// Each combo refills the timer but never past ComboVisibleTime; with 1 second, 0.4
			// left plus 1 gives 1.4, clamped to 1.
			Delay += time;
			Delay = Mathf.Clamp(Delay, 0.0f, ComboVisibleTime);

			comboLabel.text = GamePlayScene.Instance.comboTracker.ComboCount.ToString();
			this.gameObject.SetActive(true);
			_animation.Play();

			// While already showing, only the number and animation refresh; the running Timer
			// picks up the new Delay.
			if (IsShowingCombo)
				return;

			IsShowingCombo = true;
			
			#region Sliding
			// Killing without completing drops a pending slide-out so its OnComplete does not
			// deactivate the badge.
			this.transform.DOKill(false);
			this.transform.DOLocalMove(
				this.defaultLocalPosition,
				this.showSpeed).SetSpeedBased();
			#endregion
			
			#region Timer
			this.StartCoroutine(Timer());
			#endregion
		}
		
		private void HideCombo()
		{
			if (!IsShowingCombo)
				return;

			IsShowingCombo = false;
			
			#region Sliding
			this.transform.DOKill(false);
			this.transform.DOLocalMove(
				this.hideLocalPosition,
				this.hideSpeed).SetSpeedBased().OnComplete(() => {
					this.gameObject.SetActive(false);
				});
			#endregion
		}	
	}
}
