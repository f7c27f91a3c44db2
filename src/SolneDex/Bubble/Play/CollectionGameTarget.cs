/*
 * Tracks a collection goal on the board's roof row. One diamond marker is spawned per roof cell,
 * markers under placed bubbles are hidden, and each bubble removed from a roof cell reveals its
 * marker and launches a collect effect. m_collectionCount holds how many markers are showing and
 * feeds the target UI; once it reaches the required count, the goal is reported and the handlers
 * are unhooked. The whole row shows or hides with the bubble manager's visible range, and a
 * looping DOTween pulse scales the showing markers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SolneDex.Bubble.Balloon;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Play
{
	public class CollectionGameTarget : GamePlayTarget 
	{
		#region private

		private Tweener animTween;
		private List<CollectionEntity> targets = new List<CollectionEntity>();
		/// <summary>
		/// Number of showing markers needed to complete the goal.
		/// </summary>
		private int _maxCollectionCount = 6;
		public float TargetDefaultScale = 0.8f;

		#endregion

		public CollectionGameTarget()
		{

		}

		public int m_collectionCount { get; private set; }

		public override TargetType type 
		{
			get { return TargetType.Collection; }
		}

		public override void OnFinishSetup ()
		{
			base.OnFinishSetup ();
			playScene.bubbleMananger.OnVisibleRangeChangeEvent += OnVisibleRangeUpdate;
			this.OnEvent<OnGameResumeEvent>().Subscribe(OnGameResume);
			this.OnEvent<OnGamePauseEvent>().Subscribe(OnGamePaused);
			this.OnEvent<OnGameExitEvent>().Subscribe(OnGameExit);
		}

		private void OnAnimTweenUpdate(float s)
		{
			for (int i = 0; i < targets.Count; i++)
			{
				var t = targets[i];
				if(t.gameObject.activeSelf)
					t.transform.localScale = new Vector3(s, s, 1);
			}
		}

		private void OnGameExit(OnGameExitEvent e)
		{
			for (int i = 0; i < targets.Count; i++)
			{
				var t = targets[i];
				t.Despawn();
			}
		}
		private void OnGameResume(OnGameResumeEvent e)
		{
			if (animTween == null)
			{
				// With the default scale this pulses from 0.8 down to 0.48 over one second, back
				// and forth forever, after a half-second delay; it starts paused so it runs only
				// while the row is visible.
				animTween = 
					DOVirtual
						.Float(TargetDefaultScale * 1f, TargetDefaultScale * 0.6f, 1, OnAnimTweenUpdate)
						.SetEase (Ease.OutQuad)
						.SetLoops (-1, LoopType.Yoyo)
						.SetDelay (0.5f);
				animTween.Pause ();
			}

			if (IsVisible && !animTween.IsPlaying ())
				animTween.Play ();
		}

		private void OnGamePaused(OnGamePauseEvent e)
		{
			animTween.Pause ();
		}

		/// <summary>
		/// Only bubbles on the roof row map to a marker, matched by column X; a bubble on any other
		/// row gives null.
		/// </summary>
		private CollectionEntity GetTargetByItem(BubbleItem item)
		{
			var boardTopY = playScene.gameLevel.m_roofPoint.Y;
			if (boardTopY == item.hexPoint.Y)
			{
				return targets.FirstOrDefault (c => c.hexPoint.X == item.hexPoint.X);
			}

			return null;
		}

		private bool IsCollectionVisible(CollectionEntity target)
		{
			return target.gameObject.activeSelf;
		}

		/// <summary>
		/// A bubble settling on a roof cell covers its marker; the count drops only if the marker
		/// was still showing, so a second add on the same cell does not count twice.
		/// </summary>
		private void OnAddBubble(BubbleItem item)
		{
			if (item.m_bubbleLogic.Data.IsSpecialAmmo)
				return;

			CollectionEntity target = GetTargetByItem (item);
			if (target == null)
				return;

			if (IsCollectionVisible (target))
			{
				target.gameObject.SetActive (false);
				m_collectionCount -= 1;
			}

			UpdateTargetUI ();
		}

		private void OnRemoveBubble(BubbleItem item)
		{
			if (item.m_bubbleLogic.Data.IsSpecialAmmo)
				return;

			CollectionEntity target = GetTargetByItem (item);
			if (target == null)
				return;

			if (!IsCollectionVisible (target))
			{
				target.gameObject.SetActive (true);
				m_collectionCount += 1;
			}

			//check conditions
			if (m_collectionCount >= _maxCollectionCount)
			{
				// With 6 required, the removal that takes the count from 5 to 6 unhooks everything
				// and reports the goal before the effect below plays.
				ReleaseResource ();
				OnTargetAcquired ();
			}

			DoCollection (target);
		}

		/// <summary>
		/// The flying diamond goes under the scene's object root rather than this row, so hiding
		/// the row does not hide it.
		/// </summary>
		private void DoCollection(CollectionEntity mark)
		{
			CollectionEntity entity = playScene.prefabFactory.SpawnEntity<CollectionEntity>(EntityType.Type.CollectionDiamond);
			entity.transform.parent = playScene.objectRoot.transform;
			entity.transform.position = mark.transform.position;
			entity.Init (this, playScene);
			entity.DoCollection ();

			SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Collect_Diamon, entity.gameObject);
		}

		public override void OnDropToTarget ()
		{
			base.OnDropToTarget ();
			UpdateTargetUI ();
		}

		private void ReleaseResource()
		{
			playScene.gameLevel.onAddBubbleEvent -= OnAddBubble;
			playScene.gameLevel.onRemoveBubbleEvent -= OnRemoveBubble;
			playScene.bubbleMananger.OnVisibleRangeChangeEvent -= OnVisibleRangeUpdate;

			animTween.Kill (true);
			animTween = null;
			IsVisible = false;

			this.OnEvent<OnGameResumeEvent>().Unsubscribe(OnGameResume);
			this.OnEvent<OnGamePauseEvent>().Unsubscribe(OnGamePaused);
		}

		/// <summary>
		/// Toggles this object and with it every marker parented under it in SetupTarget.
		/// </summary>
		private bool IsVisible
		{
			get
			{
				return gameObject.activeSelf;
			}

			set 
			{
				gameObject.SetActive (value);
			}
		}

		/// <summary>
		/// The row shows when the roof row lies between bottom and top inclusive; for example top
		/// 20, bottom 10 and roof 12 shows it. The pulse is resumed or paused along with it.
		/// </summary>
		private void OnVisibleRangeUpdate(int top, int bottom)
		{
			var boardTopY = playScene.gameLevel.m_roofPoint.Y;
			bool shouldBeVisible = (boardTopY <= top && boardTopY >= bottom);
			bool oldVisible = IsVisible;

			if (shouldBeVisible && !IsVisible)
			{
				IsVisible = true;

				if (animTween != null)
					animTween.Play ();
			}
			else if(!shouldBeVisible)
			{
				if (oldVisible)
				{
					IsVisible = false;

					if (animTween != null)
						animTween.Pause ();
				}
			}
		}

		/// <summary>
		/// The UI maximum is the required count, not the number of markers spawned.
		/// </summary>
		internal override void OnLevelReloaded(OnLevelReloadEvent e)
		{
			base.OnLevelReloaded (e);

			var ui =  playScene.playSceneUI.uiTarget;
			ui.SetMaxTarget(_maxCollectionCount);
			UpdateTargetUI ();
		}

		private void UpdateTargetUI()
		{
			var ui = playScene.playSceneUI.uiTarget;
			ui.SetTargetCount (m_collectionCount);
		}

		public override void SetupTarget ()
		{
			base.SetupTarget ();
			playScene.gameLevel.onAddBubbleEvent += OnAddBubble;
			playScene.gameLevel.onRemoveBubbleEvent += OnRemoveBubble;

			// The count starts at one per roof cell, all showing; the loop then hides cells
			// already filled in level data through OnAddBubble, which lowers it.
			int collectionCount = GameLevel.MAX_BUBBLE_IN_WIDTH;
			var roofPoint = playScene.gameLevel.m_roofPoint;
			m_collectionCount = collectionCount;

			for (int i = 0; i < collectionCount; i++) 
			{
				CollectionEntity collection = playScene.prefabFactory.SpawnEntity<CollectionEntity>(EntityType.Type.CollectionDiamond);

				HexPoint collectionHexPoint = GameUtil.OffsetPointToHexPoint (i, roofPoint.Y);
				Vector2 collectionPosition = playScene.gameLevel.CubicToBubblesObjectPosition(collectionHexPoint);

				collection.transform.SetParent(transform, true);
				collection.transform.localScale = new Vector3(TargetDefaultScale, TargetDefaultScale, 1);
				collection.transform.localPosition = collectionPosition;
				collection.hexPoint = collectionHexPoint;
				targets.Add (collection);
				collection.gameObject.SetActive (true);

				//hide the targets covered by bubbles already placed in the level
				var bubInfo = playScene.gameLevel.levelData.GetLevelItemInfo (collectionHexPoint);
				if (bubInfo != null)
				{
					OnAddBubble (bubInfo);
				}
			}
		}
	}

}
