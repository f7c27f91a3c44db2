/*
 * Data for the discount dialog: a priced, sku-indexed pack of one inventory item, a
 * JSON-serializable list of such packs, and the DialogInfo carrying one pack and whether it came
 * from a push.
 */
using System;
using System.Collections.Generic;

namespace SolneDex.Bubble.Dialog
{
    public class DiscountBillingItem
    {
        public InventoryItemType.Name type;
        public string price;
        public string saveNumber;
        public int skuIndex;
        public int buyCount;

        /// <summary>
        /// Arguments come in the order type, price, skuIndex, saveNumber, buyCount, so (Coin, "$
        /// 0.99", 7, "$ 1.39", 14) sets skuIndex 7 and buyCount 14.
        /// </summary>
        public DiscountBillingItem(InventoryItemType.Name type, string price, int skuIndex,
                                 string saveNumber, int buyCount)
        {
            this.type = type;
            this.price = price;
            this.saveNumber = saveNumber;
            this.skuIndex = skuIndex;
            this.buyCount = buyCount;
        }
    }

    public class DiscountBillingInfo
    {
        public List<DiscountBillingItem> billingItemList;
        public string toSerialize()
        {
            string result = Newtonsoft.Json.JsonConvert.SerializeObject(this);
            return result;
        }

        /// <summary>
        /// With no parameterless constructor available, Json.NET builds each item through its
        /// constructor, matching parameters to JSON properties by name.
        /// </summary>
        public static DiscountBillingInfo deserializeToObj(string serializedContents)
        {
            var ret = Newtonsoft.Json.JsonConvert.DeserializeObject<DiscountBillingInfo>(serializedContents);
            return ret;
        }
    }

    public class DiscountDialogInfo : DialogInfo
    {
        public DiscountDialogInfo(DiscountBillingItem discountItem, bool fromPush = false)
        {
            this.dialogType = DialogType.Type.DiscountDialog;
            this.discountItem = discountItem;
            this.IsFromPush = fromPush;
        }

        public DiscountBillingItem discountItem { get; private set; }
        public bool IsFromPush { get; private set; }
    }
}
