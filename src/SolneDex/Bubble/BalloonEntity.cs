/*
 * Holds a pooled balloon sprite still after it spawns, until it is released. After release, a
 * constant force pushes it each physics step, and it despawns once it rises above a height.
 * OnSpawn makes the body kinematic and disables the component so FixedUpdate does not run;
 * ReleaseBalloon turns both back. SetColor loads the sprite for a color from Resources, and
 * OnDespawn clears the sprite so a reused balloon starts with none.
 */
using UnityEngine;
using SolneDex.Bubble;


namespace SolneDex.Bubble
{
	public class BalloonEntity : EntityBase {

        public enum Color
        {
            Blue,
            Yellow,
            Green
        }

        [SerializeField]
        private SpriteRenderer _spriteRender;
        [SerializeField]
        private Rigidbody2D _rigidBody2d;

        [HideInInspector]
        public float m_despawnHeight = 10f;

        [SerializeField]
        private Vector2 _constantForce;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.Balloon; }
        }

        public Rigidbody2D m_rigidBody2d
        {
            get
            {
                return _rigidBody2d;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            // A kinematic body ignores gravity and forces, and a disabled component gets no
            // FixedUpdate calls, so the balloon stays exactly where it was placed until
            // ReleaseBalloon runs.
            _rigidBody2d.isKinematic = true;
            enabled = false;
        }

        public override void OnDespawn()
        {
            base.OnDespawn();
            _spriteRender.sprite = null;
        }

        public void ReleaseBalloon()
        {
            _rigidBody2d.isKinematic = false;
            enabled = true;
        }

        private static string ColorToSpriteName(Color c)
        {
            switch( c )
            {
                case Color.Blue:
                    return "BalloonBlue";
                case Color.Green:
                    return "BalloonGreen";
                case Color.Yellow:
                    return "BalloonYellow";
            }

            return null;
        }

        private static Sprite GetSpriteByColor(Color c)
        {
            var name = ColorToSpriteName(c);
            // The sprite is looked up under a "Sprites/" folder inside Resources by the name from
            // ColorToSpriteName, on every SetColor call.
            Sprite s = Resources.Load<Sprite>( "Sprites/" + name);
            return s;
        }

        public void SetColor(Color c)
        {
            Sprite s = GetSpriteByColor(c);
            _spriteRender.sprite = s;
        }

        void FixedUpdate()
        {
            // AddRelativeForce works in the body's local axes, so rotating the balloon also turns
            // the direction of _constantForce.
            _rigidBody2d.AddRelativeForce(_constantForce);

            // The check uses world y against m_despawnHeight, which defaults to 10, and it runs
            // only after release because the component is disabled until then.
            if( transform.position.y > m_despawnHeight )
            {
                Despawn(0f, 0f);
            }
        }


    }

}
