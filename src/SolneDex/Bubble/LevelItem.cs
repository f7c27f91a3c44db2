/*
 * Drives one level button on the level map. It reads its level number from its label text, asks
 * the level manager for that level's status, and sets the mode icon, the locked or normal sprite
 * and the star row from it. init must run first; until then the pointer handlers do nothing. A
 * friend head sprite is shown at once, or later through the manager's score texture event, which
 * OnDestroy unsubscribes. onScroll switches the whole object on or off by its distance from the
 * visible area, and a click on an unlocked level records the choice on the map and opens the play
 * dialog.
 */
using SolneDex.Bubble.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble
{
	public class LevelItem : MonoBehaviour
	{

		private int _levelIndex;
		private Animator _animator;

		private bool inited = false;
		public SpriteRenderer modeSprite;
		public Sprite classicMode;
		public Sprite hitMode;
		public Sprite saveMode;
		public Sprite wheelMode;
		public Sprite normalSprite;
		/// <summary>
		/// Holds the sprite the renderer had when init ran; updateBtn shows it again for locked
		/// levels.
		/// </summary>
		private Sprite _lockedSprite;
        private LevelManagerService _levelManager;
        private LevelGame _levelGame;

        public SpriteRenderer _spriteRenderer;
        public SpriteRenderer FriendHeadspriteRenderer;
        public TextMeshPro levelName;

        private FacebookManager _faceBookManager;

        void Start ()
		{

		}

        public void init(LevelGame levelgame)
        {
            _levelGame = levelgame;
            _levelManager = levelgame.levelManager;
			_faceBookManager = SingletonMonoBehavior<FacebookManager>.Instance;

			// Sets _levelIndex from the label, so the label must hold an integer; int.Parse throws
			// otherwise.
			syncLevelName();
			// Captured before updateItemUi, which may replace the renderer sprite with
			// normalSprite; swapping these two lines would store the unlocked look as the locked
			// one.
			_lockedSprite = _spriteRenderer.sprite;
			updateItemUi ();
			Sprite faceBookHeadSprite = _faceBookManager.getHeadSpriteByLevel(_levelIndex);
			if (faceBookHeadSprite == null)
			{
				// No head yet, so wait for the Facebook score texture callback; a repeated init
				// keeps one handler.
				_faceBookManager.onLoadedScoreTexture -= this.updateFriendHead;
				_faceBookManager.onLoadedScoreTexture += this.updateFriendHead;

			}
            else
            {
				Transform friendHeadParent = FriendHeadspriteRenderer.transform.parent;
				FriendHeadspriteRenderer.sprite = faceBookHeadSprite;
				friendHeadParent.gameObject.SetActive(true);
			}

			inited = true;
		}

		private void updateItemUi()
		{
			// Without a manager, or with no status for this index, the item keeps its prefab look.
			LevelStatus curLevelStatus = _levelManager != null ? _levelManager.getLevelStatus(_levelIndex) : null;
			if (curLevelStatus == null)
			{
				return;
			}
			updateModeIcon(curLevelStatus);
			updateBtn(curLevelStatus);
			updateStar(curLevelStatus);
		}

		public void enableAnim(bool enable)
		{
			LevelStatus curLevelStatus = _levelManager != null ? _levelManager.getLevelStatus(_levelIndex) : null;
			if (curLevelStatus == null || curLevelStatus.isLocked)
			{
				return;
			}
			Animator ani = gameObject.GetComponent<Animator>();
			ani.enabled = enable;
			updateBtn(curLevelStatus);

			// Needs a child named HaloAnim; without it FindChild returns null and the access
			// throws.
			GameObject haloAnim = transform.FindChild("HaloAnim").gameObject;
			haloAnim.SetActive(enable);
		}

		private void OnDestroy()
		{
			if (_faceBookManager != null)
			{
				_faceBookManager.onLoadedScoreTexture -= this.updateFriendHead;
			}
		}

		private void updateFriendHead(FBUserDataInfor info)
		{
			Sprite headSprite = null;
			// A null info means look up the head for this level again; an info for this level from
			// a user other than the player supplies its texture directly; any other event is
			// ignored.
			if (info == null)
			{
				headSprite = _faceBookManager.getHeadSpriteByLevel(_levelIndex);
			}
			else if (info.levelName == _levelIndex && !_faceBookManager.isPlayerId(info.userId))
			{
				headSprite = info.texture;
			}
			else
			{
				return;
			}
			Transform friendHeadParent = FriendHeadspriteRenderer.transform.parent;
			// With no head sprite the whole head frame is hidden rather than shown empty.
			if (headSprite == null)
			{
				friendHeadParent.gameObject.SetActive(false);
				return;
			}
			FriendHeadspriteRenderer.sprite = headSprite;
			friendHeadParent.gameObject.SetActive(true);
		}

		private void updateModeIcon(LevelStatus levelStatus)
		{
			LevelDefinition.GameMode gameMode = levelStatus.gameMode;
			Sprite newIcon = null;
			switch (gameMode)
			{
				case LevelDefinition.GameMode.CLASSIC:
					newIcon = classicMode;
					break;
				case LevelDefinition.GameMode.HIT:
					newIcon = hitMode;
					break;
				case LevelDefinition.GameMode.SAVE:
					newIcon = saveMode;
					break;
				case LevelDefinition.GameMode.WHEEL:
					newIcon = wheelMode;
					break;
			}
			// A mode with no case keeps the current icon.
			if (newIcon != null)
			{
				modeSprite.sprite = newIcon;
			}
		}

		private void updateBtn(LevelStatus levelStatus)
		{
			if (_spriteRenderer != null)
			{
				Sprite newIcon = null;
				if (!levelStatus.isLocked)
				{
					newIcon = normalSprite;
				}
				else
				{
					newIcon = _lockedSprite;
				}
				_spriteRenderer.sprite = newIcon;
			}
		}

		private void updateStar(LevelStatus levelStatus)
		{
			// A locked item keeps its star row as it is.
			if (levelStatus.isLocked)
			{
				return;
			}
			int star = levelStatus.stars;
			Transform starTransform = transform.Find("stars");
			Transform leftStar = starTransform.FindChild("starLeft");
			Transform midStar = starTransform.FindChild("starMid");
			Transform rightStar = starTransform.FindChild("starRight");
			float delta = 0.125f;
			// One star shows the middle star only, two the outer pair, three all of them, zero
			// none.
			leftStar.gameObject.SetActive(star > 1);
			midStar.gameObject.SetActive(star == 1 || star == 3);
			rightStar.gameObject.SetActive(star > 1);

			// With two stars the outer pair moves to 0.125 either side of the middle slot, so with
			// the middle at x 0 they sit at -0.125 and 0.125.
			if (star == 2)
			{
				Vector3 midLocalPos = midStar.transform.localPosition;
				Vector3 leftNew = new Vector3(midLocalPos.x - delta, midLocalPos.y, midLocalPos.z);
				Vector3 rightNew = new Vector3(midLocalPos.x + delta, midLocalPos.y, midLocalPos.z);
				leftStar.localPosition = leftNew;
				rightStar.localPosition = rightNew;
			}
		}
		
		private void syncLevelName()
		{
			_levelIndex = int.Parse(levelName.text);
		}

		public void onPointerDown()
		{
			if (!inited)
			{
				return;
			}
			LevelStatus curLevelStatus = _levelManager != null ? _levelManager.getLevelStatus(_levelIndex) : null;
			if (curLevelStatus == null || curLevelStatus.isLocked)
			{
				return;
			}
			// Press feedback is given only for playable levels; onPointerUp restores full scale.
			transform.localScale = new Vector3(0.9f,0.9f,1.0f);
		}

		public void onPointerUp()
		{
			if (!inited)
			{
				return;
			}
			LevelStatus curLevelStatus = _levelManager != null ? _levelManager.getLevelStatus(_levelIndex) : null;
			if (curLevelStatus == null || curLevelStatus.isLocked)
			{
				return;
			}
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}

		public void onPointerClick()
		{
			if (!inited)
			{
				return;
			}
			LevelStatus curLevelStatus = _levelManager != null ? _levelManager.getLevelStatus(_levelIndex) : null;
			if (curLevelStatus == null || curLevelStatus.isLocked)
			{
				return;
			}
			SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1, null);
			// The map is given the chosen level and this item's world position before the dialog
			// opens.
			_levelGame.pipiMap.selectLevel = _levelIndex;
			_levelGame.pipiMap.recordContentPos(this.transform.position);
			_levelGame.showGamePlayDialog(_levelIndex);
		}

		public void onScroll(Bounds visibleBounds)
		{
			Bounds myBounds = _spriteRenderer.bounds;
            float distance = 0.4f;
            float itemPixel = myBounds.min.y - distance;
            float itemPixelMax = myBounds.max.y + distance;

            // The item's range is padded by 0.4 and the visible range by 1.5 item heights on each
            // side. With an item of height 1 at y 12 to 13 and a visible range of 0 to 10, the
            // limit is 11.5 and the item's padded lower edge is 11.6, so the item is deactivated.
            float minBounds = visibleBounds.min.y - myBounds.size.y * 1.5f;
            float maxBounds = visibleBounds.max.y + myBounds.size.y * 1.5f;

            
            bool visible = itemPixelMax >= minBounds && itemPixel <= maxBounds;
			// SetActive is called only when the state changes.
			if (gameObject.activeInHierarchy != visible)
			{
				gameObject.SetActive(visible);
			}
		}

		/// <summary>
		/// Sets the index. Also updates visuals
		/// </summary>
		/// <param name="newIndex">New index.</param>
		public void setLevelIndex(int newIndex)
		{
			_levelIndex = newIndex;

			updateLevelNumber();
		}

		/// <summary>
		/// Updates the level number in visuals
		/// </summary>
		public void updateLevelNumber()
		{
			// Writes the number back into the label that syncLevelName parses, which keeps the two
			// in step.
			levelName.text = _levelIndex.ToString();
		}
	}
}
