/*
 * Drives a row of UICounterItem children. InitItems hands each item its manager and activates only
 * the first total of them, and ShowActiveItems and ResetItems then switch how items look. Each
 * item works on its own copy of settings.disabledMaterial and shows its state through
 * settings.materialVariable, so changes stay with that item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Template.Helpers
{
    public class UICounter : MonoBehaviour
    {
        #region Setup

        [Header("Runtime")]public Transform itemParent;
        public Settings settings;
        public List<UICounterItem> items = new List<UICounterItem>();

        #endregion


        private void Awake()
        {
            CheckReferences();
        }

        public virtual void InitItems(int total)
        {
            // Runs again here because InitItems may be called before Awake.
            CheckReferences();
            // Disable items beyond the total count
            for (var i = 0; i < items.Count; i++)
            {
                if (items[i] != null)
                {
                    items[i].Init(this);
                    // With total 3 and 5 items, items 0 to 2 stay active and items 3 and 4 are
                    // deactivated.
                    items[i].gameObject.SetActive(i < total);
                }
            }
        }

        public virtual void ResetItems()
        {
            foreach (var t in items)
            {
                if (t != null)
                    t.ShowActive(false);
            }
        }

        public virtual void ShowPanel(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public virtual void ShowActiveItems(int count, bool enable)
        {
            // Only the first count items change: count 2 with 5 items leaves items 2 to 4 as they
            // were, and a count above items.Count stops at the last item.
            for (var i = 0; i < count; i++)
            {
                // Enable or disable items that have Index < Count
                if (i < items.Count)
                    items[i].ShowActive(enable);
            }
        }

        #region Main Methods

        private void CheckReferences()
        {
            if (itemParent == null)
            {
                itemParent = transform;
            }

            // A list filled in the inspector is kept; only an empty one is searched.
            if (!items.Any())
            {
                // Without arguments, GetComponentsInChildren skips inactive children and includes
                // itemParent itself if it holds an item.
                items = itemParent.GetComponentsInChildren<UICounterItem>().ToList();
            }
        }

        #endregion


        #region Settings Member that can be overridden uin inspector by other classes

        [Serializable]
        public class Settings : BaseSettings
        {
            public Material disabledMaterial;
            public string materialVariable;
        }

        #endregion
    }


    public class UICounterItem : MonoBehaviour
    {
        #region Setup
        
        [Header("Setup")]public UnityEngine.UI.Image backImage;
        public TMPro.TextMeshProUGUI valueTxt;
        public UICounter manager;

        [Header("Runtime")]public bool activated;

        private Material tempMaterial;


        private void Awake()
        {
            // Reads manager in Awake, before Init runs, so manager must already be set in the
            // inspector; the copy keeps this item's changes off the shared material.
            tempMaterial = new Material(manager.settings.disabledMaterial);
            Tools.SetMaterial(backImage, tempMaterial);
        }

        private void OnDestroy()
        {
            // The copy belongs to this item alone, so it goes with it.
            Destroy(tempMaterial);
        }

        #endregion

        public void Init(UICounter uICounter)
        {
            manager = uICounter;
        }

        public void ShowActive(bool enabled)
        {
            // The flag is inverted: showing active sets the material variable false, and showing
            // inactive sets it true.
            Tools.SetImageMaterialVariable(backImage, manager.settings.materialVariable, !enabled, manager.settings.debugOn);
        }

        public void UpdateImage(Sprite sprite)
        {
            Tools.UpdateSprite(backImage, sprite);
        }

        public void UpdateTxt(string txt)
        {
            valueTxt?.SetText(txt);
        }
    }
}
