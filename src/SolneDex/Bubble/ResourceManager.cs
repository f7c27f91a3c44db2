/*
 * Loads the game's CSV settings tables from the Data/ resource path and turns them into typed info
 * objects for the shop, discounts, challenge-star rewards, prop unlocks, props on sale and friend
 * unlocks. OnFinishSetup first builds the path table and the item-to-sprite map. It then reads
 * every table into _resourceCsvList with its header row removed. Finally it builds most of the
 * typed lists, so later getters return the cached objects. Tables without a typed getter stay
 * readable cell by cell by table, row and column. writeResourceData serialises rows back to a text
 * file using the same separator.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using SolneDex.Core;
using System.Linq;
using SolneDex.Bubble.Dialog;

namespace SolneDex.Bubble
{
    /// <summary>
    /// level csv解析
    /// </summary>
    public class ResourceManager : SystemService
    {
        //  text account setting
        private const string SHOP_SETTING_FILE = "ShopBillingsSetting";
        private const string DISCOUNT_SETTING_FILE = "DiscountBillingsSetting";
        private const string REWARD_STARS_SETTING_FILE = "RewardStarsSetting";

        /// <summary>
        /// Indexes both _resourceCsvList and _csvFilePaths. END is the table count and must stay
        /// last, because init sizes both arrays from it.
        /// </summary>
        public enum DataFile
        {
            SHOP=0,
            DISCOUNT,
            LUCKY_Roll,
            FREE_LUCKY_ROLL,
            REWARD_STARS,
            LEVEL_HEADER,
            GLOBAL_LEVEL_SETTING,
            UNLUCK_PROPS_SETTINGS,
            SALE_PROPS_SETTINGS,
            UNLOCK_FRIENDS,
            END,
        }

        /// <summary>
        /// Holds one parsed table per DataFile, each a list of rows of cells with the header row
        /// already removed. A slot stays null until its file is loaded.
        /// </summary>
        private List<string[]>[] _resourceCsvList;
        /// <summary>
        /// Maps item types to the sprites shown for them. Looking up a type that init did not add
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<InventoryItemType.Name, Sprite> _PropsImageList;
        private string[] _csvFilePaths;

        private const string LEVEL_HEADER_FILE = "LevelDefinitionInfo";
        private const string LUCKY_ROLL_FILE = "LuckyRollInfo";
        private const string FREE_LUCKY_ROLL_FILE = "LuckyRollInfoFree";


        private const string LEVEL_GOLBAL_SETTING_FILE = "GlobalLevelSetting";
        private const string UNLUCK_PROPS_SETTINGS_FILE = "UnluckLevelPropsSettings";
        private const string SALE_PROPS_SETTINGS_FILE = "SaleInventoryProps";
        private const string UNLOCK_FRIENDS_FILE = "UnlockAnimalFriends";

        /// <summary>
        /// Prefix joined to each file name to form the path handed to CsvParser.ReadCSVfile, e.g.
        /// Data/ShopBillingsSetting.
        /// </summary>
        public const string RESOURCE_PATH_PREFIX = "Data/";
        /// <summary>
        /// Typed results. Each is built on the first call to its getter and then returned from this
        /// cache.
        /// </summary>
        private ShopBillingInfo _shopBillingInfo;
        private DiscountBillingInfo _discountBillingInfo;
        private ChallengeGameStarsSettingList _ChallengeGameStarsInfo;
        private UnlockPropInfoList _UnlockPropInfo;
        private ReplenishmentPropsInfoList _ReplenishmentInfo;
        private UnlockAnimalFriendInfoList _UnlockAnimalFriendInfo;


        public Sprite LavaImage;
        public Sprite RainbowImage;
        public Sprite BombImage;
        public Sprite FireBallImage;
        public Sprite Award10Image;
        public Sprite MagicBottleImage;
        public Sprite HeartImage;
        public Sprite ReplenishmentImag;
        public Sprite CoinImg;

        /// <summary>
        /// Must run before any load, because loadResourceSettingsData reads the paths set here and
        /// the getters read the sprite map.
        /// </summary>
        private void init()
        {
            _resourceCsvList = new List<string[]>[(int)DataFile.END];
            _csvFilePaths = new string[_resourceCsvList.Length];
            _csvFilePaths[(int)DataFile.SHOP] = RESOURCE_PATH_PREFIX + SHOP_SETTING_FILE;
            _csvFilePaths[(int)DataFile.DISCOUNT] = RESOURCE_PATH_PREFIX + DISCOUNT_SETTING_FILE;
            _csvFilePaths[(int)DataFile.LUCKY_Roll] = RESOURCE_PATH_PREFIX + LUCKY_ROLL_FILE;
            _csvFilePaths[(int)DataFile.FREE_LUCKY_ROLL] = RESOURCE_PATH_PREFIX + FREE_LUCKY_ROLL_FILE;
            _csvFilePaths[(int)DataFile.REWARD_STARS] = RESOURCE_PATH_PREFIX + REWARD_STARS_SETTING_FILE;
            _csvFilePaths[(int)DataFile.LEVEL_HEADER] = RESOURCE_PATH_PREFIX + LEVEL_HEADER_FILE;
            _csvFilePaths[(int)DataFile.GLOBAL_LEVEL_SETTING] = RESOURCE_PATH_PREFIX + LEVEL_GOLBAL_SETTING_FILE;
            _csvFilePaths[(int)DataFile.UNLUCK_PROPS_SETTINGS] = RESOURCE_PATH_PREFIX + UNLUCK_PROPS_SETTINGS_FILE;
            _csvFilePaths[(int)DataFile.SALE_PROPS_SETTINGS] = RESOURCE_PATH_PREFIX + SALE_PROPS_SETTINGS_FILE;
            _csvFilePaths[(int)DataFile.UNLOCK_FRIENDS] = RESOURCE_PATH_PREFIX + UNLOCK_FRIENDS_FILE;

            // Stores the sprite each field holds at this moment, so assigning a field later does
            // not change the map. The None type maps to the replenishment image.
            _PropsImageList = new Dictionary<InventoryItemType.Name, Sprite>(8);
            _PropsImageList[InventoryItemType.Name.Award10] = Award10Image;
            _PropsImageList[InventoryItemType.Name.RainbowBuble] = RainbowImage;
            _PropsImageList[InventoryItemType.Name.BombBubble] = BombImage;
            _PropsImageList[InventoryItemType.Name.FireBubble] = FireBallImage;
            _PropsImageList[InventoryItemType.Name.Heart] = HeartImage;
            _PropsImageList[InventoryItemType.Name.LavaBubble] = LavaImage;
            _PropsImageList[InventoryItemType.Name.MagicBottle] = MagicBottleImage;
            _PropsImageList[InventoryItemType.Name.None] = ReplenishmentImag;
            _PropsImageList[InventoryItemType.Name.Coin] = CoinImg;

        }

        public override void OnFinishSetup()
        {
            init();
            // Every table is loaded before the typed getters below run, since those getters read
            // _resourceCsvList.
            loadResourceSettingsData(DataFile.SHOP);
            loadResourceSettingsData(DataFile.DISCOUNT);
            loadResourceSettingsData(DataFile.LUCKY_Roll);
            loadResourceSettingsData(DataFile.FREE_LUCKY_ROLL);
            loadResourceSettingsData(DataFile.REWARD_STARS);
            loadResourceSettingsData(DataFile.LEVEL_HEADER);
            loadResourceSettingsData(DataFile.GLOBAL_LEVEL_SETTING);
            loadResourceSettingsData(DataFile.UNLUCK_PROPS_SETTINGS);
            loadResourceSettingsData(DataFile.SALE_PROPS_SETTINGS);
            loadResourceSettingsData(DataFile.UNLOCK_FRIENDS);

             // Builds and caches these lists up front. The friend-unlock list is instead built on
             // its first call.
             getShopSettingInfo();
             getDiscountInfo();
             getUnluckPropsInfo();
             getSalePropsInfo();
             getChallengeGameStarsInfo();

            base.OnFinishSetup();
        }
           

        #region API
        public int getTypeCount(DataFile fileName)
        {
            var file = (int)fileName;

            // A table that was never loaded counts as zero rows.
            if(_resourceCsvList[file]==null)
            {
                return 0;
            }

            return _resourceCsvList[file].Count;
        }

        public int getTypeItemCount(DataFile fileName, int row)
        {
            var file = (int)fileName;

            // A row past the end gives 0 instead of throwing.
            if (row >= _resourceCsvList[file].Count)
            {
                return 0;
            }

            return _resourceCsvList[file][row].Length;
        }

        public string getStringByType(DataFile fileName, int row, int col)
        {
            var file = (int)fileName;
            // A negative column, a row past the end or a column past the row's end all yield an
            // empty string rather than an exception.
            if(col<0)
            {
                return string.Empty;
            }

            if (row >= _resourceCsvList[file].Count || col >= _resourceCsvList[file][row].Length)
            {
                return string.Empty;
            }

            return _resourceCsvList[file][row][col];
        }



        /// <summary>
        /// Columns are 0 rank, 1 character name, 2 content and 3 description. If a rank fails to
        /// parse, Int32.Parse throws before anything is cached, so the next call rebuilds the whole
        /// table.
        /// </summary>
        public UnlockAnimalFriendInfoList getUnlockAnimalFriendInfo()
        {
            if (_UnlockAnimalFriendInfo == null)
            {  
                var contentList = _resourceCsvList[(int)DataFile.UNLOCK_FRIENDS];

                var friendInfoList = new UnlockAnimalFriendInfoList();
                friendInfoList.unluckFriendsSettingList = new List<UnlockAnimalFriendInfo>();
                foreach (var rowStrList in contentList)
                {
                    PlotCharacterHead.CharacterName.Name type = PlotCharacterHead.CharacterName.NameToType(rowStrList[1]);
                    int rank = Int32.Parse(rowStrList[0]);
                    string content = rowStrList[2];
                    string descr = rowStrList[3];

                    UnlockAnimalFriendInfo info = new UnlockAnimalFriendInfo(type, content, descr, rank);

                    friendInfoList.unluckFriendsSettingList.Add(info);
                }
                _UnlockAnimalFriendInfo = friendInfoList;

            }
            return _UnlockAnimalFriendInfo;
        }


         /// <summary>
         /// Columns are 0 item type, 1 amount, 2 price, 3 character rank needed to unlock, 4 inform
         /// title and 5 title. The item type also selects the sprite from the image map.
         /// </summary>
         public ReplenishmentPropsInfoList getSalePropsInfo()

         {
             if (_ReplenishmentInfo == null)
             {

                 var contentList = _resourceCsvList[(int)DataFile.SALE_PROPS_SETTINGS];

                 var replenishmentInfo = new ReplenishmentPropsInfoList();
                 replenishmentInfo.salePropsSettingList = new List<ReplenishmentPropsInfo>();
                 foreach (var rowStrList in contentList)
                 {
                     InventoryItemType.Name type = InventoryItemType.NameToType(rowStrList[0]);
                     int num = Int32.Parse(rowStrList[1]);
                     int price = Int32.Parse(rowStrList[2]);
                     int unlockCharacterRank = Int32.Parse(rowStrList[3]);
                     string propsInformTitle = rowStrList[4];
                     string propsTitle = rowStrList[5];
                     Sprite propsImage = _PropsImageList[type];

                     var info = new ReplenishmentPropsInfo(type, propsInformTitle, propsTitle, price, unlockCharacterRank, num, propsImage);

                     replenishmentInfo.salePropsSettingList.Add(info);

                 }
                 _ReplenishmentInfo = replenishmentInfo;

             }
             return _ReplenishmentInfo;
         }
        /// <summary>
        /// Columns are 0 unlock rank, 1 item type and 2 title.
        /// </summary>
        public UnlockPropInfoList getUnluckPropsInfo()
        {

            if (_UnlockPropInfo == null)
            {

                var contentList = _resourceCsvList[(int)DataFile.UNLUCK_PROPS_SETTINGS];

                var unlockPropInfo = new UnlockPropInfoList();
                unlockPropInfo.unluckPropsSettingList = new List<SolneDex.Bubble.Dialog.UnlockPropInfo>();
                foreach (var rowStrList in contentList)
                {
                    int unlockRank = Int32.Parse(rowStrList[0]);
                    InventoryItemType.Name type = InventoryItemType.NameToType(rowStrList[1]);

                    string title = rowStrList[2];

                    var info = new SolneDex.Bubble.Dialog.UnlockPropInfo(type, unlockRank, title);

                    unlockPropInfo.unluckPropsSettingList.Add(info);

                }
                _UnlockPropInfo = unlockPropInfo;

            }
            return _UnlockPropInfo;
        }

        /// <summary>
        /// Columns are 0 stars required, 1 item type, 2 amount, 3 price and 4 title.
        /// </summary>
        public ChallengeGameStarsSettingList getChallengeGameStarsInfo()
        {
            if (_ChallengeGameStarsInfo == null)
            {

                var contentList = _resourceCsvList[(int)DataFile.REWARD_STARS];

                var challengeGameStarsInfo = new ChallengeGameStarsSettingList();
                challengeGameStarsInfo.challengeSettingList = new List<ChallengeGameStarsInfo>();
                foreach (var rowStrList in contentList)
                {
                    InventoryItemType.Name type = InventoryItemType.NameToType(rowStrList[1]);
                    int num = Int32.Parse(rowStrList[2]);
                    int stars = Int32.Parse(rowStrList[0]);
                    int price = Int32.Parse(rowStrList[3]);
                    string title = rowStrList[4];
                    Sprite propsImage = _PropsImageList[type];

                    var info = new ChallengeGameStarsInfo(type, propsImage, title, num, price, stars);

                    challengeGameStarsInfo.challengeSettingList.Add(info);

                }
                _ChallengeGameStarsInfo = challengeGameStarsInfo;

            } else
            {
                // On later calls, rewards already earned are pruned. When the player's received
                // star count differs from the recorded one, every entry needing at most that many
                // stars is removed and the new count is recorded. Example: with entries at 5, 10
                // and 20 stars and 10 received, only the 20-star entry remains.
                var player = UserProfileManager.Instance.GetPlayer ();
                var reveived = player.GetReceivedChallengeStar ();
                if(reveived!=_ChallengeGameStarsInfo.reveivedStars)
                {
                    // Matches are collected first and removed afterwards, because removing from a
                    // list inside a foreach over it throws.
                    var removeList = new List<ChallengeGameStarsInfo>();
                    var list = _ChallengeGameStarsInfo.challengeSettingList;
                    foreach (ChallengeGameStarsInfo info in list)
                    {
                        if (info.requestStars <= reveived)
                        {
                            removeList.Add(info);
                        }
                    }
                    foreach (ChallengeGameStarsInfo info in removeList)
                    {
                        _ChallengeGameStarsInfo.challengeSettingList.Remove(info);
                    }
                    _ChallengeGameStarsInfo.reveivedStars = reveived;
                }
            }
            return _ChallengeGameStarsInfo;
        }

        /// <summary>
        /// Columns are 0 full price, 1 item type, 2 quantity, 3 discounted price and 4 level.
        /// Prices are parsed as floats and printed back, so 1.50 becomes "$ 1.5".
        /// </summary>
        public DiscountBillingInfo getDiscountInfo()
        {

            if (_discountBillingInfo == null)
            {

                var contentList = _resourceCsvList[(int)DataFile.DISCOUNT];

                var discountBillingInfo = new DiscountBillingInfo();
                discountBillingInfo.billingItemList = new List<DiscountBillingItem>();
                foreach (var rowStrList in contentList)
                {
                    InventoryItemType.Name type = InventoryItemType.NameToType(rowStrList[1]);
                    string overallPrice = "$ " + float.Parse(rowStrList[0]);
                    int quantity = Int32.Parse(rowStrList[2]);
                    string discountPrice = "$ " + float.Parse(rowStrList[3]);
                    int level = Int32.Parse(rowStrList[4]);

                    DiscountBillingItem item = new DiscountBillingItem(type, overallPrice, quantity,discountPrice,level);

                    discountBillingInfo.billingItemList.Add(item);
                }
                _discountBillingInfo = discountBillingInfo;

            }
            return _discountBillingInfo;
        }

        public Sprite getInventoryImage(InventoryItemType.Name type)
        {

            // Throws for any type that init gave no sprite.
            return _PropsImageList[type];
        }

        /// <summary>
        /// Columns are 0 price, 1 item type, 2 gem count, 3 bubble count, 4 award flag and 5
        /// best-choice flag. The ads hint text comes only from column 6 of the first data row, so
        /// the table needs at least one row with seven cells.
        /// </summary>
        public ShopBillingInfo getShopSettingInfo()
        {

            if (_shopBillingInfo == null)
            {
                
                var contentList = _resourceCsvList[(int)DataFile.SHOP];

                var shopBillingInfo = new ShopBillingInfo();
                shopBillingInfo.hintAdsContent = contentList[0][6];
                shopBillingInfo.billingItemList = new List<ShopBillingItem>();
                foreach(var rowStrList in contentList)
                {
                    InventoryItemType.Name type = InventoryItemType.NameToType(rowStrList[1]);
                    string price = "$ " + float.Parse(rowStrList[0]);
                    int gem = Int32.Parse(rowStrList[2]);
                    int Buble = Int32.Parse(rowStrList[3]);
                    // Flags must read true or false; any other text makes bool.Parse throw.
                    bool isAward = bool.Parse(rowStrList[4].ToLower());
                    bool isBestChoice = bool.Parse(rowStrList[5].ToLower());

                    ShopBillingItem item = new ShopBillingItem(type,price,gem,Buble,isAward,isBestChoice);

                    shopBillingInfo.billingItemList.Add(item);
                }
                _shopBillingInfo = shopBillingInfo;

            }
            return _shopBillingInfo;
        }
        #endregion

        /// <summary>
        /// Writes each row as one line, with its cells joined by CsvParser.CSV_Separator and
        /// written as they are, without quoting. One empty line is added at the end, and the file
        /// at path is overwritten in UTF-8.
        /// </summary>
        public void writeResourceData(string path, List<string[]> contentList)
        {
            StringBuilder sb = new StringBuilder();
            char csvSeparator = CsvParser.CSV_Separator;
            //content
            foreach (string[] rowStrList in contentList)
            {
                for (int index = 0; index < rowStrList.Length; index++)
                {
                    sb.Append(rowStrList[index]);
                    if (index != rowStrList.Length - 1)
                    {
                        sb.Append(csvSeparator);
                    }
                }
                sb.Append("\n");
            }
            sb.Append("\n");

            string content=sb.ToString();
            System.IO.File.WriteAllText(path, content,System.Text.Encoding.UTF8);

        }

        /// <summary>
        /// Reads and parses one file, copies the rows into a new list and drops row 0 as the
        /// header. A file that parses to no rows makes RemoveAt throw.
        /// </summary>
        private void loadResourceSettingsData(DataFile fileName)
        {
            string path = _csvFilePaths[(int)fileName];
            var cvsText = CsvParser.ReadCSVfile(path);
            List<string[]> res = CsvParser.ReadCSV(cvsText, CsvParser.CSV_Separator);
            List<string[]> values = new List<string[]>(res);
            values.RemoveAt(0);
            orderListByName(fileName, values);
            _resourceCsvList[(int)fileName] = values;
        }
        private void orderListByName(DataFile fileName, List<string[]> list)
        {
            if (fileName == DataFile.LUCKY_Roll || fileName == DataFile.FREE_LUCKY_ROLL) //LuckyRollInfo.csv
            {
                list.OrderBy(t => (int)WrapItem.NameToType(t[0]));
            }
            else if(fileName == DataFile.LEVEL_HEADER || fileName == DataFile.GLOBAL_LEVEL_SETTING || fileName == DataFile.REWARD_STARS || fileName == DataFile.UNLOCK_FRIENDS) //levelDefinitionInfo.csv
            {
                list.OrderBy(t => Int32.Parse(t[0]));
            }
            else if (fileName == DataFile.SHOP || fileName == DataFile.DISCOUNT) //ShopBillingsSetting.csv
            {
                list.OrderBy(t => float.Parse(t[0]));
            }
            else
            {
                list.OrderBy(t => (int)InventoryItemType.NameToType(t[0]));

            }
        }

    }
}
