/*
 * Data types for the shop dialog: an item list with hint text that round-trips through Json.NET,
 * and a dialog info that carries it with its type set to Shop.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolneDex.Bubble.Dialog
{
    public class ShopBillingItem
    {
        public InventoryItemType.Name type;
        public string price;
        public int buyCount;
        public int skuIndex;
        public bool isHotSale;
        public bool isUnlimited;

        /// <summary>
        /// Parameters come in a different order from the fields, with skuIndex before buyCount.
        /// With no parameterless constructor, Json.NET builds items through this one by matching
        /// JSON names to parameter names.
        /// </summary>
        public ShopBillingItem (InventoryItemType.Name type, string price, int skuIndex, int buyCount, bool isUnlimited, bool isHotSale = false)
        {
            this.type = type;
            this.price = price;
            this.skuIndex = skuIndex;
            this.buyCount = buyCount;
            this.isHotSale = isHotSale;
            this.isUnlimited = isUnlimited;
        }
    }


    public class ShopBillingInfo
    {
        public string hintAdsContent;
        public List<ShopBillingItem> billingItemList;


        public string toSerialize ()
        {
            return JsonConvert.SerializeObject (this);
        }

        public static ShopBillingInfo deserializeToObj (string serializedContents)
        {
            // Malformed text makes Json.NET throw rather than return null.
            return JsonConvert.DeserializeObject<ShopBillingInfo> (serializedContents);
        }
    }

    public class ShopDialogInfo : DialogInfo
    {
        public ShopBillingInfo shopBillingInfo { get; private set; }

        public ShopDialogInfo (ShopBillingInfo info) : base ()
        {
            shopBillingInfo = info;
            this.dialogType = DialogType.Type.Shop;
        }
    }
}
