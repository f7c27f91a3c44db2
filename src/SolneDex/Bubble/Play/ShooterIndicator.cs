/*
 * Traces and displays the aiming guide for the bubble shooter. Drag events from the shooter set
 * the aim direction, and CollectPointFromPhysics circle-casts from startPoint along that
 * direction, bouncing off at most one side wall. The trace fills keyPoint with the corner points
 * of the path, and then the attached IShooterIndicatorDrawer is told to refresh. Drag-state events
 * show or hide the drawer, and in wheel mode each level rotation re-traces the path with the
 * current aim. Init looks up the drawer on the same GameObject, and show, hide and refresh all
 * skip drawing when none was found.
 */
using UnityEngine;
using SolneDex.Core;
using System.Collections;
using System.Collections.Generic;
using Dest.Math;

namespace SolneDex.Bubble.Play
{
    public class ShooterIndicator : BaseGameService
    {
        /// <summary>
        /// Tracks whether the drawer is currently drawing, so ShowIndicator and HideInidcator only
        /// act when the state actually changes.
        /// </summary>
        bool isShow;

        private IShooterIndicatorDrawer indicatorDrawer;

        private Vector2 _startPoint;


        private GamePlayScene bubbleGame;

        public LayerMask layerMask;

        /// <summary>
        /// This is the full bubble radius. The casts use half of it as the circle radius, and the
        /// first cast reaches 40 times it (11.2 with the default 0.28).
        /// </summary>
        private float _bubbleRadius = 0.28f;

        /// <summary>
        /// Holds the corner points of the last traced path, starting with startPoint. It is cleared
        /// and rebuilt on every trace and is also read by the gizmo drawing.
        /// </summary>
        public List<Vector2> keyPoint = new List<Vector2>();

        /// <summary>
        /// A reused hit buffer for CircleCastNonAlloc. Because it has two slots, at most two hits
        /// per cast are examined.
        /// </summary>
        private RaycastHit2D[] tmpRays = new RaycastHit2D[2];

        public float gap = 1.0f;

        /// <summary>
        /// The aim direction. Only updateIndicator changes it, which is why the dir property is
        /// read-only.
        /// </summary>
        private Vector2 _dir = Vector2.up;

        public Vector2 startPoint
        {
            get
            {
                return _startPoint;
            }

            set
            {
                _startPoint = value;
            }
        }

        public float bubbleRadius
        {
            get
            {
                return _bubbleRadius;
            }

            set
            {
                _bubbleRadius = value;
            }
        }

        public Vector2 dir
        {
            get
            {
                return _dir;
            }
        }

        internal override void Init(EventDispatcher e)
        {
            base.Init(e);
            // Finds the drawer by interface among this GameObject's components. If the drawer is
            // also a SystemService, it is initialised with the same dispatcher.
            indicatorDrawer = GetComponent(typeof(IShooterIndicatorDrawer)) as IShooterIndicatorDrawer;
            SystemService service = indicatorDrawer as SystemService;
            if (service != null)
            {
                service.Init(e);
            }
        }

        public override IEnumerator SetupAsync()
        {
            bubbleGame = GamePlayScene.Instance;
            // In wheel mode the level rotates under a fixed aim, so each rotation re-traces the
            // path without needing a new drag.
            bubbleGame.OnEvent<OnGameLoadedEvent>().Subscribe(delegate (OnGameLoadedEvent e) {
                if(bubbleGame.gameMode.mode == LevelDefinition.GameMode.WHEEL)
                {
                    (bubbleGame.gameMode as WheelGameMode).OnLevelRotationEvent += onLevelMove;
                }

            });
            var shooter = bubbleGame.bubbleShooter;
            // Every drag takes the turret's current shooter direction as the new aim and re-traces
            // the path.
            shooter.m_eventDragBubble += delegate (BubbleShooterManager s) {
                updateIndicator(s.m_bubbleTurret.m_shooterDir);
            };
            // The guide is shown only while the turret reports the drag as valid. The state guards
            // in ShowIndicator and HideInidcator make repeated events harmless.
            bubbleGame.OnEvent<OnDragBubbleStateEvent>().Subscribe(delegate (OnDragBubbleStateEvent e) {
                if (shooter.m_bubbleTurret.m_isValidDrag)
                {
                    ShowIndicator();
                }
                else
                {
                    HideInidcator();
                }
            });

            OnFinishSetup();

            yield break;
        }

