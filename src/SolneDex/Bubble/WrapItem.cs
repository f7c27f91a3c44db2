/*
 * Describes wheel slots. Each WrapItem holds the angle range that counts as landing on it, its
 * prize display, and the item type and amount that LuckyRoll parses from its Name.
 * WrapItemProbability pairs a Name with show and select weights.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble
{
    public class WrapItemProbability
    {
        public WrapItem.Name name;
        public uint showProbability;
        public uint selectProbability;

        public WrapItemProbability(WrapItem.Name name, uint showProbability, uint selectProbability)
        {
            this.name = name;
            this.showProbability = showProbability;
            this.selectProbability = selectProbability;
        }
    }

    public class WrapItem : MonoBehaviour
    {
        public float MaxAngle;
        public float MinAngle;
        public LuckyItem luckyItem;

        /// <summary>
        /// Not saved by Unity serialization. LuckyRoll.loadWrapItemByName sets these at runtime.
        /// </summary>
        [NonSerialized]
        public InventoryItemType.Name itemType;
        [NonSerialized]
        public int mulSize;

        public WrapItemProbability wp { get; private set; }

        public enum Name
        {
            /// <summary>
            /// Each name follows the Item_Amount pattern. The prefix must be accepted by
            /// InventoryItemType.NameToType, and the suffix must parse as an integer.
            /// </summary>
            Heart_2, Heart_3, Heart_4, Heart_5, Coin_5, Coin_8, Coin_10, Coin_15, Coin_25, Coin_50,
            BombBubble_1, BombBubble_2, BombBubble_3, RainbowBuble_1, RainbowBuble_2, RainbowBuble_3, FireBubble_1, FireBubble_2, FireBubble_3, Award10_1, Award10_2, Award10_3, LavaBubble_1, LavaBubble_2, LavaBubble_3, MagicBottle_1, MagicBottle_2, MagicBottle_3
        };

        public static Name NameToType(string name)
        {
            // The parse is case-sensitive, and an unknown string makes Enum.Parse throw.
            return (Name)Enum.Parse(typeof(Name), name, false);
        }

        public static InventoryItemType.Name NameToInventoryType(string name)
        {
            return InventoryItemType.NameToType(name);
        }

        public static string TypeToName(Name type)
        {
            return type.ToString();
        }

        public void setupProbability(WrapItemProbability wp)
        {
            this.wp = wp;
        }
    }
}
