/*
 * Turns pointer input on the turret into aiming, firing and swapping. Pointer down starts a touch,
 * and each move runs four steps in order: UpdateTouchState converts the screen position and checks
 * it against the two swap areas, CaculateDirection derives the touch angle, the clamped shooter
 * angle and the shot direction, UpdateTouchEvent decides whether a shot is valid, and
 * UpdateRotation turns the turret. Pointer up fires or swaps and then ends the touch. The swap
 * rectangle and the turret's collider are built once the scene layout finishes. Update runs only
 * while the shoot animation plays and then disables itself.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolneDex.Bubble.Play
{
    public class BubbleTurret : BaseBubbleTurret
    {
        [SerializeField] GameObject         _rotater;
        [SerializeField] float              _shootSpeed;
        [SerializeField] SkeletonAnimation  _turretSpine;
        [SpineAnimation("", "_turretSpine")]
        [SerializeField] string _shootAnim;
        
        [SerializeField] BoxCollider2D      _boundsCollider;
        Rect    _ignoreArea;
        Rect    _swap2Area;

        public override void OnFinishSetup()
        {
			_playScene      =   GamePlayScene.Instance;
            OnEvent<OnSceneLayoutFinishEvent>().Subscribe( OnSceneLayoutFinish );
            OnEvent<OnGameStartEvent>().Subscribe( OnGameStart );
            OnEvent<OnPlayResultChangedEvent>().Subscribe( OnPlayResultChanged );
            
            base.OnFinishSetup();
        }

        void OnPlayResultChanged( OnPlayResultChangedEvent e )
        {
            if ( e.result == GameState.Win )
            {
                // On a win the turret eases back to upright over 0.2 seconds.
                _rotater.transform.DOLocalRotate( Vector3.zero, 0.2f );
            }
        }

        void OnGameStart( OnGameStartEvent e )
        {
            _rotater.transform.eulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
        }

        void OnSceneLayoutFinish( OnSceneLayoutFinishEvent e )
        {
            // determine turret bounds used for input handling
            AddCollision();
            
            // The rectangle is placed in the turret's local space and only its corner is moved to
            // world space, so its size stays unscaled; it is used only by the gizmo drawing.
            _ignoreArea = new Rect( -2.0f, 0.4f, 1f, 0.7f );
            _ignoreArea.position    =  base.transform.TransformPoint( _ignoreArea.position );

            Vector3  pos = _playScene.bubbleShooter.GetBubbleAmmoSlot( BubbleSlotName.Second ).m_position;
            float width  =   1.1f;
            float height =   1.8f;
            // The rectangle is positioned around the second ammo slot. With width 1.1 and height
            // 1.8, its corner moves left 0.88 and down 0.432, so it spans x from slot.x - 0.88 to
            // slot.x + 0.22 and y from slot.y - 0.432 to slot.y + 1.368.
            pos.x   -=  width * 0.8f;
            pos.y   -=  height * 0.24f;
            _swap2Area  = new Rect( pos, new Vector2( width, height ) );
        }

        /// <summary> cacluate shooting direction </summary>
        void CaculateDirection( BaseEventData baseEventData )
        {
            BaseAmmoSlot bubbleSlot = _playScene.bubbleShooter.GetBubbleAmmoSlot( BubbleSlotName.First );
            Vector2 slotPos  = bubbleSlot.m_position;
            Vector2 dir      = ( m_touchPos - slotPos ).normalized;
            
            // calculate rotation angle
            float angle  = Vector2.Angle(dir, Vector2.up);
            // Vector2.Angle gives an unsigned 0 to 180 degrees from straight up, so touches to the
            // right are mirrored to give a counter-clockwise angle from 0 to 360. For example,
            // up-right at 45 degrees from vertical becomes 315, while up-left stays 45.
            if (dir.x > 0)
            {
                angle = 360 - angle;
            }
            m_touchAngle    = angle;
            
            // The clamped angle is what the turret shows. OnPointerUp compares it with
            // m_touchAngle to tell whether the touch went past the limit.
            m_shooterAngle  =  _playScene.bubbleShooter.ClampAngle( m_touchAngle );

            float ang;
            // This converts the angle into a slope angle for Math.Tan. Tracing 315 gives 45, so
            // tan is 1 and the direction is (1, 1) normalized. Tracing 45 gives 135, so tan is -1
            // and the direction is (-1, 1) normalized.
            if (angle < 180)
            {
                ang = angle + 90;
            }
            else
            {
                ang = angle - 180 - 90;
            }

            // calculate shooting direction
            if (ang != 90)
            {
                float dx = (float ) Math.Tan( ang * Mathf.Deg2Rad );
                _shooterDir = new Vector2( Mathf.Sign(dir.x), Mathf.Sign(dir.x) * dx ).normalized;
            }
            else
            {
                // A touch straight up gives ang 90, where tan has no finite value, so that case
                // uses the up vector directly.
                _shooterDir = Vector2.up;
            }
            
            return; 
        }
        
        bool IsTouchOutside()
        {
            // A touch counts as outside when it is above the top of the play area or below world y
            // 0.
            if ( m_touchPos.y > _playScene.gameLevel.m_playArea.yMax || m_touchPos.y < 0.0f )
            {
                return true;
            }
            return false;
        }

        void OnDrawGizmos1()
        {
            if ( _playScene == null || !_playScene.IsGameRunning )
            {
                return;
            }
            Gizmos.color = Color.red;
            GameUtil.DrawGizmosRect( _ignoreArea );
            GameUtil.DrawGizmosRect( _swap2Area );
        }
        
        /// <summary> determine whether the touch point is in swap area </summary>
        void UpdateTouchState( BaseEventData baseEventData )
        {
            PointerEventData eventData = baseEventData as PointerEventData;
            m_touchPos          = Camera.main.ScreenToWorldPoint( eventData.position );
            Vector3 touchPos3   = new Vector3(m_touchPos.x, m_touchPos.y);
            m_isDraging         = eventData.dragging;
            
            _isTouchSwapArea1   = false;
            _isTouchSwapArea2   = false;

            // The turret's own collider is checked first. A point inside it marks only area 1,
            // even if it also lies in the second swap rectangle.
            if ( _boundsCollider.OverlapPoint( touchPos3 ) )
            {
                _isTouchSwapArea1   = true;
            }
            else if ( _swap2Area.Contains( touchPos3 ) )
            {
                _isTouchSwapArea2   = true;
            }
        }

        /// <summary> update touch event, touch down, touch drag, touch up </summary>
        void UpdateTouchEvent()
        {
            var     isOutside           = IsTouchOutside();
            // A shot is valid only when the touch is inside the play range, not on the turret, at
            // an angle the shooter accepts, and with at least one bubble queued.
            bool    isValidShootState   = !isOutside &&
                                          !_isTouchSwapArea1 &&
                                          _playScene.bubbleShooter.IsAngleValid( m_touchAngle ) &&
                                          _playScene.bubbleShooter.GetBubbleQueueCount() > 0;
            // A tap that has not started dragging inside the second slot's rectangle is treated as
            // a swap, not a shot; once dragging starts, the same area aims normally.
            if ( isValidShootState && !m_isDraging && _isTouchSwapArea2 )
            {
                isValidShootState = false;
            }
            
            bool sendValidStateEvent = false;
            // OnDragBubbleStateEvent is published only when the valid state flips, not on every
            // move.
            if ( isValidShootState && !m_isValidDrag )
            {
                m_isValidDrag = true;
                sendValidStateEvent = true;
            }
            else if ( !isValidShootState && m_isValidDrag )
            {
                m_isValidDrag = false;
                sendValidStateEvent = true;
            }

            if (m_isValidDrag)
            {
                _playScene.bubbleShooter.OnDragTurret();
            }
            if ( sendValidStateEvent )
            {
                Publish( new OnDragBubbleStateEvent() );
            }
        }
        
        public void OnPointerMove( BaseEventData baseEventData )
        {
            if ( !m_isTouchDown )
            {
                return;
            }
            UpdateTouchState( baseEventData );
            CaculateDirection( baseEventData );
            UpdateTouchEvent();
            UpdateRotation();
        }
        
        /// <summary> update turrent rotation </summary>
        void UpdateRotation()
        {
            // if is drag, then update turret rotation
            if (m_isValidDrag)
            {
                _rotater.transform.localRotation = Quaternion.Euler( 0, 0, m_shooterAngle );
            }
        }

        public void OnPointerDown( BaseEventData baseEventData )
        {
            if ( !_playScene.CanPlayerShoot() )
            {
                return;
            }
            
            var bubbleSlot = _playScene.bubbleShooter.GetBubbleAmmoSlot( BubbleSlotName.First );
            // if there is no any bubble is slot, then return
            if (bubbleSlot.m_bubble == null)
            {
                return;
            }
            
            // The touch state is reset before the first position is processed. m_isTouchDown must
            // be set before the call below, or OnPointerMove would return at once.
            m_isTouchDown           = true;
            m_isDraging             = false;
            m_isValidDrag   = false;
            _isTouchSwapArea1       = false;
            
            OnPointerMove( baseEventData );
        }

        void Update()
        {
            Spine.TrackEntry current = _turretSpine.state.GetCurrent( 0 );
            // The animation counts as finished when track 0 is empty or a non-looping animation
            // has reached its duration.
            if ( _turretSpine.enabled && ( current == null || ( !current.Loop && current.Time >= current.Animation.Duration ) ) )
            {
                // One last manual update applies the final pose before both the skeleton and this
                // component are disabled.
                _turretSpine.Update();
                _turretSpine.LateUpdate();
                _turretSpine.enabled    =  false;
                enabled = false;    // disable update when animation is complete
            }
        }
        
        public void OnPointerUp( BaseEventData baseEventData )
        {
            if ( !m_isTouchDown )
            {
                return;
            }

            // pass input to pointer move
            OnPointerMove( baseEventData );
            
            if ( m_isValidDrag )
            {
                if ( _playScene.CanPlayerShoot() )
                {
                    bool shouldPrevent = false;
                    // A touch beyond the clamp limit leaves the two angles unequal; the shot is
                    // then dropped even though the turret is shown at its limit.
                    if ( m_shooterAngle != m_touchAngle )
                    {
                        shouldPrevent = true;   // prevent this because the angle is clamped
                    }

                    if ( !shouldPrevent )
                    {
                        _playScene.bubbleShooter.FireBubble();  // fire bubble
                    }
                }
            }
            else if( _isTouchSwapArea1 || _isTouchSwapArea2 )
            {
                // A swap needs a touch on either swap area with no drag. Because the valid-drag
                // branch takes precedence, a valid aim never swaps.
                if ( !m_isDraging )
                {
                    _playScene.bubbleShooter.SwapBubble();  // swap bubble
                }
            }

            // If the touch ended while valid, listeners get one last state change before the touch
            // flags are cleared.
            if ( m_isValidDrag )
            {
                m_isValidDrag = false;
                Publish( new OnDragBubbleStateEvent() );       
            }
            m_isTouchDown       = false;
            m_isDraging         = false;
        }

        public override Bounds GetLocalBounds()
        {
            // The world bounds of the skeleton's mesh renderer are converted into the turret's
            // local space, converting both centre and size.
            Bounds bounds = GetWorldBounds();
            bounds.center = base.transform.InverseTransformPoint(bounds.center);
            bounds.size = base.transform.InverseTransformVector(bounds.size);
            return bounds;
        }

        public override Bounds GetWorldBounds()
        {
            MeshRenderer mr = _turretSpine.GetComponent<MeshRenderer>();
            Bounds bounds   = mr.bounds;
            return bounds;
        }

        void AddCollision()
        {
            float spineScale  = transform.localScale.x;
            // update play area using the collector bounds
            var playArea = _playScene.gameLevel.m_playArea;
            var collector = _playScene.bubbleCollector;
            var bounds = collector.getBounds();
            
            // The collector's bounds are converted to world space, so their bottom can serve as
            // the lower edge of the shootable area.
            bounds.center   = collector.transform.TransformPoint(bounds.center);
            bounds.size     = collector.transform.TransformVector(bounds.size);

            var y = bounds.min.y;
            playArea.yMin   = y;
            playArea.position= transform.InverseTransformPoint(playArea.position);
            // The x scale divides both dimensions, so this sizing assumes the turret is scaled
            // uniformly.
            playArea.size   = playArea.size / spineScale;

            // add collision to enable bubble being shooted
            var bc = base.gameObject.GetComponent<BoxCollider2D>();
            // The collider is created only on the first layout and reused after that, with its
            // offset and size refitted each time.
            if ( bc == null )
            {
                bc = base.gameObject.AddComponent<BoxCollider2D>();
            }
            bc.offset   = playArea.center;
            bc.size     = playArea.size;
        }

        void Awake()
        {
        }

        public override void PlayShootAnim()
        {
            // Enabling this component restarts Update, which turns both the component and the
            // skeleton off again once the animation ends.
            enabled                     = true;
            _turretSpine.enabled        =  true;
            _turretSpine.state.SetAnimation( 0, _shootAnim, false );
        }
    }
}
