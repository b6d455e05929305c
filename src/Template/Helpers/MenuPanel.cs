/*
 * One menu screen, identified by its description, holding its background image, an optional dialog
 * and a list of items. MenuManager hands it a MenuSet on activation; the set replaces the
 * background sprite and initializes each child item whose description matches an item setting.
 * Dialog settings are forwarded to the child MenuDialog, and closing deactivates the panel and
 * reports back to MenuManager.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Zenject;
using TMPro;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
    /* All parts of a menu are stored, controlled and updated here. */
    public class MenuPanel : MonoBehaviour
    {
        public string description;

        public Image background;
        public MenuDialog menuDialog;

        public List<MenuPanelItem> menuPanelItems = new List<MenuPanelItem>();

        MenuManager menuManager;

        /// <summary>
        /// The last non-null set received; Init with null keeps it and leaves the content
        /// untouched.
        /// </summary>
        MenuSet menuSet;

        [Inject]
        public void Construct(MenuManager menuManager)
        {
            this.menuManager = menuManager;

            CheckReferences();
        }

        public void Init(MenuSet set)
        {
            if (set != null)
            {
                menuSet = set;
                UpdateParts();
            }

            this.gameObject.SetActive(true);
        }

        public void UpdateMenuItem(string description, string txt, bool typeWriterEffect)
        {
            MenuPanelItem menuItem = ReturnMenuItem(description);

            if (menuItem != null)
            {
                menuItem.UpdateText(txt, typeWriterEffect);
            }
        }

        public string ReturnMenuItemTextstring(string description)
        {
            MenuPanelItem menuItem = ReturnMenuItem(description);

            if (menuItem != null)
            {
                // Returns the item's locale key, not its displayed text; null when no item has
                // that description.
                return menuItem.settings.localeKey;
            }

            return null;
        }

        MenuPanelItem ReturnMenuItem(string description)
        {
            return menuPanelItems.FirstOrDefault(item => item.description == description);
        }

        void UpdateParts()
        {
            UpdateImage(background, menuSet.background);

            UpdateTexts();
        }

        void UpdateTexts()
        {
            foreach (var item in menuPanelItems)
            {
                // Items with no matching setting keep whatever they showed before.
                MenuPanelItem.Settings itemSetting = menuSet.ReturnMenuItemSettings(item.description);

                if (itemSetting != null)
                {
                    item.Init(itemSetting);
                }
            }
        }
        
        void UpdateImage(Image image, Sprite sprite)
        {
            // A null sprite leaves the existing background in place.
            if (image != null && sprite != null)
                image.sprite = sprite;
        }

        public void InitDialog(MenuDialog.Settings menuDialogSettings)
        {
            if (menuDialog != null)
            {
                menuDialog.InitDialog(menuDialogSettings);
            }
        }

        /// <summary>
        /// Deactivates first, then lets MenuManager clear its active panel and hide the blocker.
        /// </summary>
        public void ClosePanel()
        {
            this.gameObject.SetActive(false);
            menuManager.PanelClosed(this);
        }

        public void PlaySound(AudioClip audioClip)
        {
            menuManager.PlaySound(audioClip);
        }

        [System.Serializable]
        public class MenuSet : Info
        {
            public Sprite background;
            /// <summary>
            /// Names a MenuDialog.Settings entry by its description; empty means the panel gets no
            /// dialog.
            /// </summary>
            public string menuDialog;

            public AudioClip buttonSound;

            public List<MenuPanelItem.Settings> menuItemSettings = new List<MenuPanelItem.Settings>();

            public MenuPanelItem.Settings ReturnMenuItemSettings(string description)
            {
                return menuItemSettings.FirstOrDefault(set => set.description == description);
            }
        }

        void CheckReferences()
        {
            // Lookups run only for references left unset, and include inactive children so hidden
            // items and dialogs are found.
            if (!menuPanelItems.Any())
                menuPanelItems = GetComponentsInChildren<MenuPanelItem>(true).ToList();
            
            if (menuDialog == null)
                menuDialog = GetComponentInChildren<MenuDialog>(true);
        }
    }
}
