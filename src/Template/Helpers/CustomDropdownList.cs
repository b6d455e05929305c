/*
 * Runs a dropdown whose entries live under itemParent and whose open state is the active flag of
 * itemOverlay. Entries are either scene children collected in Awake or instances of
 * settings.itemPrefab, and each is wired back through Init so its clicks arrive in ItemClicked and
 * ItemActionClicked. Events carry the entry's index in the internal list, and SelectItem turns an
 * index into selectedItem and the main button label. Every click plays clickSfxEvent, and
 * main-button and entry clicks toggle the overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Template.Helpers
{
    public class CustomDropdownList : MonoBehaviour
    {
        #region Setup

        public GameObject itemOverlay;
        public GameObject itemParent;
        public Button mainButton;
        public TextMeshProUGUI mainButtonTxt;

        #endregion

        #region Events

        public UnityEvent onMainButtonClicked;
        public UnityEvent<int> onItemSelected;
        public string itemActionEventName;
        public UnityEvent<string, int> onItemAction;
        public UnityEvent clickSfxEvent;

        #endregion

        #region Runtime

        [HideInInspector] public CustomDropdownItem selectedItem;
        public Settings settings = new Settings();

        private List<CustomDropdownItem> items = new List<CustomDropdownItem>();

        #endregion

        private void Awake()
        {
            // Collecting scene entries comes first so that startClear can then destroy them;
            // otherwise ClearItems would find an empty list.
            CheckReferences();

            if (settings.startClear)
                ClearItems();
        }

        private void OnEnable()
        {
            // Reapplied on every enable, so re-enabling resets the open state to startOpen.
            itemOverlay.gameObject.SetActive(settings.startOpen);
        }

        public void ClearItems()
        {
            if (items != null && items.Any())
            {
                //clear items from obsolete references
                foreach (var t in items.Where(t => t != null))
                {
                    // Entries already destroyed compare equal to null in Unity and are skipped.
                    Destroy(t.gameObject);
                }
                items.Clear();

                // Refreshes layout now; Destroy itself only takes effect at the end of the frame.
                Canvas.ForceUpdateCanvases();
            }
        }


        public void AddItems(List<CustomDropdownItem.Settings> itemSettings)
        {
            // A null or empty list adds nothing.
            if (itemSettings != null && itemSettings.Any())
            {
                foreach (var setting in itemSettings)
                {
                    AddItem(setting);
                }
            }
        }

        public void AddItem(CustomDropdownItem.Settings itemSettings)
        {
            if (itemSettings == null)
            {
                Debug.LogWarning(settings.description + " - Missing itemSettings");
                return;
            }

            //create the list item
            GameObject newItem = Instantiate(settings.itemPrefab, itemParent.transform);
            // Forces unit local scale whatever scale the prefab itself carries.
            newItem.transform.localScale = Vector3.one;
            // The prefab needs a CustomDropdownItem on its root object.
            CustomDropdownItem item = newItem.GetComponent<CustomDropdownItem>();
            item.Init(this, itemSettings);
            items.Add(item);

            if (settings.debugOn)
                Debug.Log(settings.description + " - Add item: " + itemSettings.description);
        }


        public void MainButtonClicked()
        {
            if (settings.debugOn)
                Debug.Log(settings.description + " - Main Button clicked");

            clickSfxEvent?.Invoke();
            onMainButtonClicked?.Invoke();
            // Opens a closed list and closes an open one.
            ToggleDDL();
        }

        //this is called when an item is clicked
        public void ItemClicked(CustomDropdownItem item)
        {
            if (settings.debugOn)
                Debug.Log(settings.description + " - Item clicked: " + item.name);

            clickSfxEvent?.Invoke();
            // IndexOf gives -1 for an entry not in this list; selectedItem is not changed here,
            // callers use SelectItem for that.
            onItemSelected?.Invoke(items.IndexOf(item));
            // After a pick, the toggle closes the open overlay.
            ToggleDDL();
        }

        //this sets a new current selected item
        public void SelectItem(int itemIndex)
        {
            // An index at or past Count clears the label instead of failing; with 3 entries, index
            // 3 sets an empty label.
            if (items != null && items.Any() && itemIndex < items.Count)
            {
                selectedItem = items[itemIndex];
                UpdateMainButtonText(selectedItem.settings.text);
            }
            else
            {
                UpdateMainButtonText("");
            }
        }

        public void ItemActionClicked(CustomDropdownItem item)
        {
            // Entries belonging to another list are ignored.
            if (!items.Contains(item))
                return;

            if (settings.debugOn)
                Debug.Log(settings.description + " - Item Action clicked: " + item.settings.description);

            clickSfxEvent?.Invoke();
            //let other activate the Item Action
            if (onItemAction != null)
            {
                // selectedItem changes here only when onItemAction is set.
                selectedItem = item;
                onItemAction?.Invoke(item.settings.description, items.IndexOf(item));
            }
        }

        public void UpdateMainButtonText(string txt)
        {
            // Null leaves the label as it is, while an empty string clears it.
            if (txt != null)
            {
                mainButtonTxt.text = txt;
                if (settings.debugOn)
                    Debug.Log(settings.description + " - Select: " + txt);
            }
        }

        public void ToggleDDL()
        {
            if (settings.debugOn)
                Debug.Log("Toggle DDL: " + !itemOverlay.activeInHierarchy);
            // Reads activeInHierarchy, so while an ancestor is inactive the overlay counts as
            // closed and is set active.
            itemOverlay.SetActive(!itemOverlay.activeInHierarchy);
        }

        public int ReturnItemCount()
        {
            return items.Count;
        }


        #region Main Methods

        private void CheckReferences()
        {
            // Entries already under itemParent become the starting list, in the order Tools
            // returns them.
            items = Tools.ReturnChildListMonoBehaviour<CustomDropdownItem>(itemParent.transform);
            // Items placed in the scene keep their own settings and report to this list.
            items.ForEach(item => item.Init(this, item.settings));
        }

        #endregion

        #region Settings Member that can be overridden uin inspector by other classes

        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public string description;
            public GameObject itemPrefab;
            [Tooltip("Clear List items on Awake")]
            public bool startClear;
            [Tooltip("Open List panel on OnEnable")]
            public bool startOpen;
        }

        #endregion

    }
}
