/*
 * Keeps a scrollable list of CustomListItem entries under itemParent. Entries are either children
 * collected in Awake or instances of settings.itemPrefab, and PrepareListItemsContent builds their
 * Settings from parallel description and text lists. A click reports the entry's index through
 * onItemSelected. selectedItem is set only through the SelectItem overloads, none of which opens,
 * closes or relabels anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Template.Helpers
{
    public class CustomList : MonoBehaviour
    {
        #region Setup

        public ScrollRect scrollRect;
        public GameObject itemOverlay;
        public GameObject itemParent;

        #endregion

        #region Events

        public UnityEvent<int> onItemSelected;

        #endregion

        #region Runtime

        [HideInInspector] public CustomListItem selectedItem;
        public List<CustomListItem> items = new List<CustomListItem>();

        #endregion

        public Settings settings = new Settings();

        private void Awake()
        {
            CheckReferences();

            // Children are collected first so startClear can destroy them.
            if (settings.startClear)
                ClearItems();
        }
        public void ClearItems()
        {
            // Unlike the dropdown version, this also runs for an empty list, so canvases are
            // refreshed on every call.
            if (items != null)
            {
                //clear items from obsolete references
                foreach (var t in items.Where(t => t != null))
                {
                    // Entries already destroyed compare equal to null and are skipped.
                    Destroy(t.gameObject);
                }
                items.Clear();

                Canvas.ForceUpdateCanvases();
            }
        }


        public void AddItems(List<CustomListItem.Settings> itemSettings)
        {
            if (itemSettings != null && itemSettings.Any())
            {
                foreach (var setting in itemSettings)
                {
                    AddItem(setting);
                }
            }
        }

        public void AddItem(CustomListItem.Settings itemSettings)
        {
            if (itemSettings == null)
            {
                Debug.LogWarning(settings.description + " - Missing itemSettings");
                return;
            }

            //create the list item
            GameObject newItem = Instantiate(settings.itemPrefab, itemParent.transform);
            // Forces unit local scale whatever the prefab carries.
            newItem.transform.localScale = Vector3.one;
            CustomListItem item = newItem.GetComponent<CustomListItem>();
            item.Init(this, itemSettings);
            items.Add(item);

            if (settings.debugOn)
                Debug.Log("Add item: " + itemSettings.description + " to dropdownList");
        }

        //this is called when an item is clicked
        public void ItemClicked(CustomListItem item)
        {
            // The index is the entry's position in items, or -1 if it is not in this list.
            onItemSelected.Invoke(items.IndexOf(item));
        }

        //this sets a new current selected item
        public void SelectItem(string description) 
        { 
            if (items != null && items.Any())
            {
                // When no entry matches, FirstOrDefault returns null and selectedItem becomes
                // null.
                selectedItem = items.FirstOrDefault(item => item.settings.description == description);
            }
        }


        //this sets a new current selected item (by index)
        public void SelectItem(int itemIndex)
        {
            // An index past the end leaves selectedItem unchanged.
            if (items != null && items.Any() && itemIndex < items.Count)
            {
                SelectItem(items[itemIndex]);
            }
        }

        public void SelectItem(CustomListItem customListItem)
        {
            // Null is ignored, so the previous selection stays.
            if (customListItem != null)
            {
                selectedItem = customListItem;
            }
        }

        public List<CustomListItem.Settings> PrepareListItemsContent(List<string> descriptions, List<string> texts)
        {
            var tempContent = new List<CustomListItem.Settings>();

            // Pairs entries by index: descriptions ["a", "b"] with texts ["A", "B"] give (a, A)
            // and (b, B).
            if (Tools.EqualCount(descriptions, texts))
            {
                for (var i = 0; i < texts.Count; i++)
                {
                    tempContent.Add(new CustomListItem.Settings(descriptions[i], texts[i]));
                }
            }
            else
            {
                Debug.LogWarning("Missing content for CustomList");
                // On mismatch the result is null, which AddItems treats as nothing to add.
                tempContent = null;
            }

            return tempContent;
        }

        // Function to scroll the scrollRect to the beginning
        public void ResetPosition()
        {
            scrollRect.ScrollToTop();
        }

        #region Main Methods


        private void CheckReferences()
        {
            if (scrollRect == null)
            {
                // Falls back to the first ScrollRect on this object or its children.
                scrollRect = GetComponentInChildren<ScrollRect>();
            }

            // Children already under itemParent become the starting items, keeping the Settings
            // set in the inspector.
            items = Tools.ReturnChildListMonoBehaviour<CustomListItem>(itemParent.transform);
        }

        #endregion


        #region Settings Member that can be overridden uin inspector by other classes

        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public string description;
            public GameObject itemPrefab;
            public bool startClear;
        }

        #endregion
    }
}
