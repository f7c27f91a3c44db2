/*
 * Declares the shared state of a bubble-shooting turret: touch position and angle, drag and
 * touch-down flags, and the aiming direction and angle. Subclasses write these values and supply
 * bounds and a shoot animation.
 */
using Dest.Math;

using SolneDex.Bubble;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public abstract class BaseBubbleTurret : BaseGameService
    {


        protected GamePlayScene _playScene;

        protected bool _isTouchSwapArea1;
        protected bool _isTouchSwapArea2;

        public Vector2 m_touchPos { get; protected set; }


        public float m_touchAngle { get; protected set; }

        public bool m_isValidDrag { get; protected set; }

        /// <summary>
        /// Aiming starts straight up until a subclass changes it.
        /// </summary>
        protected Vector2 _shooterDir = Vector2.up;
        public Vector2 m_shooterDir
        {
            get
            {
                return _shooterDir;
            }
        }
        public float m_shooterAngle { get; protected set; }
        public bool m_isDraging { get; protected set; }
        public bool m_isTouchDown { get; protected set; }
        public abstract Bounds GetLocalBounds();

        public abstract Bounds GetWorldBounds();

        public abstract void PlayShootAnim();
    }
}
