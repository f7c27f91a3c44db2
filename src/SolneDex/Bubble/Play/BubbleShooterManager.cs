/*
 * Runs the shooter's ammo: slot First is loaded, Second waits behind it, and Third feeds Second
 * only once unlocked. The queue behind the slots is m_ammoStack, whose entries have a fixed type
 * and are popped first, plus m_ammoVirtualCount, whose colours are drawn from the
 * m_typeColorRandom shuffle bag only when PopAmmo needs one. Awake gathers the slots, Start
 * fetches singletons and subscribes to loading, OnGameLoaded subscribes the rest, and OnGameStart
 * builds the bag, which stays null until then. Slot moves go through ConsumeAmmo and FillSlot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using SolneDex.Bubble.Audio;
namespace SolneDex.Bubble.Play{
	public class BubbleShooterManager : MonoBehaviour
	{
		private GamePlayScene _playScene;
		[SerializeField]
		private ShooterIndicator shooterIndicator;
		GameLevel m_gameLevel;
		RandomBubbleManager m_randomColorManager;
		//--------bubble priority
		public BubbleShuffleBag<BubbleTypeColor> m_typeColorRandom {get;private set;}
		/// <summary>
		/// Queued ammo whose colour is not decided yet; PopAmmo draws one from the bag per unit.
		/// </summary>
		int m_ammoVirtualCount;
		/// <summary>
		/// Queued ammo with a fixed type, always popped before virtual ammo; PushAmmo adds to the
		/// front.
		/// </summary>
		LinkedList<BubbleTypeColor> m_ammoStack;
		/// <summary>
		/// Counts only the queue; GetBubbleQueueCount adds the bubbles held in slots one and two.
		/// </summary>
		public int m_ammoCount{
			get {return m_ammoStack.Count+m_ammoVirtualCount;}
		}
		[SerializeField]
		[UnityEngine.Range(0,90)]
		private float angleClamp;

		public float m_angleClamp{
			get {return angleClamp;}
		}
		public float ammoSwitchDuration
		{
			get {return _ammoSwitchDuration;}
		}
		[SerializeField]
		private float _ammoSwitchDuration = 1.0f;
		/// <summary>
		/// Set on each game load; while true FillSlots spawns queue ammo straight into slot two,
		/// otherwise slot three is filled and passes its bubble to slot two.
		/// </summary>
		public bool m_thirdSlotIsLocked{get;private set;}
		/// <summary>
		/// Indexed by (int)BubbleSlotName; the array has three entries, filled in Awake.
		/// </summary>
		private BaseAmmoSlot[] _ammoSlots;
		#region UNITY_EVENTS
		void Awake()
		{
			// Slots are gathered before Start, so lookups through GetBubbleAmmoSlot work by the
			// time any subscription fires.
			CollectBubbleSlot();
		}

		// Use this for initialization
		void Start ()
		{
			_playScene = GamePlayScene.Instance;
			m_gameLevel = SingletonMonoBehavior<GameLevel>.Instance;
			// Everything else is subscribed only after the game has loaded.
			_playScene.OnEvent<OnGameLoadedEvent>().Subscribe(OnGameLoaded);
			m_randomColorManager = SingletonMonoBehavior<RandomBubbleManager>.Instance;
			m_ammoStack = new LinkedList<BubbleTypeColor>() ;
			m_gameLevel.onAddBubbleEvent+=OnAddBubble;
		}
		void OnGameLoaded(OnGameLoadedEvent e)
		{
			_playScene.OnEvent<OnSceneLayoutFinishEvent>().Subscribe(OnSceneLayoutFinish);
			m_thirdSlotIsLocked = true;
			_playScene.OnEvent<OnPlayerClickInventoryItemEvent>().Subscribe(OnPlayerClickInventoryItem);
			_playScene.OnEvent<OnBubbleTypeRunOutEvent>().Subscribe(OnBubbleTypeRunOut);
			_playScene.OnEvent<OnGameStartEvent>().Subscribe(OnGameStart);
		}
		//event base on OnGameLoadedEvent, fire when game ready
		void OnGameStart(OnGameStartEvent e)
		{
			// Rebuilds the bag from the level's colours, then sets the virtual count from the
			// level queue, which also empties m_ammoStack.
			ResetAmmoProbabilityFromUsedColor();
			SetVirtualCount(PlaySceneSettings.Instance.levelDefinition.queue);
			//remove pre loaded ammo
			BaseAmmoSlot slot1 = GetBubbleAmmoSlot(BubbleSlotName.First);
			BaseAmmoSlot slot2 = GetBubbleAmmoSlot(BubbleSlotName.Second);
			// Bubbles already sitting in slots one and two are removed so the shown count starts
			// at the level's queue value.
			if(slot1.m_bubble != null)
			{
				var pre = slot1.ConsumeAmmo();	
				pre.DestroyBubble(0,0.1f);
			}
			if(slot2.m_bubble != null)
			{
				var pre = slot2.ConsumeAmmo();
				pre.DestroyBubble(0,0.1f);
			}
			UpdateQueueCountLabel();
		}
		/// <summary>
		/// Returns true when the angle is below angleClamp or above 360 minus it; with a clamp of
		/// 80, 30 and 300 pass, while 80 and 200 fail.
		/// </summary>
		public bool IsAngleValid(float angle)
		{
			float min = m_angleClamp;
			float max = 360-m_angleClamp;
			if(angle > max || angle < min)
				return true;
			return false;
		}
		/// <summary>
		/// Angles in (min, 180] snap to min and those in (180, max) snap to max; with a clamp of
		/// 80, 120 becomes 80, 200 becomes 280, and 30 stays 30.
		/// </summary>
		public float ClampAngle(float angle)
		{
			float min = m_angleClamp;
			float max = 360-m_angleClamp;
			if(angle <= 180 && angle  > min)
			{
				return min;
			}
			if(angle > 180 && angle < max)
			{
				return max;
			}
			return angle;
		}
		void OnPlayerClickInventoryItem(OnPlayerClickInventoryItemEvent e)
		{
			// Only special ammo can be inserted this way.
			if(e.bubbleType == BubbleType.Type.RegularBubble)
			{
				return;
			}
			// Refused while slot two already holds special ammo, so at most one special bubble is
			// queued behind the loaded one.
			if(HasSpecialAmmoLoadedAtPrepareSlot())
				return;
			var bubbleAmmo = GetBubbleAmmoInSlot(BubbleSlotName.First);
			// A tutorial bubble in slot one cannot be replaced.
			if(bubbleAmmo!=null && bubbleAmmo.m_spawnReason == BubbleSpawnReason.Tutorials)
				return;
			BubbleSpawnReason reason = BubbleSpawnReason.Inventory;
			if(e.fromTutorial)
				reason = BubbleSpawnReason.Tutorials;
			PushBackTopAmmo(new BubbleTypeColor(e.bubbleType), reason);
		}
		bool HasSpecialAmmoLoadedAtPrepareSlot()
		{
			var slot = GetBubbleAmmoSlot(BubbleSlotName.Second);
			if(slot.m_bubble != null && slot.m_bubble.Data.IsSpecialAmmo)
			{
				return true;
			}
			return false;
		}
		#endregion
		#region Auto fill policy
		//there is two bubble slots
		//using this to fill the ammo fill policy
		//always getting ammo from indicatprSlot(s)
		void OnBubbleTypeRunOut(BaseAmmoSlot slot, BubbleTypeColor typeColor)
		{
			BubbleLogicEntity preloadedBubble = slot.m_bubble;
			if(preloadedBubble == null)
			{
				preloadedBubble = slot.m_dropingBubble;
			}
			if(preloadedBubble == null)
			{
				return;
			}
			if(_playScene.gameMode.m_curGameState != GameState.Playing)
				return;
			if(preloadedBubble.m_bubbleType!= BubbleType.Type.RegularBubble)
			{
				return;
			}
			if(m_typeColorRandom.HasItem(preloadedBubble.m_typeColor))
			{
				return;
			}
			BubbleTypeColor nextType = m_typeColorRandom.NextItem();
			// ResetAmmoProbabilityFromUsedColor and OnAddBubble add only regular entries, so any
			// other type drawn here is logged as an error.
			if(nextType.type != BubbleType.Type.RegularBubble)
			{
				UnityEngine.Debug.LogError("OnBubbleTypeRunOut, bug, cannot get bubble");
				return;
			}
			preloadedBubble.SetColor(nextType.color);
		}
		/// <summary>
		/// Runs when a colour is gone from the board. At least one colour is always kept in the
		/// bag, and nothing changes once the target is acquired.
		/// </summary>
		void OnBubbleTypeRunOut(OnBubbleTypeRunOutEvent e)
		{
			Debug.Log("OnBubbleTypeRunOut + "+e.typeColor);
			if(e.typeColor.type != BubbleType.Type.RegularBubble)
				return;
			if(m_typeColorRandom.Count <=1)
			{
				return;
			}
			if(_playScene.gameMode.m_gamePlayTarget.isTargetAcquired)
			{
				return;
			}
			
			// The colour leaves the bag before the slots are recoloured, so NextItem inside the
			// slot handler cannot hand it back.
			m_typeColorRandom.RemoveItem(e.typeColor);
			m_typeColorRandom.Update();
			// Fixed queue entries of that colour become virtual ammo, so the total count is
			// unchanged while their colour is redrawn later.
			RemoveAmmoInStack(e.typeColor);
			var slot2 = GetBubbleAmmoSlot(BubbleSlotName.Second);
			var slot1 = GetBubbleAmmoSlot(BubbleSlotName.First);
			var slot3 = GetBubbleAmmoSlot(BubbleSlotName.Third);

			if(slot1!=null)
			{
				OnBubbleTypeRunOut(slot1, e.typeColor);
			}
			if(slot2!=null)
			{
				OnBubbleTypeRunOut(slot2, e.typeColor);
			}
			if(slot3!=null)
			{
				OnBubbleTypeRunOut(slot3, e.typeColor);
			}

			// The aim indicator is refreshed because slot one's colour may just have changed.
			if(slot1.m_bubble != null)
				UpdateIndicator();
		}

		#endregion
		/// <summary>
		/// Called from FillSlotsFirstTime; each call adds one more handler to slot one's event.
		/// </summary>
		void ListenAnimation()
		{	
			var slot1 = GetBubbleAmmoSlot(BubbleSlotName.First);
			slot1.m_eventOnHasBubble+=this.OnBubbleSlotHasBubble;
		}
		#region Events

		//use this for swap arrow anim action
		void OnBubbleSlotHasBubble(BaseAmmoSlot ammoSlot)
		{
			OnBubbleAmmoSwitch(ammoSlot.order, ammoSlot.m_bubble);
		}
		void OnSceneLayoutFinish(OnSceneLayoutFinishEvent args)
		{
			DebugUtils.Log("add ammo policy");
			var slot1 = GetBubbleAmmoSlot(BubbleSlotName.First);
			shooterIndicator.startPoint = slot1.m_position;
		}
		#endregion
		
		#region Internal
		/// <summary>
		/// Needs both slots idle and filled, and refuses when slot one holds inventory or tutorial
		/// ammo. Both slots are emptied with ConsumeAmmo before either bubble is handed back
		/// through FillTargetSlot. Returns whether a swap happened.
		/// </summary>
		internal bool SwapBubble()
		{
			var slot1 = GetBubbleAmmoSlot(BubbleSlotName.First);
			var slot2 = GetBubbleAmmoSlot(BubbleSlotName.Second);
			if(slot1.IsBusy || slot2.IsBusy)
				return false;
			var bubble1 = slot1.m_bubble;
			var bubble2 = slot2.m_bubble;
			if(bubble1 == null || bubble2 == null)
				return false;
			if(bubble1.m_spawnReason == BubbleSpawnReason.Inventory 
				|| bubble1.m_spawnReason == BubbleSpawnReason.Tutorials)
			{
				return false;
			}
			slot1.ConsumeAmmo();
			slot2.ConsumeAmmo();
			slot1.FillTargetSlot(bubble1);
			slot2.FillTargetSlot(bubble2);
			SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Bubble_Swipe,this.gameObject);
			return true;
		}
		#endregion
		#region Aim
		public Action<BubbleShooterManager> m_eventDragBubble;
		public void OnDragTurret()
		{
			if(m_eventDragBubble!=null)
			{
				m_eventDragBubble(this);
			}
		}
		[SerializeField]
		UIBubbleQueueCount _uiQueueCount;
		//---kill function
		void KillTarget(Vector2 pos)
		{
			HexPoint hex = _playScene.gameLevel.WorldPositionToCubic(pos);
			BubbleRender bubble = _playScene.bubbleMananger.GetAttachedBubble(hex);
			if(bubble!=null)
			{
				var action = LMKillAction.Create(bubble);
				_playScene.levelModifyManager.PerformAction(action);
			}
		}
		[SerializeField]
		private BaseBubbleTurret _bubbleTurret;
		public BaseBubbleTurret m_bubbleTurret
		{
			get{return _bubbleTurret;}
		}
		#endregion
		
		#region Layout
		/// <summary>
		/// Puts the shooter above the collector: top is the bounds' max y plus an eighth of the
		/// turret height, and y is top plus half that height. With max y 2 and a turret height of
		/// 1.6, top is 2.2 and y is 3.0. X is set to 0, z is kept, and the scale is reset to 1.
		/// </summary>
		public void DoLayout()
		{
			BubbleCollectorManagerBase bubbleColletor = _playScene.bubbleCollector;
			//get top position
			Bounds bubbleBound = bubbleColletor.getBoundsWorld();
			float top = bubbleBound.max.y;
			var localBound =_bubbleTurret.GetLocalBounds();
			top+=localBound.size.y/8;
			float y = top + localBound.size.y/2;
			float z = transform.localPosition.z;
			transform.localPosition = new Vector3(0, y, z);
			transform.localScale = new Vector3(1,1,1);
		}
		#endregion
		private void CommandShoot()
		{
			FireBubble();
		}

		#region API
		/// <summary>
		/// Type and colour of slot one's bubble, or BubbleTypeColor.None when the slot is empty.
		/// </summary>
		public BubbleTypeColor m_loadedBubbleType
		{
			get{
				var loadedBubble = GetBubbleAmmoInSlot(BubbleSlotName.First);
				if(loadedBubble!=null)
				{
					return loadedBubble.m_typeColor;
				}
				return BubbleTypeColor.None;
			}
		}
		/// <summary>
		/// True only when slot one is empty and not moving.
		/// </summary>
		public bool CanFillAmmo()
		{
			if(m_loadedBubbleType!=BubbleTypeColor.None)
				return false;
			var slot = GetBubbleAmmoSlot(BubbleSlotName.First);
			if(slot.IsBusy)
				return false;
			return true;
		}
		public BubbleLogicEntity InstanceBubbleAmmo(BubbleTypeColor typeColor)
		{
			return _playScene.gameLevel.SpawnBubbleAmmo(typeColor.type, typeColor.color);
		}
		public BubbleLogicEntity InstanceBubbleAmmo(BubbleType.Type bubbleType)
		{
			return _playScene.gameLevel.SpawnBubbleAmmo(bubbleType, BubbleColor.Color.None);
		}
		/// <summary>
		/// One queue entry is taken and spawned; returns null when the queue is empty.
		/// </summary>
		public BubbleLogicEntity InstanceTopAmmoInQueue()
		{
			var type = PopAmmo();
			if(type == BubbleTypeColor.None)
				return null;
			return InstanceBubbleAmmo(type);
		}
		public bool OnFinishFillFrontAmmo(){
			return true;
		}
		#endregion

		#region Shooter Slot
		/// <summary>
		/// Gets the bubble ammo slot.
		/// </summary>
		/// <returns>The bubble ammo slot.</returns>
		/// <param name="order">Front is 0, back is 1</param>
		internal BaseAmmoSlot GetBubbleAmmoSlot(BubbleSlotName order)
		{
			// Order must map to 0..2; BubbleSlotName.Max is outside the array.
			int index = (int)order;
			var slot = _ammoSlots[index];
			return slot;
		}
		/// <summary>
		/// Gets the bubble ammo in slot.
		/// </summary>
		/// <returns>The bubble ammo in slot.</returns>
		/// <param name="order">Order.</param>
		internal BubbleLogicEntity GetBubbleAmmoInSlot(BubbleSlotName order)
		{
			var slot = GetBubbleAmmoSlot(order);
			return slot.m_bubble;
		}
		public bool AmmoIsIdle
		{
			get {
				var slot1 = GetBubbleAmmoSlot(BubbleSlotName.First);
				if(slot1.IsBusy)
					return false;
				var slot2 = GetBubbleAmmoSlot(BubbleSlotName.Second);
				if(slot2.IsBusy)
					return false;
				// Slot three is ignored while locked.
				if(!m_thirdSlotIsLocked)
				{
					var slot3 = GetBubbleAmmoSlot(BubbleSlotName.Third);
					if(slot3.IsBusy)
						return false;
				}
				return true;
			}
		}
		/// <summary>
		/// Turns on automatic filling and reloading for m_pipiActor's slot and starts listening for
		/// loads into slot one.
		/// </summary>
		public void FillSlotsFirstTime()
		{
			_playScene.m_pipiActor.m_pipiBubbleSlot.m_autoFillTarget = true;
			_playScene.m_pipiActor.m_pipiBubbleSlot.m_autoReload = true;
			ListenAnimation();
		}
		/// <summary>
		/// Moves bubbles forward one step. When a slot is busy, m_requestFillBubble is set so it
		/// fills once free. Slot one is handled first: taking slot two's bubble leaves slot two
		/// empty, so it is refilled in the same call.
		/// </summary>
		public void FillSlots()
		{
			var slot1 = GetBubbleAmmoSlot(BubbleSlotName.First);
			var slot2 = GetBubbleAmmoSlot(BubbleSlotName.Second);
			if(slot1.m_bubble == null)
			{
				if(!slot1.IsBusy)
				{
					var bubble = slot2.ConsumeAmmo();
					if(bubble!=null)
						slot1.FillSlot(bubble);
				}
				else
				{
					slot1.m_requestFillBubble = true;
				}
			}
			if(m_thirdSlotIsLocked)
			{
				if(slot2.m_bubble == null)
				{
					if(!slot2.IsBusy)
					{
						var ammo = InstanceTopAmmoInQueue();
						if(ammo != null)
						{
							// Queue ammo spawned into slot two appears at full size, while the
							// bubble for slot three starts at scale zero.
							ammo.transform.localScale = Vector3.one;
							ammo.transform.position = slot2.m_position;
							slot2.FillSlot(ammo);
						}
					}
					else
					{
						slot2.m_requestFillBubble = true;
					}
				}
			}
			else
			{
				var slot3 = GetBubbleAmmoSlot(BubbleSlotName.Third);
				if(slot2.m_bubble == null && !slot2.IsBusy)
				{
					var bubble = slot3.ConsumeAmmo();
					if(bubble!=null)
						slot2.FillSlot(bubble);
				}
				if(slot3.m_bubble == null && !slot3.IsBusy)
				{
					var ammo = InstanceTopAmmoInQueue();
					if(ammo != null)
					{
						ammo.transform.localScale = Vector3.zero;
						ammo.transform.position = slot3.m_position;
						slot3.FillSlot(ammo);
					}
				}
			}
		}
		#endregion
		#region Queue
		/// <summary>
		/// After a shot, asks slot two to pass its bubble on, only when slot one is empty and idle
		/// and slot two is idle and loaded.
		/// </summary>
		public void FillTargetSlots()
		{
			var slot1 =  GetBubbleAmmoSlot(BubbleSlotName.First);
			if(slot1.m_bubble !=null || slot1.IsBusy)
				return;
			var slot2 =  GetBubbleAmmoSlot(BubbleSlotName.Second);
			if(slot2.IsBusy || slot2.m_bubble == null)
				return;
			slot2.FillTargetSlot();
		}
		/// <summary>
		/// Puts new ammo at the front. Fails when either slot is busy or slot one is empty. Picking
		/// the same special type that is already loaded removes it, and FillSlots refills slot one
		/// from slot two. With regular Red in slot one, Blue in slot two and a new special bubble,
		/// the special goes to slot one, Red goes to slot two, and Blue returns to the queue front.
		/// </summary>
		internal bool PushBackTopAmmo(BubbleTypeColor typeColor, BubbleSpawnReason reason)
		{
			var slot1 = GetBubbleAmmoSlot(BubbleSlotName.First);
			var slot2 = GetBubbleAmmoSlot(BubbleSlotName.Second);
			if(slot1.IsBusy || slot2.IsBusy)
			{
				Debug.Log("pushbackTopAmmo fail");
				return false;
			}
			if(slot1.m_bubble == null)
			{
				return false;
			}
			if(slot1.m_bubble.Data.IsSpecialAmmo)
			{
				var special = slot1.ConsumeAmmo();
				special.DestroyBubble(0,0.1f);
				var sType = special.m_bubbleType;
				if(sType == typeColor.type)
				{
					FillSlots();
				}
				else
				{
					var bubbleAmmo = InstanceBubbleAmmo(typeColor);
					if(bubbleAmmo == null)
					{
						Debug.Log("can not instance new bubble "+typeColor);
						return false;
					}
					bubbleAmmo.OnSpawnReason(reason);
					slot1.FillSlot(bubbleAmmo,0);
				}
			}
			else
			{
				var bubbleAmmo = InstanceBubbleAmmo(typeColor);
				if(bubbleAmmo == null)
				{
					Debug.Log("can not instance new bubble "+typeColor);
					return false;
				}
				bubbleAmmo.OnSpawnReason(reason);
				var topBubble = slot1.ConsumeAmmo();
				var backBubble = slot2.ConsumeAmmo();
				if(backBubble != null)
				{
					//update back bubble, push it back to queue
					PushAmmo(backBubble.m_typeColor);
					backBubble.DestroyBubble(0,0.1f);
				}
				if(topBubble != null)
				{
					slot2.FillSlot(topBubble);
				}
				slot1.FillSlot(bubbleAmmo,0);
			}
			UpdateQueueCountLabel();
			OnBubbleAmmoSwitch(BubbleSlotName.First, slot1.m_bubble);
			SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Bubble_Swipe,this.gameObject);
			return true;
		}
		#endregion
		#region FIRE
		internal bool FireBubble()
		{
			// All active slots must be idle, which blocks firing during swaps and refills.
			if(!AmmoIsIdle)
				return false;
			var slot1 =  GetBubbleAmmoSlot(BubbleSlotName.First);
			if(slot1.m_bubble == null)
			{
				DebugUtils.Log("no bubble, wait for load");
				return false;
			}
			var bubbleAmmo = slot1.ConsumeAmmo();
			if(bubbleAmmo == null)
				return false;
			// Reparented without keeping world position, then placed at slot one's position with z
			// -1.
			bubbleAmmo.transform.SetParent(_playScene.objectRoot.transform,false);
			//transform to new parent
			Vector3 localPos = _playScene.objectRoot.transform.parent.InverseTransformPoint(slot1.m_position);
			bubbleAmmo.transform.localPosition = new Vector3(localPos.x, localPos.y, -1f);
			bubbleAmmo.transform.localScale = Vector3.one;

			// Inventory power-ups are reported as used only when fired, not when loaded.
			if(bubbleAmmo.m_spawnReason == BubbleSpawnReason.Inventory)
			{
				//using inventory powerup
				_playScene.Publish(new OnComsumeInventoryItemEvent(){bubbleType = bubbleAmmo.m_bubbleType});				
			}
				
			DebugUtils.Log("dir "+_bubbleTurret.m_shooterDir);
			bubbleAmmo.Shoot(_bubbleTurret.m_shooterDir);

			// Slot two's bubble moves forward, and slot switch listeners get null for the now
			// empty slot one.
			FillTargetSlots();
			UpdateQueueCountLabel();
			OnBubbleAmmoSwitch(BubbleSlotName.First, null);
			_playScene.Publish(new OnShootBubbleEvent(){bubbleLogic = bubbleAmmo, isFinished = false});
			// Counts queue plus slots, so the game mode is told only when nothing at all is left.
			if(GetBubbleQueueCount() == 0)
			{
				_playScene.gameMode.OnOutOfBubbleAmmo();
			}
			//---------------debug
			if(Input.GetKey(KeyCode.LeftCommand))
			{
				Debug.Break();				
			}
			//---------------
			
			m_bubbleTurret.PlayShootAnim();
			return true;
		}
		#endregion
		public void ShowShooter()
		{
			FillSlotsFirstTime();
			_uiQueueCount.gameObject.SetActive(true);
			UpdateQueueCountLabel();
		}
		#region private
		/// <summary>
		/// Maps 0, 1 and 2 to the slots; any other index gives Max.
		/// </summary>
		private BubbleSlotName IndexToSlotOrder(int index)
		{
			if(index == 0)
				return BubbleSlotName.First;
			if(index == 1)
				return BubbleSlotName.Second;
			if(index == 2)
				return BubbleSlotName.Third;
			else
				return BubbleSlotName.Max;
		}
		void CollectBubbleSlot()
		{
			// Child slots are stored at the index of their order, so a later slot with the same
			// order overwrites an earlier one, and each one gets the current move duration.
			BaseAmmoSlot[] slots = this.gameObject.GetComponentsInChildren<BaseAmmoSlot>();
			_ammoSlots = new BaseAmmoSlot[3];
			foreach(BaseAmmoSlot slot in slots)
			{
				int index = (int)slot.order;
				_ammoSlots[index] = slot;
				slot.m_moveDuration = ammoSwitchDuration;
			}
		}
		internal void AddBubbleSlot(BaseAmmoSlot slot)
		{
			// An occupied index is never replaced; unlike CollectBubbleSlot, this does not set the
			// slot's move duration.
			if(_ammoSlots[(int)slot.order]!=null)
			{
				Debug.LogError("AddSlot fail");
				return;
			}
			_ammoSlots[(int)slot.order] = slot;
		}
		/// <summary>
		/// One-way here; only OnGameLoaded locks the third slot again.
		/// </summary>
		public void UnLockThirdSlot()
		{
			if(!m_thirdSlotIsLocked)
				return;
			m_thirdSlotIsLocked = false;
		}
		/// <summary>
		/// Queue plus slots one and two, whether a bubble is held or still dropping; slot three is
		/// not counted. A stack of 1, 4 virtual and both slots filled give 7.
		/// </summary>
		public int GetBubbleQueueCount()
		{
			int count = m_ammoCount;
			var slot1 =  GetBubbleAmmoSlot(BubbleSlotName.First);
			var slot2 =  GetBubbleAmmoSlot(BubbleSlotName.Second);
			if(slot1.m_bubble!=null || slot1.m_dropingBubble!=null)
				count++;
			if(slot2.m_bubble!=null || slot2.m_dropingBubble!=null)
				count++;
			return count;
		}
		public Vector2 GetFirstSlotPosition()
		{
			var slot = GetBubbleAmmoSlot(BubbleSlotName.First);
			return slot.m_position;
		}
		public void OnDropAwardBubble()
		{
			OnDropBubble(ReplenishmentReason.Award10);
		}
		/// <summary>
		/// Special ammo goes straight into an empty, idle slot one, and only one bubble is spawned
		/// whatever count is. Otherwise count is added as virtual ammo, whose colours come from the
		/// bag as regular bubbles, and the slots are refilled only when the player can play.
		/// </summary>
		public void OnDropBubble(ReplenishmentReason reason, BubbleType.Type bubbleType =BubbleType.Type.RegularBubble, int count = 1)
		{
			var slot1 = GetBubbleAmmoSlot(BubbleSlotName.First);
			if(bubbleType != BubbleType.Type.RegularBubble)
			{
				if(!slot1.IsBusy && slot1.m_bubble == null)
				{
					//create it now
					var ammo = InstanceBubbleAmmo(bubbleType);
					ammo.OnSpawnReason(BubbleSpawnReason.UserReplenishment);
					slot1.FillSlot(ammo,0);
				}
				else
				{
					AddVirtualCount(count);
					if(_playScene.IsPlayerCanPlay)
					{
						FillSlots();
					}	
				}
			}
			else
			{
				AddVirtualCount(count);
				if(_playScene.IsPlayerCanPlay)
				{
					FillSlots();
				}
			}
			UpdateQueueCountLabel();
			SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Award_Bubble,this.gameObject);
		}
		public void UpdateQueueCountLabel()
		{
			int count = GetBubbleQueueCount();
			_uiQueueCount.UpdateCount(count);
		}

		/// <summary>
		/// Colours the aim indicator from slot one's bubble, using white when its colour has no
		/// mapping.
		/// </summary>
		private void UpdateIndicator()
		{			
			//get bubble
			var bubble = GetBubbleAmmoInSlot(BubbleSlotName.First);
			if(bubble == null)
				return;
			BubbleColorMap colorInfo = PlaySceneSettings.Instance.getBubbleColorInfo(bubble.m_bubbleColor);
			Color indicateColor = colorInfo!=null? colorInfo.realColor : Color.white;
			shooterIndicator.setColor(indicateColor);
			shooterIndicator.bubbleRadius = bubble.m_bubbleActor.m_bubbleRadius;
		}
		/// <summary>
		/// Colour info is looked up only for coloured ammo. Only slot First refreshes the
		/// indicator, and the event is published even for null ammo.
		/// </summary>
		void OnBubbleAmmoSwitch(BubbleSlotName order, BubbleLogicEntity bubbleAmmo)
		{
			BubbleColorMap colorInfo = null;

			if(bubbleAmmo!=null && bubbleAmmo.m_bubbleColor != BubbleColor.Color.None)
			{
				colorInfo = 	PlaySceneSettings.Instance.getBubbleColorInfo(bubbleAmmo.m_bubbleColor);
			}
			if(bubbleAmmo!=null)
				bubbleAmmo.OnBubbleLoadToSlot(order);
			if(order == BubbleSlotName.First)
			{
				UpdateIndicator();
				
			}
			_playScene.Publish(new OnBubbleAmmoSlotSwithEvent(){slot = order, bubbleAmmo = bubbleAmmo, colorInfo = colorInfo});
		}
		/// <summary>
		/// Also updates the slots already collected; slots added later keep their own duration.
		/// </summary>
		internal void SetAmmoSwitchDuration(float duration)
		{
			_ammoSwitchDuration = duration;
			for(int i = 0; i < _ammoSlots.Length; i++)
			{
				var slot = _ammoSlots[i];
				if(slot != null)
					slot.m_moveDuration = duration;
			}
		}
		/// <summary>
		/// A regular colour new to the board after loading joins the bag; Add also restarts the
		/// bag's current pass.
		/// </summary>
		private void OnAddBubble(BubbleItem bubble)
		{
			if(!m_gameLevel.m_isLevelLoaded)
			{
				return;
			}
			if(bubble.m_bubbleLogic.m_bubbleType != BubbleType.Type.RegularBubble)
				return;
			if(!m_typeColorRandom.HasItem(bubble.m_bubbleLogic.m_typeColor))
			{
				m_typeColorRandom.Add(bubble.m_bubbleLogic.m_typeColor);		
				m_typeColorRandom.Update();
			}
		}
		
		/// <summary>
		/// One bag entry per used colour, skipping None.
		/// </summary>
		public void ResetAmmoProbabilityFromUsedColor()
		{
			m_typeColorRandom = new BubbleShuffleBag<BubbleTypeColor>();
			foreach(BubbleColor.Color color in m_randomColorManager.usedColor)
			{
				if(color == BubbleColor.Color.None)
				{
					continue;
				}
				m_typeColorRandom.Add(new BubbleTypeColor(BubbleType.Type.RegularBubble,color));		
			}
			m_typeColorRandom.Update();
		}
		/// <summary>
		/// Overwrites matching fixed entries in place, keeping their queue order.
		/// </summary>
		internal void ReplaceAmmoInStack(BubbleTypeColor targetType, BubbleTypeColor toType)
		{
			LinkedListNode<BubbleTypeColor> item = m_ammoStack.First;
			while(item!=null)
			{
				LinkedListNode<BubbleTypeColor> current = item;
				item = item.Next;
				if(current.Value == targetType)
				{
					current.Value = toType;
				}
			}
		}
		/// <summary>
		/// The next node is read before the current one is removed so the walk continues. Each
		/// removal adds one virtual ammo: [Red, Blue, Red] with 5 virtual, removing Red, gives
		/// [Blue] with 7.
		/// </summary>
		internal void RemoveAmmoInStack(BubbleTypeColor targetType)
		{
			LinkedListNode<BubbleTypeColor> item = m_ammoStack.First;
			while(item!=null)
			{
				LinkedListNode<BubbleTypeColor> current = item;
				item = item.Next;
				if(current.Value == targetType)
				{
					m_ammoStack.Remove(current);
					AddVirtualCount(1);
				}
			}
		}
		//using api should update count label
		internal void SetVirtualCount(int count)
		{
			// Replaces the whole queue; fixed entries are dropped.
			m_ammoVirtualCount = count;
			m_ammoStack.Clear();
		}
		void AddVirtualCount(int amount)
		{
			m_ammoVirtualCount+=amount;
		}
		BubbleTypeColor PopAmmo()
		{
			// m_ammoStack entries are already off the virtual count, so they are returned first
			// and only a draw from the bag takes one off it.
			if(m_ammoVirtualCount<=0 && m_ammoStack.Count==0)
			{
				return BubbleTypeColor.None;
			}
			if(m_ammoStack.Count>0)
			{
				var retval = m_ammoStack.First.Value;
				m_ammoStack.RemoveFirst();
				return retval;
			}
			else
			{
				m_ammoVirtualCount--;
				BubbleTypeColor newType = m_typeColorRandom.NextItem();
				// With one colour or none in the bag there is nothing to reroll to.
				if(m_typeColorRandom.Count <= 1)
				{
					return newType;
				}
				//if new type is same as current type of ammo ,do more
				//try get current slot ammo
				var slot2 = GetBubbleAmmoSlot(BubbleSlotName.Second);
				BubbleLogicEntity current = slot2.m_bubble;
				if(current == null)
				{
					current = slot2.m_dropingBubble;
					if(current == null)
					{
						var slot1 = GetBubbleAmmoSlot(BubbleSlotName.First);
						current = slot1.m_bubble;
						if(current == null)
						{
							current = slot1.m_dropingBubble;
						}
					}
				}
				if(current!=null)
				{
					if(current.m_bubbleType == BubbleType.Type.RegularBubble)
					{
						if(current.m_bubbleColor == newType.color)
						{
							newType = m_typeColorRandom.NextItem();
						}
					}
					else
					{
						//special case
						//current ammo is special ammo, we just ok
						return newType;
					}
				}
				else
				{
					//there is not any ammo in current, just back new type;
					return newType;
				}
				return newType;
			}
		}
		/// <summary>
		/// The entry added here is the next one PopAmmo returns.
		/// </summary>
		void PushAmmo(BubbleTypeColor newAmmo)
		{
			m_ammoStack.AddFirst(newAmmo);
		}
		/// <summary>
		/// Appends every colour in the bag, drawn or not, without clearing colorList first.
		/// </summary>
		public void GetPossibleColor(List<BubbleColor.Color> colorList)
		{
			foreach(var item in m_typeColorRandom.m_items)
			{
				colorList.Add(item.color);
			}
		}
		#endregion
	}
}
