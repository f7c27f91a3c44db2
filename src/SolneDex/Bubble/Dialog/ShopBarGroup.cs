/*
 * Manages the shop's row of purchase bars. Init finds every ShopBarItem child, including inactive
 * ones, and hooks each to the dialog. UnInit unhooks them, and UpdateUI fills the bars from
 * billing data in order.
 */
using UnityEngine;

namespace SolneDex.Bubble.Dialog
{
    public class ShopBarGroup : MonoBehaviour
    {
        ShopBarItem[] shopBarItems;
        public void Init(Dialog dialog, ShopDialogInfo info)
        {
            shopBarItems = GetComponentsInChildren<ShopBarItem>(true);
            foreach (ShopBarItem item in shopBarItems)
            {
                item.Inite(dialog, info);
            }
        }

        public void UnInit()
        {
            shopBarItems = GetComponentsInChildren<ShopBarItem>(true);
            foreach (ShopBarItem item in shopBarItems)
            {
                item.UnInite();
            }
        }

        public void UpdateUI(ShopBillingInfo info)
        {
            // An empty billing list leaves every bar as it was.
            if (info.billingItemList.Count == 0)
            {
                return;
            }

            // With 4 billing items and 6 bars, bars 0 to 3 are filled and shown and bars 4 and 5
            // are hidden. Items beyond the bar count are not shown. shopBarItems is set in Init,
            // so Init must run first.
            for (int i = 0; i < shopBarItems.Length; i++)
            {
                //if json file has less item
                if (info.billingItemList.Count < shopBarItems.Length && i >= info.billingItemList.Count)
                {
                    shopBarItems[i].gameObject.SetActive(false);
                    continue;
                }
                shopBarItems[i].updateUI(info.billingItemList[i]);
                shopBarItems[i].gameObject.SetActive(true);
            }
        }
    }
}
