/*
 * Wall entity whose settings come from the inspector: wall type, bounce flag, edge collider and
 * bounce sound. It always reports the wall entity type. The bounce flag is the only setting that
 * code can change at run time.
 */
using UnityEngine;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble
{
    public class WallEntity : EntityBase
    {
        [SerializeField]
        EntityType.WallType _wallType;
        [SerializeField]
        bool _canBounce;

        [SerializeField]
        EdgeCollider2D _edgeCollider2D;
        [SerializeField]
        SfxSoundType _bounceSoundType;
        public override EntityType.Type entityType
        {
            get { return EntityType.Type.Wall; }
        }
		public EntityType.WallType m_wallType { get { return _wallType;} }
		/// <summary>
		/// Writable so gameplay code can turn bouncing on or off for this wall at run time.
		/// </summary>
		public bool m_canBounce {
			get {
				return _canBounce;
			}
			set{
				_canBounce = value;
			}
		}
        public EdgeCollider2D m_edgeCollider2D { get { return _edgeCollider2D; } }
        public SfxSoundType bounceSoundType { get { return _bounceSoundType; } }
    }
}
