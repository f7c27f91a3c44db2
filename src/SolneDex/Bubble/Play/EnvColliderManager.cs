/*
 * Builds the play field's boundary colliders each time a level loads, and kills attached, visible
 * bubbles that enter its own trigger. Start turns off its Rigidbody2D simulation and subscribes to
 * the level-loaded event. SetupCollider then sizes the walls, the level-bottom trigger and the
 * wheel-only triggers from the level's play area, and publishes OnEnvColliderSetupEvent.
 * Simulation stays off until enableCollision is set elsewhere.
 */
using UnityEngine;
using System;

namespace SolneDex.Bubble.Play
{
	public class EnvColliderManager : MonoBehaviour
	{
        public EdgeCollider2D leftTrigger;
        public EdgeCollider2D rightTrigger;
        public EdgeCollider2D topTrigger;
        public EdgeCollider2D bottomTrigger;

        public WallEntity leftWall;
        public WallEntity rightWall;
        public WallEntity topWall;

        public EdgeCollider2D levelBottomTrigger;

        GamePlayScene _playScene;
        Rigidbody2D physicsBody;

        public static EnvColliderManager Instance { get; protected set;}

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            _playScene = GamePlayScene.Instance;
            physicsBody = GetComponent<Rigidbody2D>();
            // Simulation starts off and changes only through the enableCollision property.
            physicsBody.simulated = false;
            _playScene.OnEvent<OnLevelLoadedEvent>().Subscribe(onLevelLoaded);
        }

        private void onLevelLoaded(OnLevelLoadedEvent e)
        {
            SetupCollider();
        }

        void SetupCollider()
        {
            // The top wall's y is the roof height plus one cell radius; for example, a roof at 8
            // with radius 0.5 puts the wall at 8.5.
            float topY = _playScene.gameLevel.RoofHeightInBubbleObject + _playScene.gameLevel.cellRadius;

            GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");
            // This only asserts that three tagged walls exist; the walls that get configured come
            // from the serialized fields.
            DebugUtils.assert(walls.Length == 3);


            Rect r = _playScene.gameLevel.m_playArea;
            // Only the rect's corner is converted to world space, so width and height stay in
            // level-local units.
            r.position = _playScene.gameLevel.transform.TransformPoint(r.position);

            float xMin = r.xMin;
            float xMax = r.xMax;

            // Side edges are fixed vertical segments from y 50 to -50 around each object's own
            // position, regardless of play-area height.
            float sideEdgeTopY = 50f;
            float sideEdgeBottomY = -50f;

            bool isWheel = _playScene.gameMode.mode == LevelDefinition.GameMode.WHEEL;

            EdgeCollider2D leftEdgeCollider = leftWall.m_edgeCollider2D;
            leftEdgeCollider.points = new Vector2[]
            {
                new Vector2(0f, sideEdgeTopY),
                new Vector2(0f, sideEdgeBottomY)
            };
            leftWall.transform.localPosition = new Vector2(xMin, 0f);

            // Side triggers are enabled only in WHEEL mode, but their points and positions are set
            // in every mode.
            leftTrigger.enabled = isWheel;
            leftTrigger.points = new Vector2[]
            {
                new Vector2(0f, sideEdgeTopY),
                new Vector2(0f, sideEdgeBottomY)
            };
            leftTrigger.transform.localPosition = new Vector2(xMin, 0f);

            EdgeCollider2D rightEdgeCollider = rightWall.m_edgeCollider2D;
            rightEdgeCollider.points = new Vector2[]
            {
                new Vector2(0f, sideEdgeTopY),
                new Vector2(0f, sideEdgeBottomY)
            };
            rightWall.transform.localPosition = new Vector2(xMax, 0f);

            rightTrigger.enabled = isWheel;
            rightTrigger.points = new Vector2[]
            {
                new Vector2(0f, sideEdgeTopY),
                new Vector2(0f, sideEdgeBottomY)
            };
            rightTrigger.transform.localPosition = new Vector2(xMax, 0f);

            EdgeCollider2D topWallEdgeCollider = topWall.m_edgeCollider2D;
            topWallEdgeCollider.points = new Vector2[]
            {
                new Vector2(xMin, 0f),
                new Vector2(xMax, 0f)
            };
            topWall.transform.localPosition = new Vector2(0f, topY);
            topWall.m_canBounce = _playScene.gameMode.m_roofCanBounce;

            if (isWheel)
            {
                topTrigger.enabled = true;
                topTrigger.points = new Vector2[]
                {
                    new Vector2(xMin, 0f),
                    new Vector2(xMax, 0f)
                };
                // In wheel mode the top trigger follows the scroll's roof limit plus a cell radius
                // instead of the current roof height.
                topTrigger.transform.localPosition = new Vector2(0f, _playScene.levelScroll.roofLimitedHeight + _playScene.gameLevel.cellRadius);
            }
            else
            {
                topTrigger.enabled = false;
            }

            levelBottomTrigger.points = new Vector2[]
            {
                new Vector2(xMin, 0f),
                new Vector2(xMax, 0f)
            };
            // The level-bottom trigger sits one unit below the play area, while the wheel bottom
            // trigger sits exactly on its edge; for example, yMin -6 gives -7 and -6.
            levelBottomTrigger.transform.localPosition = new Vector2(0f, r.yMin - 1f);

            bottomTrigger.enabled = isWheel;
            bottomTrigger.points = new Vector2[]
            {
                new Vector2(xMin, 0f),
                new Vector2(xMax, 0f)
            };
            bottomTrigger.transform.localPosition = new Vector2(0f, r.yMin);

            _playScene.Publish<OnEnvColliderSetupEvent>(new OnEnvColliderSetupEvent());
        }

        void DoCheckTrigger(Collider2D other)
        {
            EntityColliderProxy proxy = other.GetComponent<EntityColliderProxy>();
            // Colliders without a proxy are ignored silently; a proxy of any type other than
            // BubbleRender is logged as an error.
            if (proxy == null) return;
            if (proxy.entityType != EntityType.Type.BubbleRender)
            {
                Debug.LogError("Hit Wrong Bubble " + other);
                return;
            }
            BubbleRender bubble = proxy.Entity as BubbleRender;

            // Only bubbles that are still attached and visible are killed, so any other bubble
            // passes through the trigger.
            if (bubble.m_logicDef.IsAttachedAndVisible)
            {
                bubble.m_logicDef.m_killable.kill(BubbleHitType.HitByWall);
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            DoCheckTrigger(other);
        }

        public bool enableCollision
        {
            get { return physicsBody.simulated; }
            set { physicsBody.simulated = value; }
        }
	}
}
