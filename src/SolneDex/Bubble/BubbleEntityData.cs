/*
 * Holds the designer-set properties of one bubble type as a ScriptableObject asset, exposed
 * through read-only properties. Besides type, colour and gameplay flags, it chooses the hex cells
 * a bubble's body occupies. bodyPointIndex selects one of three static offset sets holding one,
 * three or seven cells.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using SolneDex.Bubble.Play;

namespace SolneDex.Bubble {
    public class BubbleEntityData : ScriptableObject {
        [SerializeField]
        private BubbleType.Type _bubbleType;
        [SerializeField]
        private BubbleColor.Color _bubbleColor;
        [SerializeField]
        private Color _realColor;
        [SerializeField]
        private bool _isSpecialAmmo;
        [SerializeField]
        private bool _shootable;
        [SerializeField]
        private bool _canShakeByHit;
        [SerializeField]
        private int bodyPointIndex;
        [SerializeField]
        private Vector2 _heightBounds;
        [SerializeField]
        private int _defaultHealth;
        [SerializeField]
        private bool _invincible;
        [SerializeField]
        private Sprite _inventorySprite;

        /// <summary>
        /// Offsets are relative to the bubble's own cell. The three sets are the cell alone, the
        /// cell with its two southern neighbours, or the cell with all six neighbours.
        /// </summary>
        static readonly HexPoint[] fixedBodyPoint1 = { Play.HexPoint.Zero };
        static readonly HexPoint[] fixedBodyPoint3 = { Play.HexPoint.Zero, Play.HexPoint.SouthWest, Play.HexPoint.SouthEast };
        static readonly HexPoint[] fixedBodyPoint7 = { Play.HexPoint.Zero, Play.HexPoint.West, Play.HexPoint.SouthWest, Play.HexPoint.SouthEast, Play.HexPoint.East, Play.HexPoint.NorthEast, Play.HexPoint.NorthWest };

        public BubbleType.Type bubbleType
        {
            get
            {
                return _bubbleType;
            }
        }
        public BubbleColor.Color bubbleColor
        {
            get
            {
                return _bubbleColor;
            }
        }
        public Color realColor
        {
            get
            {
                return _realColor;
            }
        }
        public bool IsSpecialAmmo {
            get {
                return _isSpecialAmmo;
            }
        }
        public bool shootable
        {
            get
            {
                return _shootable;
            }
        }
        public bool canShakeByHit
        {
            get
            {
                return _canShakeByHit;
            }
        }
        public Vector2 HeightBounds
        {
            get
            {
                    return _heightBounds;
            }
        }
        internal HexPoint[] getFixedBodyPoint()
        {
            // bodyPointIndex 1, 3 or 7 returns the matching set. Any other value, including the
            // default 0, returns null, so callers must handle a missing body layout.
            switch (bodyPointIndex)
            {
                case 1: return GetFixedBodyPoint1();
                case 3: return GetFixedBodyPoint3();
                case 7: return GetFixedBodyPoint7();
                default: return null;
            }
        }
        internal HexPoint[] GetFixedBodyPoint1()
        {
            // The shared static array itself is returned, so writing to an element changes the
            // body layout for every bubble that uses it.
            return fixedBodyPoint1;
        }
        internal HexPoint[] GetFixedBodyPoint3()
        {
            return fixedBodyPoint3;
        }
        internal HexPoint[] GetFixedBodyPoint7()
        {
            return fixedBodyPoint7;
        }


        public int defaultHealth
        {
            get
            {
                return _defaultHealth;
            }
        }
        public bool IsInvincible {
            get {
                return _invincible;
            }
        }
        public Sprite inventorySprite
        {
            get
            {
                return _inventorySprite;
            }
        }

        /// <summary>
        /// Empty handler; Unity calls OnEnable on a ScriptableObject when the asset is loaded.
        /// </summary>
        public void OnEnable() {
		}
    }
}
