/*
 * Weighted random picker. AddItem and RemoveItem keep a list of entries with probabilities, and
 * UpdateProbability must run after any change to lay the entries out as consecutive slices of 0 to
 * 1. NextItem then draws a float in that range and returns the item whose slice holds it. Entries
 * with zero probability share whatever the non-zero ones leave over.
 */
using UnityEngine;
using Dest.Math;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolneDex.Bubble.Play
{
    class ShuffleRandom<T>
    {
        List<RandomInfo> _probabilites = new List<RandomInfo>();

        public List<RandomInfo> m_probabilites { get { return _probabilites; } }

        /// <summary>
        /// Adding an item that already exists, by Equals, updates its entry in place instead of
        /// duplicating it. Scale is always reset to 1.
        /// </summary>
        internal RandomInfo AddItem(T userItem, float probability)
        {
            var tempInfo = _probabilites.FirstOrDefault(p => p.userItem.Equals(userItem));
            if (tempInfo == null)
            {
                tempInfo = new RandomInfo();
                _probabilites.Add(tempInfo);
            }
            tempInfo.probability = probability;
            tempInfo.userItem = userItem;
            tempInfo.scale = 1;
            return tempInfo;
        }

        public bool RemoveItem(T userItem)
        {
            var tempInfo = _probabilites.FirstOrDefault(p => p.userItem.Equals(userItem));
            if (tempInfo != null)
            {
                return _probabilites.Remove(tempInfo);
            }
            return false;
        }

        /// <summary>
        /// Non-zero entries go first in list order, then zero entries split the remainder evenly.
        /// For example, A 0.5, B 0, C 0.2 gives A [0, 0.5), C [0.5, 0.7) and B [0.7, 1). B is last,
        /// so its end becomes float.MaxValue. If every probability is zero, each of n entries gets
        /// 1/n.
        /// </summary>
        internal void UpdateProbability()
        {
            float sliceEnd = 0f;
            RandomInfo lastInfo = null;

            //处理填充
            var tempZeroList = new List<RandomInfo>();
            foreach (var info in _probabilites)
            {
                if (info.probability == 0)
                {
                    tempZeroList.Add(info);
                    continue;
                }
                info.proStart = sliceEnd;
                // The slice width is probability times scale, so a scale other than 1 widens or
                // narrows the entry without changing its stored probability.
                info.proEnd = sliceEnd + info.probability * info.scale;
                sliceEnd = info.proEnd;
                DebugUtils.assert(sliceEnd <= 1.00f, string.Empty);
                lastInfo = info;
            }
            //求出填充均值
            //如果 概率之和大于1则不需要了
            //否则每一位都要分配概率
            if (tempZeroList.Count > 0)
            {
                // Surplus is what the non-zero slices leave of 1. The debug assert expects some to
                // remain when zero entries exist.
                var surplus = 1 - sliceEnd;
                DebugUtils.assert(surplus > 0, string.Empty);
                var avg = surplus / tempZeroList.Count;
                var tempremoveList = new List<RandomInfo>();
                foreach (var info in tempZeroList)
                {
                    info.proStart = sliceEnd;
                    info.proEnd = sliceEnd + avg;
                    lastInfo = info;
                    sliceEnd = info.proEnd;
                    tempremoveList.Add(info);
                }
                foreach (var info in tempremoveList)
                {
                    tempZeroList.Remove(info);
                }
                tempremoveList.Clear();
                if (tempZeroList.Count != 0)
                {
                    //由于出现溢出，需要进行再平均
                    avg = (1 - sliceEnd) / (tempZeroList.Count);
                    foreach (var info in tempZeroList)
                    {
                        info.proStart = sliceEnd;
                        info.proEnd = sliceEnd + avg;
                        lastInfo = info;
                        sliceEnd = info.proEnd;
                    }
                }
            }
            if (lastInfo != null)
            {
                // Stretching the last slice to float.MaxValue means a draw at or past the final
                // boundary, including rounding gaps, still picks the last entry.
                lastInfo.proEnd = float.MaxValue;
            }
        }

        /// <summary>
        /// Scans entries in list order for the first slice containing the draw. If
        /// UpdateProbability never ran, every slice is [0, 0) and nothing matches. The same happens
        /// with an empty list. Either case logs an error and returns default(T).
        /// </summary>
        public T NextItem()
        {
            var tempProb = Dest.Math.Rand.Instance.NextFloat(0, 1);
            var user = _probabilites.FirstOrDefault((data) =>
            {
                if (tempProb >= data.proStart && tempProb < data.proEnd)
                {
                    return true;
                }
                return false;
            });
            if (user == null)
            {
                Debug.LogError("GetRandomAmmo Fail");
                return default(T);
            }
            return user.userItem;
        }


        public bool HasUserItem(T userItem)
        {
            var tempData = _probabilites.FirstOrDefault((d) =>
            {
                return d.userItem.Equals(userItem);
            });
            return tempData != null;
        }


        /// <summary>
        /// Per-item bookkeeping: the stored weight, the multiplier and the half-open [proStart,
        /// proEnd) slice that UpdateProbability computes.
        /// </summary>
        internal class RandomInfo
        {
            public T userItem;
            public float probability;
            public float proStart;
            public float proEnd;
            public float scale;
        }
    }//END
}
