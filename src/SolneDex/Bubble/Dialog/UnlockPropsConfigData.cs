/*
 * Config types that pair an item type with a display name and the level at which the item unlocks.
 * A list type finds the entry for a given level.
 */
using System.Collections.Generic;

namespace SolneDex.Bubble.Dialog
{
    public class UnlockPropInfo
    {
        public string propsName;

        public InventoryItemType.Name propsType;

        public int unluckLevel;

        public UnlockPropInfo(InventoryItemType.Name propsType, int level, string propsName)
        {
            this.propsName = propsName;
            this.propsType = propsType;
            unluckLevel = level;
        }
    }

    public class UnlockPropInfoList
    {
        public List<UnlockPropInfo> unluckPropsSettingList;

        /// <summary>
        /// 遍历是否存在这个列表．
        /// </summary>
        /// <returns>The info unlocked at this level, or <c>null</c> otherwise.</returns>
        /// <param name="level">Level.</param>
        public UnlockPropInfo existUnluckLevel(int level)
        {
            foreach (var item in unluckPropsSettingList)
            {
                if (item.unluckLevel == level)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
