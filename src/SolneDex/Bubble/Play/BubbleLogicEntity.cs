using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Game state of one bubble: type, colour, attributes, health and grid cell. Its render
    /// (m_bubbleActor) exists only while the bubble is shown. One pooled prefab per BubbleType.
    /// </summary>
    public class BubbleLogicEntity : EntityBase
    {
        [SerializeField]
        BubbleType.Type _bubbleType;

        LinkedListNode<BubbleLogicEntity> _listNode;
        LinkedListNode<BubbleLogicEntity> _renderListNode;
        LinkedListNode<BubbleLogicEntity> _trackerNode;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.BubbleLogic; }
        }

        public BubbleType.Type m_bubbleType
        {
            get { return _bubbleType; }
        }

        public BubbleColor.Color m_bubbleColor { get; protected set; }

        public BubbleTypeColor m_typeColor
        {
            get { return new BubbleTypeColor(m_bubbleType, m_bubbleColor); }
        }

        public BubbleEntityData Data
        {
            get { return SingletonMonoBehavior<BubbleEntityManager>.Instance.GetEntityByBubbleType(m_bubbleType); }
        }

        /// <summary>
        /// The grid record of this bubble; set by whoever creates the bubble.
        /// </summary>
        public BubbleItem m_bubbleDef { get; set; }

        /// <summary>
        /// Null while the bubble is not spawned for display.
        /// </summary>
        public BubbleRender m_bubbleActor { get; protected set; }

        public GamePlayScene m_playScene { get; protected set; }
        public Transform m_cachedTransform { get; private set; }
        public BubbleKillable m_killable { get; private set; }

        public int m_playerBubbleID { get; protected set; }
        public int m_health { get; protected set; }

        /// <summary>
        /// BubbleAttrType flags: 1 ice, 2 cloud cover.
        /// </summary>
        public uint Attr { get; protected set; }

        public BubbleSpawnReason m_spawnReason { get; protected set; }
        public BubbleState m_currectState { get; protected set; }
        public Visibility m_visibility { get; protected set; }
        public bool m_isAlive { get; protected set; }
        public bool m_isAttachedToGrid { get; protected set; }

        public bool IsAttachedAndVisible
        {
            get { return m_isAlive && m_isAttachedToGrid && m_visibility == Visibility.Visible; }
        }

        /// <summary>
        /// Node for GameLevel's list of level bubbles.
        /// </summary>
        public LinkedListNode<BubbleLogicEntity> m_listNode
        {
            get { return _listNode ??= new LinkedListNode<BubbleLogicEntity>(this); }
        }

        /// <summary>
        /// Node for BubbleManager's list of attached bubbles that have a render.
        /// </summary>
        public LinkedListNode<BubbleLogicEntity> m_renderListNode
        {
            get { return _renderListNode ??= new LinkedListNode<BubbleLogicEntity>(this); }
        }

        /// <summary>
        /// Node for BubbleTracker's per-type stock lists.
        /// </summary>
        public LinkedListNode<BubbleLogicEntity> m_trackerNode
        {
            get { return _trackerNode ??= new LinkedListNode<BubbleLogicEntity>(this); }
        }

        protected override void Awake()
        {
            base.Awake();
            m_cachedTransform = transform;
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            m_playScene = GamePlayScene.Instance;
            m_killable = new BubbleKillable(this);
            m_bubbleColor = BubbleColor.Color.None;
            Attr = 0;
            m_health = Data.defaultHealth;
            m_playerBubbleID = 0;
            m_spawnReason = BubbleSpawnReason.None;
            m_currectState = BubbleState.None;
            m_visibility = Visibility.Invisible;
            m_isAlive = true;
            m_isAttachedToGrid = false;
        }

        public void SetColor(BubbleColor.Color color)
        {
            m_bubbleColor = color;
            if (m_bubbleActor != null)
            {
                m_bubbleActor.OnSetColor(color);
            }
        }

        public virtual void AddAttr(BubbleAttrType attr)
        {
            Attr |= (uint)attr;
        }

        public bool HasAttrFlag(uint flag)
        {
            return (Attr & flag) != 0;
        }

        public void OnSpawnReason(BubbleSpawnReason reason)
        {
            m_spawnReason = reason;
        }

        /// <summary>
        /// Lowest and highest grid row the bubble covers (x = min, y = max).
        /// </summary>
        public Vector2 GetHeightBounds()
        {
            int min = m_bubbleDef.hexPoint.Y;
            int max = min;
            for (int i = 0; i < m_bubbleDef.bodys.Count; i++)
            {
                int y = m_bubbleDef.bodys[i].hexPoint.Y;
                min = Mathf.Min(min, y);
                max = Mathf.Max(max, y);
            }
            return new Vector2(min, max);
        }

        /// <summary>
        /// Invisible with despawnRender releases the render to its pool; invisible without it
        /// keeps the render spawned but hidden.
        /// </summary>
        public void UpdateVisibility(Visibility visibility, bool despawnRender = false)
        {
            throw new NotImplementedException();
        }

        public void TriggerState(BubbleState state, bool force)
        {
            throw new NotImplementedException();
        }

        public void SetGridPosition(HexPoint p)
        {
            throw new NotImplementedException();
        }

        public virtual void OnPrePlayerBubbleAttachToGrid(BubbleLogicEntity hitBubble)
        {
            throw new NotImplementedException();
        }

        public virtual void OnPostPlayerBubbleAttachToGrid(BubbleLogicEntity hitBubble)
        {
            throw new NotImplementedException();
        }

        public void NotifyNeighbor(bool isDetach)
        {
            throw new NotImplementedException();
        }

        public virtual void OnHitByPlayerBubble(BubbleLogicEntity bubbleAmmo)
        {
            throw new NotImplementedException();
        }

        public virtual void OnPlayerBubbleAttached(BubbleLogicEntity bubbleAmmo)
        {
            throw new NotImplementedException();
        }

        public virtual void TriggerPlayerBubbleEffect(List<BubbleHitResult> hitResults, BubbleLogicEntity hitBubble)
        {
            throw new NotImplementedException();
        }

        public virtual void OnBubbleLoadToSlot(BubbleSlotName slot)
        {
            throw new NotImplementedException();
        }

        public void Shoot(Vector2 direction)
        {
            throw new NotImplementedException();
        }

        public void Hang()
        {
            throw new NotImplementedException();
        }

        public void DestroyBubble(float delay = 0.0f, float despawnDelay = 0.0f)
        {
            throw new NotImplementedException();
        }

        public virtual void OnBubbleDestroy()
        {
            throw new NotImplementedException();
        }

        public virtual void OnTimerUp(int arg)
        {
            throw new NotImplementedException();
        }
    }
}
