/*
 * Holds the rules-side state of one pooled bubble through its life. OnSpawn resets it, and
 * TriggerState swaps the physics body and layer for each state. UpdateVisibility spawns or
 * releases the render. Shoot and OnCollisionEnter2D fly a fired bubble until Land hands it to the
 * bubble manager. DestroyBubble removes it, directly or through the timer manager. FinishShot
 * publishes the end of a shot at most once.
 */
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
        /// <summary>
        /// The argument given to the timer manager for a delayed destroy; OnTimerUp acts on no
        /// other value.
        /// </summary>
        const int TimerDestroy = 1;

        [SerializeField]
        BubbleType.Type _bubbleType;

        /// <summary>
        /// Speed of a fired bubble, world units per second.
        /// </summary>
        [SerializeField]
        float _shootSpeed = 15f;

        /// <summary>
        /// One timer record per object, reused across spawns. Its own node lets OnDespawn take it
        /// out of whatever timer list holds it.
        /// </summary>
        TimerInfo _timer;
        /// <summary>
        /// The despawnDelay of a delayed DestroyBubble, kept until the timer fires. A second
        /// delayed call before then overwrites it.
        /// </summary>
        float _destroyDespawnDelay;
        /// <summary>
        /// True from Shoot until the bubble starts attaching or the shot finishes. Contacts are
        /// ignored while it is false, so a bubble cannot land twice.
        /// </summary>
        bool _isShooting;
        /// <summary>
        /// Stays true after landing until the shot-finished event goes out, so FinishShot publishes
        /// once per shot.
        /// </summary>
        bool _shotPending;

        /// <summary>
        /// Each node is made on first use and kept across pool reuse. A LinkedListNode sits in at
        /// most one list, so callers check List before adding or removing.
        /// </summary>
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

        /// <summary>
        /// Looked up on every read rather than cached, keyed by the serialized type, which this
        /// class never writes.
        /// </summary>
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

        /// <summary>
        /// Stays 0 until Shoot assigns the next value of the player's shared counter, so board
        /// bubbles keep 0.
        /// </summary>
        public int m_playerBubbleID { get; protected set; }
        /// <summary>
        /// Starts at Data.defaultHealth on each spawn; BubbleKillable lowers it and kills at 0 or
        /// below.
        /// </summary>
        public int m_health { get; internal set; }

        /// <summary>
        /// BubbleAttrType flags: 1 ice, 2 cloud cover.
        /// </summary>
        public uint Attr { get; protected set; }

        public BubbleSpawnReason m_spawnReason { get; protected set; }
        public BubbleState m_currectState { get; protected set; }
        public Visibility m_visibility { get; protected set; }
        public bool m_isAlive { get; internal set; }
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
            _timer = new TimerInfo { logic = this };
            _timer.node = new LinkedListNode<TimerInfo>(_timer);
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            m_playScene = GamePlayScene.Instance;
            m_killable = new BubbleKillable(this);
            // Each spawn resets all per-use state, because the pooled object still carries what
            // its last use left. The new BubbleKillable also puts killedReason back to None.
            m_bubbleColor = BubbleColor.Color.None;
            Attr = 0;
            m_health = Data.defaultHealth;
            m_playerBubbleID = 0;
            m_spawnReason = BubbleSpawnReason.None;
            m_currectState = BubbleState.None;
            m_visibility = Visibility.Invisible;
            m_isAlive = true;
            m_isAttachedToGrid = false;
            _isShooting = false;
            _shotPending = false;
            m_cachedTransform.localScale = Vector3.one;
            m_cachedTransform.localRotation = Quaternion.identity;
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
            // Flags are OR-ed, so adding one twice changes nothing; Ice then Cloud gives Attr 3.
            // Nothing here removes a flag.
            Attr |= (uint)attr;
        }

        public bool HasAttrFlag(uint flag)
        {
            // True when any bit of flag is set, so HasAttrFlag(3) holds for a bubble with only
            // Cloud.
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
            // Starts from the head cell and widens over each body cell. For example, a head at Y
            // -2 with one body at Y -3 gives (-3, -2). Requires m_bubbleDef to be set.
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
            m_visibility = visibility;
            if (visibility == Visibility.Visible)
            {
                if (m_bubbleActor == null)
                {
                    SpawnRender();
                }
                m_bubbleActor.gameObject.SetActive(true);
                // Placing an attached bubble on its cell again also moves it back from the
                // disabled holder it was parked under.
                if (m_isAttachedToGrid)
                {
                    PlaceOnGrid(m_bubbleDef.hexPoint);
                }
            }
            else if (m_bubbleActor != null)
            {
                if (despawnRender)
                {
                    ReleaseRender();
                    if (m_isAttachedToGrid)
                    {
                        // An attached bubble whose render was released waits under the manager's
                        // disabled holder until it is shown again.
                        m_cachedTransform.SetParent(m_playScene.bubbleMananger.m_disableBubbleHolderTr, false);
                    }
                }
                else
                {
                    m_bubbleActor.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Each state has its own physics layer and body mode: ammo rests in a slot without
        /// physics, an attached bubble is a fixed obstacle, a hanging bubble falls.
        /// </summary>
        public void TriggerState(BubbleState state, bool force)
        {
            // force reapplies the body and layer for the same state. TriggerState(Hang, true)
            // gives a fresh body at rest, which is why callers set velocity afterwards.
            if (m_currectState == state && !force)
            {
                return;
            }
            m_currectState = state;
            SetFreeBody(state == BubbleState.Hang);
            ApplyLayer();
        }

        /// <summary>
        /// A bubble in flight or falling moves on a body of its own; otherwise it has none, so on
        /// the board its collider belongs to the level's body and turns on and off with it.
        /// </summary>
        Rigidbody2D SetFreeBody(bool free, float gravityScale = 1f)
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (!free)
            {
                if (body != null)
                {
                    // DestroyImmediate removes the body within this frame, so a following
                    // GetComponent finds none and a later call adds a fresh one.
                    DestroyImmediate(body);
                }
                return null;
            }
            if (body == null)
            {
                body = gameObject.AddComponent<Rigidbody2D>();
            }
            // A reused body is made dynamic and simulated again and starts at rest. Shoot passes
            // gravity 0 so the flight is straight, while Hang keeps 1.
            body.isKinematic = false;
            body.simulated = true;
            body.gravityScale = gravityScale;
            body.velocity = Vector2.zero;
            return body;
        }

        public void SetGridPosition(HexPoint p)
        {
            // The flag is set first so that later visibility changes re-place the bubble;
            // TriggerState(Attached) drops any free body.
            m_isAttachedToGrid = true;
            TriggerState(BubbleState.Attached, false);
            PlaceOnGrid(p);
            // The bubble joins the render list only if it has a render and is not listed yet;
            // otherwise SpawnRender adds it later.
            if (m_bubbleActor != null && m_renderListNode.List == null)
            {
                m_playScene.bubbleMananger.AddToRenderList(this);
            }
        }

        public virtual void OnPrePlayerBubbleAttachToGrid(BubbleLogicEntity hitBubble)
        {
            // Clearing _isShooting stops further contacts from landing the bubble again;
            // _shotPending stays set until FinishShot.
            _isShooting = false;
            m_cachedTransform.localScale = Vector3.one;
        }

        /// <summary>
        /// The landed bubble is shown on its cell.
        /// </summary>
        public virtual void OnPostPlayerBubbleAttachToGrid(BubbleLogicEntity hitBubble)
        {
            UpdateVisibility(Visibility.Visible);
        }

        /// <summary>
        /// Neighbours are pushed away from a bubble that attaches and pulled towards the gap of
        /// one that leaves.
        /// </summary>
        public void NotifyNeighbor(bool isDetach)
        {
            var neighbors = ListPool<BubbleLogicEntity>.Get();
            m_playScene.bubbleFinder.GetNeighborItem(this, neighbors, true, true);
            foreach (var neighbor in neighbors)
            {
                if (!neighbor.Data.canShakeByHit)
                {
                    continue;
                }
                // The direction runs from this bubble to the neighbour and a detach flips it. A
                // neighbour to the right is pushed right on attach and left on detach.
                Vector2 dir = (neighbor.m_cachedTransform.position - m_cachedTransform.position).normalized;
                neighbor.m_bubbleActor.Shake(isDetach ? -dir : dir);
            }
            neighbors.Clear();
            ListPool<BubbleLogicEntity>.Release(neighbors);
        }

        public virtual void OnHitByPlayerBubble(BubbleLogicEntity bubbleAmmo)
        {
            if (m_bubbleActor != null && Data.canShakeByHit)
            {
                Vector2 dir = (m_cachedTransform.position - bubbleAmmo.m_cachedTransform.position).normalized;
                m_bubbleActor.Shake(dir * 2f);
            }
        }

        /// <summary>
        /// Bubbles with more than one life lose one when a player bubble attaches next to them.
        /// </summary>
        public virtual void OnPlayerBubbleAttached(BubbleLogicEntity bubbleAmmo)
        {
            // Single-life bubbles are not damaged here. With defaultHealth 3, health drops to 2,
            // and the third landing kills through takeDamage.
            if (Data.defaultHealth > 1)
            {
                m_killable.takeDamage(bubbleAmmo, BubbleHitType.HitByPlayer, 0f);
            }
        }

        /// <summary>
        /// A plain player bubble matches its colour; the shot ends when the match is resolved.
        /// </summary>
        public virtual void TriggerPlayerBubbleEffect(List<BubbleHitResult> hitResults, BubbleLogicEntity hitBubble)
        {
            bool damaged = false;
            foreach (var result in hitResults)
            {
                damaged |= result.IsDamgedByHit;
            }
            var match = LMMatchAction.Create(this, 3);
            // Both handlers capture hitResults by reference, so the caller must not change that
            // list before the match completes.
            match.OnPreMatchEvent += () => m_playScene.Publish(new OnPlayerBubblePreMatchEvent
            {
                hitResults = hitResults, bubble = this, hasTargetDamaged = damaged,
                hasMatch = match.HasMatch, matchResult = match.m_matchList
            });
            // The post-match event goes out before FinishShot, so listeners see the match result
            // before the shot-finished event.
            match.onEventComplete += () =>
            {
                m_playScene.Publish(new OnPlayerBubblePostMatchEvent
                {
                    hitResults = hitResults, bubble = this, hasTargetDamaged = damaged,
                    hasMatch = match.HasMatch, matchResult = match.m_matchList
                });
                FinishShot();
            };
            m_playScene.levelModifyManager.PerformAction(match);
        }

        /// <summary>
        /// The pre- or post-match event of a shot whose effect is not a colour match.
        /// </summary>
        protected void PublishMatchEvent(bool post, List<BubbleHitResult> hitResults, bool hasMatch, List<BubbleLogicEntity> matchResult)
        {
            // Used by effects that build their own action, such as the bomb. It only publishes and
            // leaves ending the shot to other paths.
            bool damaged = hitResults.Exists(r => r.IsDamgedByHit);
            if (post)
            {
                m_playScene.Publish(new OnPlayerBubblePostMatchEvent { hitResults = hitResults, bubble = this, hasTargetDamaged = damaged, hasMatch = hasMatch, matchResult = matchResult });
                return;
            }
            m_playScene.Publish(new OnPlayerBubblePreMatchEvent { hitResults = hitResults, bubble = this, hasTargetDamaged = damaged, hasMatch = hasMatch, matchResult = matchResult });
        }

        public virtual void OnBubbleLoadToSlot(BubbleSlotName slot)
        {
            m_cachedTransform.localRotation = Quaternion.identity;
            if (m_bubbleActor != null)
            {
                m_bubbleActor.transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// Launches the ammo along the direction; it flies on the physics body until it touches
        /// the board or a wall it cannot bounce off.
        /// </summary>
        public virtual void Shoot(Vector2 direction)
        {
            _isShooting = true;
            _shotPending = true;
            // Pre-increment, so the first shot gets ID 1; the counter is shared by all bubbles.
            m_playerBubbleID = ++PlayerActor.Instance.playerBubblleID;
            // Gravity 0 keeps the flight straight. The vector passed on is the direction at
            // _shootSpeed, scaled by the body's mass.
            Rigidbody2D body = SetFreeBody(true, 0f);
            GetComponent<CollisionInfo>().shootBubble(direction.normalized * _shootSpeed * body.mass);
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            // Only flying ammo reacts; hanging or attached bubbles, and ammo that has begun
            // attaching, ignore contacts.
            if (!_isShooting || m_currectState != BubbleState.Ammo)
            {
                return;
            }
            var proxy = collision.collider.GetComponent<EntityColliderProxy>();
            if (proxy == null)
            {
                return;
            }
            BubbleLogicEntity hitBubble = null;
            // A render counts only if its logic is attached to the grid; contact with any other
            // bubble is ignored.
            if (proxy.entityType == EntityType.Type.BubbleRender)
            {
                hitBubble = (proxy.Entity as BubbleRender).m_logicDef;
                if (hitBubble == null || !hitBubble.m_isAttachedToGrid)
                {
                    return;
                }
            }
            else if (proxy.entityType == EntityType.Type.Wall)
            {
                WallEntity wall = (proxy as WallColliderProxy).wallEntity;
                // The wall sound plays on every wall contact. A bouncing wall then leaves the
                // flight to physics, and any other wall lands the bubble with no hit bubble.
                SingletonMonoBehavior<Audio.AudioManager>.Instance.PlaySound(wall.bounceSoundType, gameObject);
                if (wall.m_canBounce)
                {
                    return;
                }
            }
            else
            {
                return;
            }
            Land(collision, hitBubble);
        }

        /// <summary>
        /// Puts the ammo back where it first touched, snaps it to the cell there (or the nearest
        /// free cell around it) and attaches it.
        /// </summary>
        void Land(Collision2D collision, BubbleLogicEntity hitBubble)
        {
            // The negated relative velocity of the contact, passed on to the attach call.
            Vector2 velocity = -collision.relativeVelocity;
            ContactPoint2D contact = collision.GetContact(0);
            // Moves the centre one render radius along the first contact's normal. For example,
            // contact (1, 2), normal (0, -1) and radius 0.3 give (1, 1.7).
            Vector2 center = contact.point + contact.normal * m_bubbleActor.m_bubbleRadius;
            m_cachedTransform.position = new Vector3(center.x, center.y, m_cachedTransform.position.z);
            // The flight body is dropped before attaching, so the bubble stays where it was
            // placed.
            SetFreeBody(false);

            var level = m_playScene.gameLevel;
            // If the cell under the centre is empty, the level picks the cell from the hit
            // bubble's render, or from null for a wall. If the cell is taken, the nearest free
            // neighbour is used.
            HexPoint p = level.levelData.GetLevelItemInfo(level.WorldPositionToCubic(center)) == null
                ? level.GetPerfectPositionForNewBubble(m_bubbleActor, hitBubble != null ? hitBubble.m_bubbleActor : null)
                : NearestFreeCell(center);
            // If no cell is found or the attach is refused, the ammo is destroyed instead.
            if (p == HexPoint.INVALID || !m_playScene.bubbleMananger.AttachPlayerBubbleToGrid(this, p, hitBubble, velocity))
            {
                DestroyBubble(0f, 0.1f);
            }
        }

        HexPoint NearestFreeCell(Vector2 worldPos)
        {
            var level = m_playScene.gameLevel;
            HexPoint from = level.WorldPositionToCubic(worldPos);
            HexPoint best = HexPoint.INVALID;
            float bestDistance = float.MaxValue;
            // Checks only the cells one step away along HexPoint.MainDirections. The strict <
            // keeps the first direction on a tie, and if all are taken the result is INVALID.
            foreach (var dir in HexPoint.MainDirections)
            {
                HexPoint p = from + dir;
                float distance = (level.CubicToWorldPosition(p) - worldPos).sqrMagnitude;
                if (level.levelData.GetLevelItemInfo(p) == null && distance < bestDistance)
                {
                    best = p;
                    bestDistance = distance;
                }
            }
            return best;
        }

        /// <summary>
        /// Cut off from the board: the bubble leaves the grid and falls under gravity.
        /// </summary>
        public virtual void Hang()
        {
            if (!m_isAttachedToGrid)
            {
                return;
            }
            // The bubble leaves the manager's board data while still flagged attached, then the
            // flag clears. An unattached bubble returns early, so a second Hang does nothing.
            m_playScene.bubbleMananger.DetachBubbleFromLevel(this);
            m_isAttachedToGrid = false;
            m_cachedTransform.SetParent(m_playScene.levelTransform.hangRoot.transform, true);
            TriggerState(BubbleState.Hang, false);
            // TriggerState left the new body at rest; this kick draws x in [-1, 1] and y in [0,
            // 1], so it goes sideways and never downward.
            GetComponent<Rigidbody2D>().velocity = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0f, 1f));
        }

        public void DestroyBubble(float delay = 0.0f, float despawnDelay = 0.0f)
        {
            // A positive delay waits on the timer manager and comes back through OnTimerUp; zero
            // or less destroys now. BubbleKillable passes a despawn delay of 0.1.
            if (delay > 0f)
            {
                _destroyDespawnDelay = despawnDelay;
                m_playScene.bubbleTimerManager.AddTimer(_timer, delay, TimerDestroy);
                return;
            }
            m_playScene.bubbleMananger.DestroyBubble(this, despawnDelay);
        }

        public virtual void OnBubbleDestroy()
        {
            // Clears the alive and attached flags, drops any body and ends a shot that is still
            // pending.
            m_isAlive = false;
            m_isAttachedToGrid = false;
            SetFreeBody(false);
            FinishShot();
        }

        public virtual void OnTimerUp(int arg)
        {
            if (arg == TimerDestroy)
            {
                DestroyBubble(0f, _destroyDespawnDelay);
            }
        }

        public override void OnDespawn()
        {
            // A destroy timer still waiting is removed so it cannot fire after the pool reuses
            // this object.
            if (_timer.node.List != null)
            {
                _timer.node.List.Remove(_timer.node);
            }
            ReleaseRender();
            base.OnDespawn();
        }

        void FinishShot()
        {
            if (!_shotPending)
            {
                return;
            }
            // Both flags clear before publishing, so a handler that reaches FinishShot again
            // returns early.
            _shotPending = false;
            _isShooting = false;
            m_playScene.Publish(new OnShootBubbleEvent { bubbleLogic = this, isFinished = true });
        }

        void SpawnRender()
        {
            // The render is parented to the logic at zero offset and sized to the level's cell
            // radius. ApplyLayer runs only after m_bubbleActor is set, since it needs the render.
            BubbleRender render = m_playScene.prefabFactory.SpawnBubbleRender(m_bubbleType);
            render.transform.SetParent(m_cachedTransform, false);
            render.transform.localPosition = Vector3.zero;
            m_bubbleActor = render;
            render.AttachLogic(this);
            render.UpdateRadius(m_playScene.gameLevel.bubbleCellRadius);
            ApplyLayer();
            // The same once-only render-list add as in SetGridPosition, for a bubble that attached
            // while it had no render.
            if (m_isAttachedToGrid && m_renderListNode.List == null)
            {
                m_playScene.bubbleMananger.AddToRenderList(this);
            }
        }

        void ReleaseRender()
        {
            if (m_bubbleActor == null)
            {
                return;
            }
            if (m_renderListNode.List != null)
            {
                m_renderListNode.List.Remove(m_renderListNode);
            }
            BubbleRender render = m_bubbleActor;
            // The field is cleared before the render is detached and despawned, so the logic never
            // points at a pooled render.
            m_bubbleActor = null;
            render.DetachLogic();
            render.Despawn();
        }

        void PlaceOnGrid(HexPoint p)
        {
            var level = m_playScene.gameLevel;
            m_cachedTransform.SetParent(m_playScene.levelTransform.bubblesObjectTr, false);
            Vector2 local = level.CubicToBubblesObjectPosition(p);
            m_cachedTransform.localPosition = new Vector3(local.x, local.y, 0f);
            m_cachedTransform.localRotation = Quaternion.identity;
        }

        void ApplyLayer()
        {
            if (m_bubbleActor == null)
            {
                return;
            }
            // Attached and Hang have their own layers; every other state, None included, uses the
            // ammo layer.
            int layer = m_currectState == BubbleState.Attached ? BubbleLayer.m_attachedLayerIndex
                : m_currectState == BubbleState.Hang ? BubbleLayer.m_hangLayerIndex : BubbleLayer.m_ammoLayerIndex;
            // Passing true includes inactive children, so hidden parts of the render get the layer
            // too.
            foreach (var t in m_bubbleActor.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = layer;
            }
        }
    }
}
