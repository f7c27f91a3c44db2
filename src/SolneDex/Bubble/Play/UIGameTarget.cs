/*
 * Shows the game-mode icon and a current-of-maximum counter for the level goal. Goal classes set
 * the maximum at reload and the current count on updates, and each count update rewrites the text
 * and replays the animation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SolneDex.Bubble.Play
{
	public class UIGameTarget : BaseGameService 
	{
		[SerializeField]
		private Image _gameTypeIcon;
		[SerializeField]
		private TextMeshProUGUI _text;
		[SerializeField]
		private Animation _animation;

		public Sprite gameTypeSpriteSave;
		public Sprite gameTypeSpriteHit;
		public Sprite gameTypeSpriteWheel;
		public Sprite gameTypeSpriteClassic;

		private int _maxTarget;
		private int _curTarget;



		public UIGameTarget()
		{

		}
			
		public int m_maxTarget { get { return _maxTarget; } }

		public override void OnFinishSetup ()
		{
			// Subscribes before base setup so the layout runs on game enter.
			this.OnEvent<OnGameEnterEvent> ().Subscribe (OnGameEnter);
			base.OnFinishSetup ();
		}

		private void OnGameEnter(OnGameEnterEvent e) 
		{
			DoLayout ();
		}

		private void DoLayout()
		{
			var playScene = GamePlayScene.Instance;
			// Modes other than these four leave the icon sprite unchanged.
			switch (playScene.gameMode.mode) 
			{
			case LevelDefinition.GameMode.CLASSIC:
				_gameTypeIcon.sprite = gameTypeSpriteClassic;
				break;
			case LevelDefinition.GameMode.HIT:
				_gameTypeIcon.sprite = gameTypeSpriteHit;
				break;
			case LevelDefinition.GameMode.SAVE:
				_gameTypeIcon.sprite = gameTypeSpriteSave;
				break;
			case LevelDefinition.GameMode.WHEEL:
				_gameTypeIcon.sprite = gameTypeSpriteWheel;
				break;
			}
		}

		public void ResetTarget()
		{
			SetTargetCount (0);
		}

		public void SetMaxTarget(int targetCount)
		{
			// Only stores the value; the text changes on the next SetTargetCount.
			_maxTarget = targetCount;
		}

		public void SetTargetCount(int targetCount)
		{
			_curTarget = targetCount;
			UpdateTargetCount ();
		}

		public void UpdateTargetCount()
		{
			// Rendered as current/maximum, for example 2/6.
			_text.text = string.Format ("{0}/{1}", _curTarget, _maxTarget);
			_animation.Play();
		}

		public Vector3 GetTargetPosition()
		{
			var v = _gameTypeIcon.transform.position;
			// Returns the icon's world position with z one unit lower.
			v.z = v.z - 1f;
			return v;
		}
	}
}
