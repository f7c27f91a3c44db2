/*
 * Converts between inventory item name strings and the Name enum.
 */
using System;


namespace SolneDex.Bubble
{
	public class InventoryItemType
	{
		public enum Name
		{
			None,
			Coin,
			Heart,
			LavaBubble,
			RainbowBuble,
			FireBubble,
			BombBubble,
			MagicBottle,
			Award10,
		}

		public InventoryItemType()
		{
		}

		public static Name NameToType(string name)
		{
			// The match is exact and case-sensitive, so "Coin" gives Coin while "coin" or an
			// unknown name gives None.
			if (!Enum.IsDefined(typeof(Name), name))
				return Name.None;
			return (Name)Enum.Parse(typeof(Name), name);
		}

		public static string TypeToName(Name type)
		{
			return type.ToString();
		}
	}
}
