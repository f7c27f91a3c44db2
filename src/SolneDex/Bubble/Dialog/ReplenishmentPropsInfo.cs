/*
 * Describes items on sale and looks them up. ReplenishmentPropsInfo holds one item's name, texts,
 * coin cost, SKU index, bundle count and image. ReplenishmentPropsInfoList searches its list in
 * order and returns the first match, or null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolneDex.Bubble.Dialog
{
    public class ReplenishmentPropsInfo
    {
        public InventoryItemType.Name replenishmentName;
        public string replenishmentTitleName;
        public string replenishmentDesc;
        public int replenishmentNumber;
        public int spentCoin;
        public int skuIndex;
        public Sprite productImg;
        /// <summary>
        /// The arguments come in the order coin, sku, count, while the fields declare the count
        /// before the coin. A call with coin 30, sku 2 and count 5 stores spentCoin 30 and
        /// replenishmentNumber 5.
        /// </summary>
        public ReplenishmentPropsInfo(InventoryItemType.Name rn, string titleName, string desc, int coin,int sku,int count, Sprite img)
        {
            this.replenishmentName = rn;
            this.replenishmentTitleName = titleName;
            this.replenishmentDesc = desc;
            this.replenishmentNumber = count;
            this.spentCoin = coin;
            this.skuIndex = sku;
            this.productImg = img;
        }
    }

    public class ReplenishmentPropsInfoList
    {
       public List<ReplenishmentPropsInfo> salePropsSettingList;
        public ReplenishmentPropsInfo getInfoByName(InventoryItemType.Name rn)
        {
            foreach (ReplenishmentPropsInfo info in salePropsSettingList)
            {
                if(info.replenishmentName == rn)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first entry whose name is None, or null when there is no such entry.
        /// </summary>
        public ReplenishmentPropsInfo getFiledReplenishmentProps()
        {
            foreach (ReplenishmentPropsInfo info in salePropsSettingList)
            {
                if (info.replenishmentName == InventoryItemType.Name.None)
                {
                    return info;
                }
            }
            return null;
        }
    }
}
