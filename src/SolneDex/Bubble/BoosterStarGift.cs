/*
 * Fills one or two BoosterItem slots from a reward setting and loads each icon by reward name from
 * the ResourceManager that Init caches, so Init must run before updateRewardItem.
 */
using SolneDex.Bubble.Dialog;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using SolneDex.Bubble.Analytics;

namespace SolneDex.Bubble 
{
    public class BoosterStarGift: MonoBehaviour
    {
        public BoosterItem item1;
        public BoosterItem item2;
        private ResourceManager gameResource;
        public BoosterStarGift() {

        }
        public void Init() {
            this.gameResource = SingletonMonoBehavior<ResourceManager>.Instance;
        }

        public void updateRewardItem(RewardStarsSetting settings) {
            List<RewardStarInfo> rList = settings.rewardInfoList;
            // An empty reward list leaves both slots untouched.
            if (rList.Count == 0) {
                return;
            }
            item1.updateImageText(rList[0].rewardNumber,gameResource.getInventoryImage(rList[0].rewardName));
            // item2 is optional; when present, it is hidden if there is only one reward.
            if(item2 == null)
                return;
            if (rList.Count > 1) {
                item2.gameObject.SetActive(true);
                item2.updateImageText(rList[1].rewardNumber, gameResource.getInventoryImage(rList[1].rewardName));
            } else {
                item2.gameObject.SetActive(false);
            }
        }
    }
}
