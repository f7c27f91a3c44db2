// Stand-in for Dest.Math (geometry library): ShuffleBag, weighted draws without replacement.
using System.Collections.Generic;

namespace Dest.Math
{
    public class ShuffleBag<T>
    {
        readonly List<T> items = new List<T>();
        int remaining;

        /// <summary>Entries in the bag, counting each item as many times as its weight.</summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>Puts the item in the bag weight times.</summary>
        public void Add(T item, uint weight)
        {
            for (uint i = 0; i < weight; i++)
            {
                items.Add(item);
            }
            remaining = items.Count;
        }

        /// <summary>
        /// Draws one entry at random from those not yet drawn in this pass; when all were drawn
        /// the bag is refilled.
        /// </summary>
        public T NextItem()
        {
            if (items.Count == 0)
            {
                return default(T);
            }
            if (remaining <= 0)
            {
                remaining = items.Count;
            }
            int last = remaining - 1;
            int pick = Rand.Instance.NextInt(remaining);
            T item = items[pick];
            items[pick] = items[last];
            items[last] = item;
            remaining = last;
            return item;
        }

        public void Clear()
        {
            items.Clear();
            remaining = 0;
        }
    }
}
