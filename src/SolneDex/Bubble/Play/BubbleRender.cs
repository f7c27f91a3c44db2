using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Display of one bubble, spawned from the pool of its bubbleType while the bubble is shown
    /// and attached to its BubbleLogicEntity. Scaling happens on rootObject.
    /// </summary>
    public abstract class BubbleRender : EntityBase
    {
        [SerializeField]
        protected GameObject rootObject;

        const float ShakeStiffness = 300f;
        const float ShakeDamping = 20f;

        protected BubbleLogicEntity _logicDef;
        Vector2 _shakeOffset;
        Vector2 _shakeVelocity;
        protected GamePlayScene m_playScene;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.BubbleRender; }
        }

        public abstract BubbleType.Type bubbleType { get; }

        public BubbleLogicEntity m_logicDef
        {
            get { return _logicDef; }
        }

        protected BubbleItem m_itemInfo
        {
            get { return _logicDef.m_bubbleDef; }
        }

        /// <summary>
        /// World radius the bubble was last scaled to.
        /// </summary>
        public float m_bubbleRadius { get; protected set; }

        public abstract Bounds GetBounds();

        /// <summary>
        /// Scales rootObject so the bubble fits cells of the given radius.
        /// </summary>
        public abstract void UpdateRadius(float gridRadius);

        /// <summary>
        /// Renders without a colour sprite ignore the colour.
        /// </summary>
        public virtual void OnSetColor(BubbleColor.Color color)
        {
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            m_playScene = GamePlayScene.Instance;
            _shakeOffset = _shakeVelocity = Vector2.zero;
            rootObject.transform.localPosition = Vector3.zero;
            OnBubbleSetup();
        }

        internal void AttachLogic(BubbleLogicEntity logic)
        {
            _logicDef = logic;
            OnAttachLogic();
        }

        internal void DetachLogic()
        {
            OnDetachLogic();
            _logicDef = null;
        }

        /// <summary>
        /// Runs at each spawn, before any logic is attached.
        /// </summary>
        protected virtual void OnBubbleSetup()
        {
        }

        protected virtual void OnAttachLogic()
        {
            OnSetColor(_logicDef.m_bubbleColor);
        }

        /// <summary>
        /// Runs while _logicDef still holds the logic being detached.
        /// </summary>
        protected virtual void OnDetachLogic()
        {
        }

        /// <summary>
        /// Fixed-step update of a bubble on the grid while the game is playing.
        /// </summary>
        public virtual void Tick(float dt)
        {
            if (_shakeOffset == Vector2.zero && _shakeVelocity == Vector2.zero)
            {
                return;
            }
            _shakeVelocity += (-_shakeOffset * ShakeStiffness - _shakeVelocity * ShakeDamping) * dt;
            _shakeOffset += _shakeVelocity * dt;
            if (_shakeOffset.sqrMagnitude < 1e-6f && _shakeVelocity.sqrMagnitude < 1e-4f)
            {
                _shakeOffset = _shakeVelocity = Vector2.zero;
            }
            rootObject.transform.localPosition = new Vector3(_shakeOffset.x, _shakeOffset.y, rootObject.transform.localPosition.z);
        }

        /// <summary>
        /// Knocks the bubble off its cell centre; Tick springs it back.
        /// </summary>
        public void Shake(Vector2 impulse)
        {
            _shakeVelocity += impulse;
        }
    }
}
