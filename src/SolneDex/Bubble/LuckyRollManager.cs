/*
 * After setup, loads two item tables. Paid items go into a shuffle bag weighted by their show
 * probability, and free items into a plain list. A pre-drawn list of eight distinct paid items is
 * kept ready. Each paid request returns a copy of that list and immediately draws the next set.
 * Draws are balanced between two item groups split by the numeric value of the item's name enum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dest.Math;

namespace SolneDex.Bubble
{
    /*==========WrapItem Manager=========*/
    public class LuckyRollManager : BaseGameService
    {
        public override void OnFinishSetup()
        {
            Init();
            base.OnFinishSetup();
        }


        #region      Logic
        ShuffleBag<WrapItemProbability> wrapItemList;
        List<WrapItemProbability> freeWrapItemList;
        List<WrapItemProbability> notFreeShowWrapItemList;

        /* wrapItem */
        void Init()
        {
            ResourceManager.DataFile dataFile = ResourceManager.DataFile.LUCKY_Roll;
            wrapItemList = new ShuffleBag<WrapItemProbability>();
            parserData(dataFile);

            dataFile = ResourceManager.DataFile.FREE_LUCKY_ROLL;
            freeWrapItemList = new List<WrapItemProbability>();
            parserData(dataFile, true);

            notFreeShowWrapItemList = new List<WrapItemProbability>();
            // GenerateNotFreeList has no yield before it finishes, so StartCoroutine runs it to
            // completion here. The list is filled when Init returns.
            StartRandomNotFreeList();
        }

        public List<WrapItemProbability> GetShowWrapItemList(bool isFree)
        {
            // The free list is returned itself, not a copy, so changes by a caller alter the
            // stored list.
            if (isFree)
                return freeWrapItemList;

            // The copy is taken before the redraw, because GenerateNotFreeList replaces the field
            // with a new list.
            List<WrapItemProbability> v = new List<WrapItemProbability>(notFreeShowWrapItemList);
            StartRandomNotFreeList();
            return v;
        }

        public void StartRandomNotFreeList()
        {
            StartCoroutine(GenerateNotFreeList());
        }

        /// <summary>
        /// 随机选出8个不重复的物品，range1最多4或5个，其余名额给range2
        /// </summary>
        /// <returns></returns>
        public IEnumerator GenerateNotFreeList()
        {
            List<WrapItemProbability> totalList = new List<WrapItemProbability>();

            int totalCount = 0;
            int range1Count = 0;
            int range2Count = 0;

            // Random.Range with integers excludes the upper bound, so the first group gets 4 or 5
            // slots and the second gets 4 or 3.
            int maxRang1 = Random.Range(4, 6);
            int maxRang2 = 8 - maxRang1;
            while (true)
            {
                WrapItemProbability nxtItem = wrapItemList.NextItem();

                if (totalList.Count >= 8)
                {
                    break;
                }

                // Duplicates are skipped, and so are items whose group quota is full. An item
                // outside both groups counts toward range2Count and passes both quota checks. The
                // loop ends only after eight items are accepted, so the bag must be able to supply
                // them within the quotas.
                if (!totalList.Contains(nxtItem))
                {
                    if (isRange1(nxtItem.name) && range1Count >= maxRang1) continue;
                    if (isRange2(nxtItem.name) && range2Count >= maxRang2) continue;

                    totalList.Add(nxtItem);

                    if (isRange1(nxtItem.name)) range1Count++;
                    else range2Count++;
                }

                totalCount++;
            }

            // This replaces the previous list; copies already handed out by GetShowWrapItemList
            // are separate lists.
            if (notFreeShowWrapItemList.Count != 0) notFreeShowWrapItemList.Clear();
            notFreeShowWrapItemList = null;
            notFreeShowWrapItemList = totalList;

            yield break;
        }

        /// <summary>
        /// Groups are decided by enum value: 0 to 9 inclusive is the first group, 10 to 27 the
        /// second.
        /// </summary>
        bool isRange1(WrapItem.Name name) { return (int)name >= 0 && (int)name <= 9; }
        bool isRange2(WrapItem.Name name) { return (int)name >= 10 && (int)name <= 27; }
        void parserData(ResourceManager.DataFile dataFile, bool isFree = false)
        {
            ResourceManager r = SingletonMonoBehavior<ResourceManager>.Instance;
            int totalLine = r.getTypeCount(dataFile);
            for (int idx = 0; idx < totalLine; idx++)
            {
                // Column 0 holds the item name, column 1 the show probability and column 2 the
                // select probability. uint.Parse throws on text that is not a non-negative whole
                // number.
                WrapItem.Name name = WrapItem.NameToType(r.getStringByType(dataFile, idx, 0));
                uint showProbability = uint.Parse(r.getStringByType(dataFile, idx, 1));
                uint selectProbability = uint.Parse(r.getStringByType(dataFile, idx, 2));

                WrapItemProbability wrapItem = new WrapItemProbability(name, showProbability, selectProbability);

                if (isFree) { freeWrapItemList.Add(wrapItem); continue; }
                // Only paid items are weighted, by showProbability; selectProbability is stored on
                // the item but not used in this class.
                wrapItemList.Add(wrapItem, wrapItem.showProbability);
            }
        }
        #endregion

    }

}