        void OnDrawGizmosSelected()
        {
            if (keyPoint.Count > 0)
            {
                Gizmos.color = Color.red;
                Vector2 pre = keyPoint[0];
                // Draws the centre line of each segment plus two lines offset by the cast radius
                // on either side, outlining the band swept by the circle cast. With bubbleRadius
                // 0.28 that band is 0.28 wide.
                var r = bubbleRadius * 0.5f;
                for (int i = 1; i < keyPoint.Count; i++)
                {
                    var now = keyPoint[i];
                    Gizmos.DrawLine(pre, now);
                    float dis = Vector2.Distance(now, pre);
                    Line2 line = Line2.CreateFromTwoPoints(pre, now);
                    Line2 line1 = Line2.CreateParallelToGivenLineAtGivenDistance(line, r);
                    Line2 line2 = Line2.CreateParallelToGivenLineAtGivenDistance(line, -r);
                    Gizmos.DrawLine(line1.Eval(0f), line1.Eval(dis));
                    Gizmos.DrawLine(line2.Eval(0f), line2.Eval(dis));
                    pre = now;
                }
            }
        }

        public void ShowIndicator()
        {
            if (isShow)
            {
                return;
            }
            isShow = true;
            if (indicatorDrawer != null)
            {
                indicatorDrawer.StartDraw();
            }
            
        }

        public void HideInidcator()
        {
            if (!isShow)
            {
                return;
            }
            if (indicatorDrawer != null)
            {
                indicatorDrawer.StopDraw();
            }
            isShow = false;
        }

        public void CollectPointFromPhysics()
        {
            keyPoint.Clear();
            keyPoint.Add(startPoint);
            bool isRebound = false;
            Collider2D lastCollider = null;
            // Works on local copies, so a rebound changes only the local start and direction and
            // never startPoint or the stored aim.
            Vector2 start = this._startPoint;
            Vector2 dir = this._dir;
            float bubbleRadius = this.bubbleRadius;
            float r = bubbleRadius * 0.5f;
            // The first cast length is 40 bubble radii, e.g. 0.28 × 20 × 2 = 11.2 world units.
            float length = (bubbleRadius * 20f) * 2f;

            while (true)
            {
                int num = Physics2D.CircleCastNonAlloc(start, r, dir, tmpRays, length, layerMask);
                // Nothing was hit within reach, so the path ends at the full cast length and the
                // trace stops.
                if (num == 0)
                {
                    keyPoint.Add(start + dir * length);
                    break;
                }
                int index = 0;
                // Skips hits on the collider just bounced off, because a cast starting beside that
                // wall can hit it again. If every hit is that collider, the trace stops without
                // adding a point.
                while (index < num)
                {
                    if (tmpRays[index].collider != lastCollider)
                    {
                        break;
                    }
                    index++;
                }
                if (index >= num)
                {
                    break;
                }
                RaycastHit2D hit = tmpRays[index];
                lastCollider = hit.collider;

                EntityColliderProxy proxy = hit.collider.GetComponent<EntityColliderProxy>();
                // Hitting a bubble ends the path at the cast circle's centre at the moment of
                // contact.
                if (proxy != null && proxy.entityType == EntityType.Type.BubbleRender)
                {
                    Vector2 point = hit.centroid;
                    keyPoint.Add(point);
                    break;
                }
                if (proxy != null && proxy.entityType == EntityType.Type.Wall)
                {
                    WallEntity entity = (proxy as WallColliderProxy).wallEntity;
                    // Starts from a point one radius off the wall; unless the aim is vertical, its y
                    // is then replaced using the aim line through start and the centroid.
                    Vector2 point = hit.point + hit.normal * bubbleRadius;

                    // Example: start (0,0) and centroid (2,4) give k = 2 and b = 0, so a point
                    // with x = 2.14 gets y = 4.28. When start and centroid share the same x, the
                    // offset point is kept unchanged.
                    float k, b;
                    if (hit.centroid.x != start.x)
                    {
                        k = (hit.centroid.y - start.y) / (hit.centroid.x - start.x);
                        b = start.y - k * start.x;
                        point.y = point.x * k + b;
                    }
                    keyPoint.Add(point);

                    // Only one bounce is traced. A second wall hit, or any roof hit, ends the path
                    // at the wall point.
                    if (isRebound || entity.m_wallType == EntityType.WallType.Roof)
                    {
                        break;
                    }
                    // The reflected leg starts at the wall point and is cast only two bubble radii
                    // long (0.56 by default).
                    dir = Vector3.Reflect(this._dir, hit.normal);
                    start = point;
                    length = bubbleRadius * 2f * 1.0f;
                    isRebound = true;
                }
                else
                {
                    // A collider with neither a bubble proxy nor a wall proxy ends the trace
                    // without adding a point.
                    break;
                }
            }

        }

        /// <summary>
        /// Re-traces with the current start and aim, then hands this component to the drawer so it
        /// can redraw.
        /// </summary>
        public void onLevelMove()
        {
            CollectPointFromPhysics();
            if(indicatorDrawer != null)
            {
                indicatorDrawer.OnRefresh(this);
            }
        }
        public void updateIndicator(Vector2 d)
        {
            // Stores the new aim before tracing, because CollectPointFromPhysics reads _dir.
            _dir = d;
            onLevelMove();
        }

        public void setColor(Color color)
        {
            indicatorDrawer.SetColor(color);
        }
    }
}
