/*
 * Stores inventory counts and lock flags through GameDataService under keys built from the item
 * name; for example, Coin uses "InventoryItemCoin_Count" and "InventoryItemCoin_lock". Hearts are
 * the exception: their count lives in PlayerProfile, so reading or changing Heart goes through the
 * player's health methods. Every change raises OnInventoryCountChange or
 * OnInventoryLockStateChange.
 */
using System;
using UnityEngine;


namespace SolneDex.Bubble
{
	public class PlayerInventory
	{
		public event Action<InventoryItemType.Name, int> OnInventoryCountChange;

		public event Action<InventoryItemType.Name, bool> OnInventoryLockStateChange;


		public PlayerInventory()
		{

		}


		public string GetItemName(InventoryItemType.Name type)
		{
			return "InventoryItem" + type.ToString();
		}

		public int GetItemCount(InventoryItemType.Name type)
		{
			// Heart still reads its stored key first, but the player's health count then replaces
			// that value.
			int count =  SingletonMonoBehavior<GameDataService>.Instance.GetInt(GetItemName(type)+"_Count", 0);

			if (type == InventoryItemType.Name.Heart)
			{
				PlayerProfile player =  SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer();
				count = player.GetHealthCount();
			}
			return count;
		}

		public int AddItem(InventoryItemType.Name type, int c)
		{
			if (type == InventoryItemType.Name.Heart)
			{
				PlayerProfile player =  SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer();
				player.RestoreHealth(c);
				if (OnInventoryCountChange != null)
					OnInventoryCountChange(type, player.GetHealthCount());
			}
			else
			{
				c = GetItemCount(type) + c;
				SetItem(type, c);
			}
			// For stored items this is the new total, but for Heart it is the amount added, c.
			return c;
		}

		public int ConsumeItem(InventoryItemType.Name type, int c = 1)
		{
			if (type == InventoryItemType.Name.Heart)
			{
				PlayerProfile player =  SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer();
				player.ConsumeHealth(c);
			if (OnInventoryCountChange != null)
				OnInventoryCountChange(type, player.GetHealthCount());
			}
			else
			{
				// For stored items the new total is saved and returned; for example, consuming 2
				// from 5 gives 3.
				c = GetItemCount(type) - c;
				SetItem(type, c);
			}
			return c;
		}

		public void SetItem(InventoryItemType.Name type, int c)
		{
			SingletonMonoBehavior<GameDataService>.Instance.SetInt(GetItemName(type)+"_Count", c);

			if (OnInventoryCountChange != null)
				OnInventoryCountChange(type, c);
		}

		public bool IsItemLock(InventoryItemType.Name type)
		{
			// Any non-zero stored value counts as locked, and an unset key reads as unlocked.
			return SingletonMonoBehavior<GameDataService>.Instance.GetInt(GetItemName(type) + "_lock", 0) != 0 ? true : false;
		}

		public void SetItemLock(InventoryItemType.Name type, bool locked)
		{
			SingletonMonoBehavior<GameDataService>.Instance.SetInt(GetItemName(type) + "_lock", locked ? 1 : 0);
			if (OnInventoryLockStateChange != null)
				OnInventoryLockStateChange(type, locked);
		}
	}
}
