/*
 * Defines star reward tiers and their JSON form. Each RewardStarsSetting pairs a star threshold
 * with a fixed list of item rewards, RewardStarsSettingList holds every tier, and Json.NET
 * converts the whole list to and from a string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolneDex.Bubble.Dialog
{
    public struct RewardStarInfo
    {
        public RewardStarInfo(InventoryItemType.Name rn, int number)
        {
            rewardName = rn;
            rewardNumber = number;
        }

        public InventoryItemType.Name rewardName;
        public int rewardNumber;

    }

    public class RewardStarsSettingList
    {
        //所有奖励星星的配置信息列表
        public List<RewardStarsSetting> rewardSettingList;


        public string toSerialize()
        {
            return JsonConvert.SerializeObject(this);
        }


        /// <summary>
        /// Returns whatever Json.NET produces, which is null for the JSON literal null.
        /// </summary>
        public static RewardStarsSettingList deserializeToObj(string serializedContents)
        {
            return JsonConvert.DeserializeObject<RewardStarsSettingList>(serializedContents);
        }


    }

    //每个星级固定可领奖励的配置信息
    public class RewardStarsSetting
    {
        public int needStars;//需要的星星数
        public List<RewardStarInfo> rewardInfoList;//该星数对应的固定可领奖品列表
        public RewardStarsSetting(int stars)
        {
            this.needStars = stars;
        }
    }

}
