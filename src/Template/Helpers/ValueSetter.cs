/*
 * Serializable setting types, each holding a list of candidate values and using the selected index
 * from SettingItem. Each returns the selected entry, an entry by index, or one at a random index;
 * the MinMax variants roll a new number inside the stored range on every read, so repeated reads
 * of the same selection can differ.
 */
using System;
using System.Collections.Generic;
using Template.PelroNor;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace Template.Helpers
{
    /// <summary>
    /// Fixed integer list picked by index. An index at or past Count is logged through Debugger and
    /// yields 0.
    /// </summary>
    [Serializable]
    public class SettingInt : SettingItem
    {
        public List<int> items = new List<int>();
        public virtual int ReturnItem(int index)
        {
            if (index < items.Count)
                return items[index];
            else
                Debugger(index, items.Count);
            return 0;
        }

        public virtual int ReturnSelected()
        {
            return ReturnItem(selectedItemIndex);
        }

        /// <summary>
        /// Integer Random.Range excludes the upper bound, so every index can come back; an empty
        /// list gives index 0, which takes the out-of-range path and returns 0.
        /// </summary>
        public virtual int ReturnRandom()
        {
            return ReturnItem(UnityEngine.Random.Range(0, items.Count));
        }

        public override int ItemCount()
        {
            return items.Count;
        }
    }

    /// <summary>
    /// Index rules match SettingInt, but each read draws a fresh number from the chosen range.
    /// </summary>
    [Serializable]
    public class SettingIntMinMax : SettingItem
    {
        public List<IntMinMax> items = new List<IntMinMax>();
        /// <summary>
        /// Integer Random.Range excludes max: a range of 2 to 5 yields 2, 3 or 4.
        /// </summary>
        public int ReturnItem(int index)
        {
            if (index < items.Count)
                return UnityEngine.Random.Range(items[index].min, items[index].max);
            else
                Debugger(index, items.Count);
            return 0;
        }

        public virtual int ReturnSelected()
        {
            return ReturnItem(selectedItemIndex);
        }

        public virtual int ReturnRandom()
        {
            return ReturnItem(UnityEngine.Random.Range(0, items.Count));
        }

        public override int ItemCount()
        {
            return items.Count;
        }
    }

    /// <summary>
    /// Out-of-range reads log through this class's own one-argument Debugger and return 0.
    /// </summary>
    [Serializable]
    public class SettingFloat : SettingItem
    {
        public List<float> items = new List<float>();
        public virtual float ReturnItem(int index)
        {
            if (index < items.Count)
                return items[index];
            else
                Debugger(index);

            return 0;
        }

        public virtual float ReturnSelected()
        {
            return ReturnItem(selectedItemIndex);
        }

        public virtual float ReturnRandom()
        {
            return ReturnItem(UnityEngine.Random.Range(0, items.Count));
        }

        public virtual void Debugger(int index)
        {
            // Warns with the index and the current list size.
            UnityEngine.Debug.LogWarning("Index " + index + " out of list range: " + items.Count);
        }

        public override int ItemCount()
        {
            return items.Count;
        }
    }

    [Serializable]
    public class SettingFloatMinMax : SettingItem
    {
        public List<FloatMinMax> items = new List<FloatMinMax>();
        /// <summary>
        /// Float Random.Range includes both ends, so min 0.5 and max 1.5 can return any value from
        /// 0.5 to 1.5 inclusive.
        /// </summary>
        public float ReturnItem(int index)
        {
            if (index < items.Count)
                return UnityEngine.Random.Range(items[index].min, items[index].max);
            else
                Debugger(index, items.Count);
            return 0;
        }

        public virtual float ReturnSelected()
        {
            return ReturnItem(selectedItemIndex);
        }

        public virtual float ReturnRandom()
        {
            return ReturnItem(UnityEngine.Random.Range(0, items.Count));
        }


        public override int ItemCount()
        {
            return items.Count;
        }
    }

    /// <summary>
    /// Falls back to false when the index is past the end of the list.
    /// </summary>
    [Serializable]
    public class SettingBool : SettingItem
    {
        public List<bool> items = new List<bool>();
        public virtual bool ReturnItem(int index)
        {

            if (index < items.Count)
                return items[index];
            else
                Debugger(index, items.Count);
            return false;
        }

        public virtual bool ReturnSelected()
        {
            return ReturnItem(selectedItemIndex);
        }

        public virtual bool ReturnRandom()
        {
            return ReturnItem(UnityEngine.Random.Range(0, items.Count));
        }

        public override int ItemCount()
        {
            return items.Count;
        }
    }

}
