/*
 * Reads and writes the discount billing settings as JSON under Resources. loadContent reads the
 * text asset by its Resources path, and writeDefultCoinBilling serializes a fixed table of six
 * coin packs into the project's Assets/Resources folder. startLoadSetting spreads reading and
 * parsing over several frames while isLoadding is set, and loadDiscountInfoSetting returns early
 * while a load is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble
{
    public class DiscountBillingLoaderJson
    {
        private const string BILLING_SETTING_PATH = "level-data/LevelSetting/";
        private const string FILE_NAME = "DiscountBillingsSetting";

        public static bool isLoadding { get; private set; }

        private static string loadContent(string fileName)
        {
            string path = BILLING_SETTING_PATH + fileName;
            // Resources.Load takes the path without extension, so this finds
            // DiscountBillingsSetting.json under a Resources/level-data/LevelSetting folder; a
            // missing asset returns null.
            var levelAsset = Resources.Load<TextAsset>(path);
            if (levelAsset != null)
            {
                return levelAsset.text;
            }
            return null;
        }

        public static void writeDefultCoinBilling()
        {
            SolneDex.Bubble.Dialog.DiscountBillingInfo billingInfo =
                new SolneDex.Bubble.Dialog.DiscountBillingInfo();

            billingInfo.billingItemList = new List<SolneDex.Bubble.Dialog.DiscountBillingItem>();
            // Each entry is type, displayed price, sku index, displayed saved amount and coin
            // count; for example, sku 7 gives 14 coins.
            SolneDex.Bubble.Dialog.DiscountBillingItem item =
                new SolneDex.Bubble.Dialog.DiscountBillingItem(InventoryItemType.Name.Coin, "$ 0.99", 7, "$ 1.39", 14);
            billingInfo.billingItemList.Add(item);
            item = new SolneDex.Bubble.Dialog.DiscountBillingItem(InventoryItemType.Name.Coin, "$ 2.99", 8, "$ 4.49", 48);
            billingInfo.billingItemList.Add(item);
            item = new SolneDex.Bubble.Dialog.DiscountBillingItem(InventoryItemType.Name.Coin, "$ 9.99", 9, "$ 15.15", 182);
            billingInfo.billingItemList.Add(item);
            item = new SolneDex.Bubble.Dialog.DiscountBillingItem(InventoryItemType.Name.Coin, "$ 19.99", 10, "$ 30.22", 378);
            billingInfo.billingItemList.Add(item);
            item = new SolneDex.Bubble.Dialog.DiscountBillingItem(InventoryItemType.Name.Coin, "$ 49.99", 11, "$ 73.83", 960);
            billingInfo.billingItemList.Add(item);
            item = new SolneDex.Bubble.Dialog.DiscountBillingItem(InventoryItemType.Name.Coin, "$ 99.99", 12, "$ 146.50", 1978);
            billingInfo.billingItemList.Add(item);

            string fileContent = billingInfo.toSerialize();
            writeToFile(FILE_NAME, fileContent);
        }

        private static void writeToFile(string fileName, string content)
        {
            // The path is relative to the working directory, which in the Unity editor is the
            // project folder, and it points at the same file loadContent reads.
            string filepath = "Assets/Resources/" + BILLING_SETTING_PATH + fileName + ".json";
            // An existing file is deleted before writing; a failed write is only logged.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            bool isWriteOk = GameUtil.WriteFile(filepath, content);
            if (!isWriteOk)
            {
                Debug.LogError("write content error!!");
            }
        }

        static IEnumerator startLoadSetting(System.Action<SolneDex.Bubble.Dialog.DiscountBillingInfo> onLoadedCompleted)
        {
            isLoadding = true;
            // Each yield defers the next step by one frame: reading, then parsing, then clearing
            // the flag.
            yield return null;
            string content = loadContent(FILE_NAME);
            if (content == null)
            {
                yield break;
            }
            yield return null;
            var infoTest = SolneDex.Bubble.Dialog.DiscountBillingInfo.deserializeToObj(content);
            if (infoTest == null)
            {
                yield break;
            }
            yield return null;

            isLoadding = false;
        }

        public static void loadDiscountInfoSetting(MonoBehaviour mb, System.Action<SolneDex.Bubble.Dialog.DiscountBillingInfo> cb)
        {
            if (isLoadding)
            {
                return;
            }
        }
    }
}
