/*
 * Walks the player avatar along the level map one level at a time. init indexes level markers
 * under container by their levelN names, places the avatar above the last level and picks the head
 * sprite from the Facebook profile. startMoveToLevel builds a straight line to the next marker,
 * and moveTarget advances along it each frame. On arrival it snaps to the end, updates _curLevel,
 * waits, re-enables the animator and reports the new level through the registered callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace SolneDex.Bubble
{
	public class PlayerMove : MonoBehaviour
	{

		private bool _isMoving = false;
		private Animator _anim;

		private float _runningTime;
		private float _percentage;
		private float _time;

		private bool _isloacal;

		private static readonly float MOVE_SPEED = 1.2f;

		private Dictionary<int, LevelItem> _targetPosMap = new Dictionary<int, LevelItem>();

		private int _curLevel = 1;

		public float pipiHeight = 1.52f;

		public GameObject container;

		private bool inited = false;

		private void Start ()
		{
			_anim = GetComponent<Animator> ();
		}

		private Vector3[] _vector3s;
		private Action<int> _onMoveArrived;
		public void init (int lastLevel)
		{
			_facebookManager = SingletonMonoBehavior<FacebookManager>.Instance;
			collectAllLevelPos ();
			_defaultSprite = HeadSpriteRenderer.sprite;
			// _curLevel starts at 1, so any other saved level places the avatar there at once
			// without a walk.
			if (_curLevel != lastLevel) {
				setTargetPos (lastLevel);
				_curLevel = lastLevel;
			}
			// The level must be in the map, or the dictionary lookup throws.
			enableLevelItem (_curLevel, true);
			FBUserDataInfor infor = _facebookManager.getDefaultPlayerInfor ();
			bool isLogin = _facebookManager.isLogin ();
			if (isLogin && infor != null && infor.texture != null) {
				HeadSpriteRenderer.sprite = infor.texture;
			} else {
				HeadSpriteRenderer.sprite = _defaultSprite;
			}
			_facebookManager.OnFbProfileImageLoaded += updatePlayerInforUI;

			inited = true;
		}

		Sprite _defaultSprite;

		public SpriteRenderer HeadSpriteRenderer;
		private FacebookManager _facebookManager;

		private void updatePlayerInforUI (FacebookUserInfo infor)
		{
			// Only the signed-in user's image changes the head. A stored texture wins over
			// building one from the loaded image, and a null result falls back to the default
			// sprite.
			if (infor.id == global::FB.UserId) {
				FBUserDataInfor defaultInfor = _facebookManager.getDefaultPlayerInfor ();
				Sprite sprite = null;
				if (defaultInfor != null) {
					sprite = defaultInfor.texture;
				} else {
					var texture = infor.GetProfileImage (FacebookProfileImageSize.square);
					sprite = Sprite.Create (texture
						, new Rect (0, 0, texture.width, texture.height)
						, new Vector2 (0.5f, 0.5f));
				}

				if (sprite == null) {
					HeadSpriteRenderer.sprite = _defaultSprite;
					return;
				}

				HeadSpriteRenderer.sprite = sprite;
			}
		}

		public void registerMoveArrived (Action<int> cb)
		{
			_onMoveArrived = cb;
		}

		public void collectAllLevelPos ()
		{
			LevelItem[] tmpLevelItems = container.GetComponentsInChildren<LevelItem> (true);
			foreach (var item in tmpLevelItems) {
				string levelName = item.gameObject.name;
				// A child named level12 maps to 12, and a name like levelBoss makes int.Parse
				// throw. Inactive children are included.
				if (levelName.StartsWith ("level")) {
					string levelNumber = levelName.Replace ("level", string.Empty);
					int levelIdx = int.Parse (levelNumber);
					_targetPosMap [levelIdx] = item;
				}
			}
		}

		private void setTargetPos (int level)
		{
			LevelItem levelItem = _targetPosMap [level];
			Vector3 pos = getPosFromTranform (levelItem.gameObject.transform);
			this.transform.position = pos;
		}

		private Vector3 getPosFromTranform (Transform tf)
		{
			Vector3 pos;
			Vector3 levelItemPos = tf.position;
			// The avatar sits 0.65 × pipiHeight above the marker, about 0.99 units with the
			// default 1.52, and keeps its own z.
			pos = new Vector3 (levelItemPos.x, tf.position.y + pipiHeight * 0.65f, this.transform.position.z);
			return pos;
		}

		private bool checkLevelValid (int nextLevel)
		{
			int dis = nextLevel - _curLevel;
			// Accepts only the level directly after the current one: from 5, 6 passes and 4 or 7
			// do not.
			return (dis > 0 && dis == 1);
		}

		public void startToNextLevel ()
		{
			int nextLevel = _curLevel + 1;
			startMoveToLevel (nextLevel);
		}

		public void startMoveToLevel (int nextLevel)
		{

			if (_isMoving
			    || !checkLevelValid (nextLevel)
			    || !inited) {
				return;
			}

			LevelItem targetLevelItem;
			if (!_targetPosMap.TryGetValue (nextLevel, out targetLevelItem)) {
				return;
			}
			_isloacal = false;
			// The animator stays off for the whole walk and is turned back on only after arrival.
			_anim.enabled = false;
			enableLevelItem (_curLevel, false);

			Vector3 pos = getPosFromTranform (targetLevelItem.gameObject.transform);
			generateMoveToTargets (pos, MOVE_SPEED);
			// _isMoving is still false here, so this call returns at once.
			stopMove (nextLevel);
			_isMoving = true;
			StartCoroutine (moveTarget (nextLevel));
		}

		public void stopMove (int nextLevel)
		{
			if (!_isMoving) {
				return;
			}

			_isMoving = false;
			StopCoroutine (moveTarget (nextLevel));
		}

		private void enableLevelItem (int level, bool isEnable)
		{
			LevelItem levelItem = _targetPosMap [level];
			levelItem.enableAnim (isEnable);
		}

		private float linear (float start, float end, float value)
		{
			return Mathf.Lerp (start, end, value);
		}

		private void applyMoveToTargets ()
		{
			// Mathf.Lerp clamps the fraction to 0..1, so a percentage past 1 still lands on the
			// end point.
			_vector3s [2].x = this.linear (_vector3s [0].x, _vector3s [1].x, _percentage);
			_vector3s [2].y = this.linear (_vector3s [0].y, _vector3s [1].y, _percentage);
			_vector3s [2].z = this.linear (_vector3s [0].z, _vector3s [1].z, _percentage);
			if (_isloacal) {
				transform.localPosition = _vector3s [2];
			} else {
				transform.position = _vector3s [2];
			}
			if (_percentage == 1) {
				if (_isloacal) {
					transform.localPosition = _vector3s [1];
				} else {
					transform.position = _vector3s [1];
				}
			}
		}

		private void generateMoveToTargets (object pos, float speed)
		{
			_vector3s = new Vector3[3];
			if (_isloacal) {
				// Slot 0 holds the start, slot 1 the end and slot 2 the current point. A pos other
				// than a Transform or Vector3 leaves the end equal to the start.
				_vector3s [0] = _vector3s [1] = transform.localPosition;
			} else {
				_vector3s [0] = _vector3s [1] = transform.position;
			}
			if (pos.GetType () == typeof(Transform)) {
				Transform tf = (Transform)pos;
				_vector3s [1] = tf.position;
			} else if (pos.GetType () == typeof(Vector3)) {
				_vector3s [1] = (Vector3)pos;
			}
			float distance = Mathf.Abs (
				                 Vector3.Distance (_vector3s [0], _vector3s [1])
			                 );
			// A zero distance makes _time 0, so after one update the percentage is infinite and
			// the walk completes.
			_time = distance / speed;
			_runningTime = 0;
			_percentage = 0;
		}

		private void updatePercentage ()
		{
			_runningTime += Time.deltaTime;
			_percentage = _runningTime / _time;
		}

		private void animUpdate ()
		{
			applyMoveToTargets ();
			updatePercentage ();
		}

		private void animComplete ()
		{
			_isMoving = false;
			if (_percentage > 0.5f) {
				_percentage = 1;
			} else {
				_percentage = 0;
			}
			applyMoveToTargets ();
		}

		IEnumerator moveTarget (int level)
		{
			yield return null;
			while (_isMoving) {
				if (_percentage < 1) {
					animUpdate ();
					yield return null;
				} else {
					// Clearing _isMoving in animComplete ends the loop after the wait and the
					// callback.
					animComplete ();
					_curLevel = level;
					enableLevelItem (level, true); 
					LevelItem levelItem = _targetPosMap [_curLevel];
					LevelScene.Instance.levelGame.pipiMap.recordContentPos (levelItem.transform.position);
					yield return new WaitForSeconds (1.1f);
					_anim.enabled = true;
					if (_onMoveArrived != null) {
						_onMoveArrived (_curLevel);
					}
				}
			}
		}
	}
}
