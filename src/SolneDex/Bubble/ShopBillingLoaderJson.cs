/*
 * Loads and writes the shop's billing settings as JSON. loadShopsSetting starts a coroutine on the
 * given MonoBehaviour that reads ShopBillingsSetting from Resources under level-data/LevelSetting,
 * parses it into ShopBillingInfo over several frames and passes the result to the callback. The
 * static isLoadding flag blocks a second load while one is running. writeDefultCoinBilling builds
 * six coin packs and writes them to a JSON file under Assets/Resources.
 */
using UnityEngine;
using SolneDex.Bubble.Dialog;
using System.Collections;
using System.IO;
using System;

namespace SolneDex.Bubble
{
    public class ShopBillingLoaderJson 
    {
        private const string BILLING_SETTING_PATH = "level-data/LevelSetting/";
        private const string FILE_NAME = "ShopBillingsSetting";

         public static bool isLoadding { get; private set; }

        static String loadContent(String fileName)
        {
            String path = BILLING_SETTING_PATH + fileName;
            // Resources paths leave out the file extension, so ShopBillingsSetting matches
            // ShopBillingsSetting.json.
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            if (textAsset != null)
            {
                return textAsset.text;

            }
            return null;
        }

        //write defult coin billing info to json file
        public static void writeDefultCoinBilling()
        {
            ShopBillingInfo info = new ShopBillingInfo();
            info.hintAdsContent = "Totally spend $2.99, No Ads!";
            info.billingItemList = new System.Collections.Generic.List<ShopBillingItem>();
            //sku 10元：$0.99
            ShopBillingItem item = new ShopBillingItem( InventoryItemType.Name.Coin, "$ 0.99", 0, 10 , false, false);
            info.billingItemList.Add(item);
            //sku 32：$2.99 
            item = new ShopBillingItem( InventoryItemType.Name.Coin, "$ 2.99", 1, 32, false, false);
            info.billingItemList.Add(item);
            //sku 120：$9.99 
            item = new ShopBillingItem(InventoryItemType.Name.Coin, "$ 9.99", 2, 120, true, false);
            info.billingItemList.Add(item);
            //sku 250：$19.99
            item = new ShopBillingItem( InventoryItemType.Name.Coin, "$ 19.99", 3, 250, true, false);
            info.billingItemList.Add(item);
            //650元：$49.99
            item = new ShopBillingItem( InventoryItemType.Name.Coin, "$ 49.99", 4, 650, true, false);
            info.billingItemList.Add(item);
            //1350：$99.99
            item = new ShopBillingItem(InventoryItemType.Name.Coin, "$ 99.99", 5, 1350, true, false);
            info.billingItemList.Add(item);

            string content = info.toSerialize();
            writeToFile(FILE_NAME, content);
        }

        static void writeToFile(string fileName, string content)
        {
            string path = "Assets/Resources/level-data/LevelSetting/" + fileName + ".json";
            // Any existing file is deleted first, so the new content replaces it.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            bool sucessed = GameUtil.WriteFile(path, content);
            if (!sucessed)
            {
                Debug.LogError("write content error!!");
            }
        }

        static IEnumerator startLoadSetting(Action<ShopBillingInfo> onLoadedCompleted)
        {
            // Set before the first yield, so a second call in the same frame is already refused.
            isLoadding = true;
            // The yields spread reading, parsing and the callback over separate frames.
            yield return null;

            string content = loadContent(FILE_NAME);

            // A missing file, or content that parses to null, clears the flag and ends without
            // calling the callback, so callers get no signal on failure.
            if (content == null)
            {
                isLoadding = false;
                yield break;
            }

            yield return null;
            ShopBillingInfo info = ShopBillingInfo.deserializeToObj(content);
            if (info == null)
            {
                isLoadding = false;
                yield break;
            }
            yield return null;

            isLoadding = false;

            if (onLoadedCompleted != null)
            {
                onLoadedCompleted(info);
            }

        }

        public static void loadShopsSetting(MonoBehaviour mb,Action<ShopBillingInfo> cb)
        {
            // A request made while loading is dropped, and its callback never runs.
            if (isLoadding) // is loadding now
            {
                return;
            }
            mb.StartCoroutine(startLoadSetting( cb));
        }    
    }
}
