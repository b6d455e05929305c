/*
 * Extension helpers for integer and generic lists. They build index lists and mirrored lists, pick
 * items at random uniformly, by percentage weights or by rank weights, reorder, shuffle, and read
 * indices with bounds checks. Random picks use UnityEngine.Random, except Shuffle, which draws
 * from a cryptographic generator. The lock statements only exclude other code that locks the same
 * list object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

namespace Template.Helpers
{
    public static class ListExtensions 
    {
        /// <summary>
        /// The incoming list is ignored and a new list 0..count-1 is returned, for example [0,1,2]
        /// for a count of 3. A count of zero or less gives an empty list.
        /// </summary>
        public static List<int> Fill(this IList<int> list, int count)
        {
            list = new List<int>();
            for (int i = 0; i < count; i++)
            {
                list.Add(i);
            }
            return list.ToList();
        }
        /// <summary>
        /// Appends the mirror 2*maxCol-1-item for each item below maxCol, changing the list in
        /// place. With maxCol 3, [0,2] becomes [0,2,5,3].
        /// </summary>
        public static List<int> SymmetryRow(this List<int> list, int maxCol)
        {
            List<int> temp = new List<int>();

            foreach (int item in list)
            {
                if (item < maxCol)
                {
                    temp.Add(maxCol * 2 - 1 - item);
                }
            }
            list.AddRange(temp);
            return list;
        }
        /// <summary>
        /// Appends 2*maxCol-item for each item up to and including maxCol. With maxCol 2, [0,1,2]
        /// becomes [0,1,2,4,3,2], so an item equal to maxCol mirrors onto itself and appears twice.
        /// </summary>
        public static List<int> SymmetryCol(this List<int> list, int maxCol)
        {
            List<int> temp = new List<int>();

            foreach (int item in list)
            {
                if (item <= maxCol)
                {
                    temp.Add(maxCol + maxCol - item);
                }
            }
            list.AddRange(temp);
            return list;
        }
        /// <summary>
        /// Appends every element except the last in reverse order, so [a,b,c] becomes [a,b,c,b,a].
        /// An empty or one-element list is unchanged.
        /// </summary>
        public static List<T> SymmetryList<T>(this List<T> list)
        {
            List<T> temp = new List<T>();

            for(int i = list.Count - 2; i >= 0 ; i--)
            {
               temp.Add(list[i]);
            }

            list.AddRange(temp);
            return list;
        }

        // GETTERS

        public static T RandomOption<T>(this IList<T> list)
        {         
            // The int overload of Random.Range excludes its upper bound, so each index is equally
            // likely. An empty list throws.
            return list[Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Throws unless there is one weight per item and the weights sum to exactly 100. It draws
        /// from 1 to 100 and walks the running total: with weights [20,30,50] and a draw of 45, the
        /// totals are 20 and then 50, so index 1 wins. An item with weight 0 is never chosen.
        /// </summary>
        public static T RandomOptionPercentage<T>(this IList<T> list, params int[] percentage)
        {
            if (percentage.Length != list.Count)
            {
                throw new System.Exception("percentage.Length != list.Count");
            }
            int total = percentage.Sum();
            if (total != 100)
            {
                throw new System.Exception("percentage.Sum != 100");
            }
            int rnd = Random.Range(1, 101);

            int amount = 0;
            T result = list[0];
            for (int i = 0; i < percentage.Length; i++)
            {
                amount += percentage[i];
                if (amount >= rnd)
                {
                    result = list[i];
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a pool of indices weighted by rank. Ascending adds index i i+1 times, so three
        /// items give [0,1,1,2,2,2] and chances of 1/6, 2/6 and 3/6. Descending adds it Count-i
        /// times, giving the reverse. An empty list throws when the empty pool is indexed.
        /// </summary>
        public static T RandomOptionPercentageAuto<T>(this IList<T> list, bool ascending)
        {
            List<int> indexList = new List<int>();
            if (ascending)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    for (int j = 0; j <= i; j++)
                    {
                        indexList.Add(i);
                    }
                }
            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                {
                    for (int j = 0; j < list.Count - i; j++)
                    {
                        indexList.Add(i);
                    }
                }
            }

            return list[indexList[Random.Range(0, indexList.Count)]];
        }

        /// <summary>
        /// Returns the first element equal to item, or default. Equals is called on each element,
        /// so elements must not be null.
        /// </summary>
        public static T FindItem<T>(this IList<T> list, T item)
        {
            return list.FirstOrDefault(i => i.Equals(item));
        }
        /// <summary>
        /// Looks only at direct children and returns the first one whose name matches, or null.
        /// </summary>
        public static Transform FindChildNamed(Transform parent, string childName)
        {
            foreach (Transform child in parent)
            {
                if(child.name == childName)
                {
                    return child;
                }
            }

            return null;
        }

        /// <summary>
        /// An empty list gives default. Otherwise the index must be in range, and by default the
        /// item is also removed.
        /// </summary>
        public static T GetItemWithIndex<T>(this IList<T> list, int index, bool remove = true)
        {
            lock (list)
            {
                if (list.Any())
                {
                    T item = list[index];
                    if (remove)
                    {
                        list.RemoveAt(index);
                    }
                    return item;
                }
                else
                {
                    return default;
                }
            }
        }

        /// <summary>
        /// Picks uniformly at random. The item is removed only when asked, and an empty list gives
        /// default.
        /// </summary>
        public static T GetRandomItem<T>(this IList<T> list, bool remove = false)
        {
            lock (list)
            {
                if (list.Any())
                {
                    int index = Random.Range(0, list.Count);
                    T item = list[index];
                    if (remove)
                    {
                        list.RemoveAt(index);
                    }
                    return item;
                }
                else
                {
                    return default;
                }
            }
        }

        /// <summary>
        /// amount is clamped to the list's size. Picks that are already in the result, by Contains,
        /// are drawn again, so the result holds distinct values. With remove set, the first equal
        /// element is also taken out of the source list.
        /// </summary>
        public static List<T> GetRandomItems<T>(this IList<T> list, int amount, bool remove = false)
        {
            if(amount > list.Count)
            {
                amount = list.Count;
            }

            List<T> templist = new List<T>();

            bool isOnList = false;
            T randomItem = default;

            while (templist.Count < amount)
            {
                isOnList = false; ;
                lock (list) // to avoid modyfing list during loop
                {
                    do
                    {
                        randomItem = list.GetRandomItem();
                        isOnList = templist.Contains(randomItem);

                        if (!isOnList)
                        {
                            templist.Add(randomItem);
                            if (remove)
                            {
                                list.Remove(randomItem);
                            }
                        }
                    } while (isOnList);
                }
            }

            return templist;
        }

        /// <summary>
        /// Swaps the item with the element at index 0 rather than shifting the others: [a,b,c] with
        /// c becomes [c,b,a]. A null list, a null item or an item that is not in the list only logs
        /// and leaves the list as it is.
        /// </summary>
        public static void ReorderItemFirst<T>(this IList <T> list, T item)
        {
            if(list == null)
            {
                Debug.LogWarning("null list");
                return;
            }
            if(item == null)
            {
                Debug.LogWarning("null item for list: " + list);
                return;
            }
            lock (list)
            {
                if (!list.Contains(item))
                {
                    Debug.Log("list: " + list + " does not contain item: " + item);
                    return;
                }
                T firstItem = list[0];

                list[list.IndexOf(item)] = firstItem;
                list[0] = item;
            }
        }


        /// <summary>
        /// Collects the sibling indices of the non-null transforms, then hands each one an index
        /// drawn at random and removed from that pool, so no index is drawn twice. The same list is
        /// returned.
        /// </summary>
        public static List<Transform> ShuffleSiblingIndexOrder(this List<Transform> transformList)
        {
            lock (transformList)
            {
                List<int> siblingindexList = new List<int>();

                foreach (Transform t in transformList)
                {
                    if (t != null)
                    {
                        siblingindexList.Add(t.GetSiblingIndex());
                    }
                }

                foreach (Transform t in transformList)
                {
                    if (t != null)
                    {
                        t.SetSiblingIndex(siblingindexList.GetRandomItem(true));
                    }
                }

                return transformList;
            }
        }

        /// <summary>
        /// The Fisher-Yates shuffle
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            using var provider = new RNGCryptoServiceProvider();
            var n = list.Count;
            // Iterates from the back, swapping a random index in 0..n-1 into the last open slot
            // n-1. The random value has four bytes, so lists of any length get an unbiased index.
            while (n > 1)
            {
                var box = new byte[4];
                do provider.GetBytes(box);
                while (!(System.BitConverter.ToUInt32(box, 0) < n * (uint.MaxValue / n)));
                var k = (int)(System.BitConverter.ToUInt32(box, 0) % n);
                n--;
                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// The incoming list is ignored. Each types[i] is added percentages[i] times, so types
        /// [A,B] with [2,1] give [A,A,B]. percentages needs at least as many entries as types.
        /// </summary>
        public static List<T> PreparePercentList<T>(this List<T> itemList, IList<T> types,IList<int> percentages)
        {
            itemList = new List<T>();
            lock (itemList)
            {
                for (int i = 0; i < types.Count; i++)
                {
                    for (int j = 0; j < percentages[i]; j++)
                    {
                        itemList.Add(types[i]);
                    }
                }
                return itemList;
            }
        }

        //Return sublist of random items
        public static List<T> ReturnRandomSubList<T>(this List<T> list, int count, bool randomItems)
        {
            if (list != null)
            {
                var initCount = list.Count;
                List<T> rndSubList = new List<T>();
                // Items are removed from the source list, either at random or from the front, up
                // to its starting size. A count of 5 on 3 items moves all three and leaves the
                // source empty.
                for (int i = 0; i < (count <= initCount ? count : initCount); i++)
                {
                    T item = randomItems ? list.GetRandomItem(true) : list.GetItemWithIndex(0, true);
                    rndSubList.Add(item);
                }
                return rndSubList;
            }
            else
                return null;
        }

        /// <summary>
        /// Gives default for a null or empty list.
        /// </summary>
        public static T LastItem<T>(this IList<T> iList)
        {
            if (iList == null || iList.Any() == false)
                return default(T);

            return iList[iList.Count - 1];
        }

        /// <summary>
        /// Returns the element after the first match, wrapping around: [a,b,c] with c gives a. A
        /// null list or a missing item gives default.
        /// </summary>
        public static T NextItem<T>(this IList<T> iList, T item)
        {
            T next = default(T);

            if (iList != null && iList.Contains(item))
            {
                next = iList[(iList.IndexOf(item) + 1) % iList.Count];
            }

            return next;
        }

        /// <summary>
        /// A null container counts as having no restriction, so it returns true.
        /// </summary>
        public static bool ContainsOrTrue<T>(this IEnumerable<T> containerList, T checkItem)
        {
            if (containerList == null)
                return true;

            return containerList.Contains(checkItem);
        }

        /// <summary>
        /// Checks only the upper bound, so a negative index also returns true.
        /// </summary>
        public static bool HasItemWithIndex<T>(this List<T> list,int currentIndex)
        {
            return currentIndex < list.Count;
        }

        /// <summary>
        /// An index past the end is clamped to the last index, and an empty list gives -1.
        /// </summary>
        public static int ThisIndexOrLast<T>(this int index, List<T> list)
        {
            if (index < list.Count)
                return index;
            else
            {
                return list.LastItemIndex();
            }
        }

        /// <summary>
        /// Gives -1 for a null or empty list.
        /// </summary>
        public static int LastItemIndex<T>(this List<T> list)
        {
            if (list == null)
                return -1;

            lock (list)
            {
                return list.Any() ? list.Count - 1 : -1;
            }
        }
    }
}
