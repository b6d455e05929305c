/*
 * Keeps the menu panels, finds them by their description string, and tracks at most one active
 * panel plus an optional input blocker. Activating a panel looks up a matching MenuSet and dialog
 * settings in Settings and hands them to the panel as it becomes visible. Panels report back
 * through PanelClosed when they close, which clears the active panel and hides the blocker.
 * Zenject calls Construct, which fills the panel list if it is empty and then runs Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using TMPro;
using UniRx;
using UniRx.Triggers;

namespace Template.Helpers
{
    public class MenuManager : MonoBehaviour
    {
        public List<MenuPanel> menuPanels = new List<MenuPanel>();

        public GameObject menuBlocker; // panel that blocks input to other screens

        /// <summary>
        /// The panel most recently activated or set; panels activated without closing the previous
        /// one stay open but are no longer tracked here.
        /// </summary>
        MenuPanel activePanel;

        Settings settings;

        AudioManager audioManager;

        [System.Serializable]
        public class Settings
        {
            public bool autoOpenFirstPanel;

            public Sprite defaultBackground;


            public List<MenuPanel.MenuSet> menuSets = new List<MenuPanel.MenuSet>();

            public List< MenuDialog.Settings> menuDialogSets = new List< MenuDialog.Settings>();


            /// <summary>
            /// First set whose description matches, or null; with duplicate descriptions the
            /// earlier entry wins.
            /// </summary>
            public MenuPanel.MenuSet ReturnMenuSet(string description)
            {
                return menuSets.FirstOrDefault(set => set.description == description);
            }

            public MenuDialog.Settings ReturnMenuDialogSettings(string description)
            {
                return menuDialogSets.FirstOrDefault(set => set.description == description);
            }
        }

        [Inject]
        public void Construct(Settings settings, AudioManager audioManager)
        {
            this.settings = settings;
            this.audioManager = audioManager;

            // References are gathered first because Init reads menuPanels to auto-open the first
            // one.
            CheckReferences();

            Init();
        }

        public void Init()
        {
            this.gameObject.SetActive(true);

            // Opens the first panel in the list without closing anything and with the blocker
            // shown.
            if (settings.autoOpenFirstPanel 
                && menuPanels.Any()) 
                ActivatePanel(menuPanels[0].description, false, true);
        }

        public void ActivatePanel(string description, bool closePreviousPanel, 
                                                        bool activateBlocker)
        {
            MenuPanel nextMenuPanel = ReturnMenuPanel(description);

            if (nextMenuPanel == null)
            {
                    Debug.LogWarning($"{description} MenuPanel not found");
                    return;
            }

            // The previous panel is closed before the new one is stored: its ClosePanel calls
            // PanelClosed, which nulls activePanel and hides the blocker, and the blocker is shown
            // again below. Reactivating the already active panel with closePreviousPanel true
            // closes it and then reopens it.
            if (closePreviousPanel)
            {
                if (activePanel != null)
                    activePanel.ClosePanel();
            }
            
            activePanel = nextMenuPanel;
            InitMenuPanel(activePanel);

            if (activateBlocker)
                ShowMenuBlocker(true);
        }

        public void ActivatePanel(MenuPanel menuPanel, bool closePreviousPanel, bool activateBlocker)
        {
            if (menuPanel == null)
            {
                Debug.LogWarning($"MenuPanel not found");
                return;
            }

            if (closePreviousPanel)
            {
                if (activePanel != null)
                    activePanel.ClosePanel();
            }
            
            activePanel = menuPanel;
            InitMenuPanel(activePanel);

            if (activateBlocker)
                ShowMenuBlocker(true);
        }

        
        // to be used in full menu composition
        public bool IsPanelActive(string description)
        {
            MenuPanel nextMenuPanel = ReturnMenuPanel(description);

            if (nextMenuPanel == null)
            {
                Debug.LogWarning($"{description} MenuPanel not found");
                return false;
            }

            // activeInHierarchy is false when any parent is inactive, even if the panel's own
            // active flag is set.
            return nextMenuPanel.gameObject.activeInHierarchy;
        }
        
        public bool IsPanelActive(MenuPanel menuPanel)
        {
            if (menuPanel == null)
            {
                Debug.LogWarning($"MenuPanel not found");
                return false;
            }

            return menuPanel.gameObject.activeInHierarchy;
        }


        public void DeActivatePanel(string description)
        {
            MenuPanel nextMenuPanel = ReturnMenuPanel(description);

            if (nextMenuPanel == null)
            {
                Debug.LogWarning($"{description} MenuPanel not found");
                return;
            }

            // A panel that is not active in the hierarchy is left alone, so the blocker stays as
            // it is.
            if (IsPanelActive(nextMenuPanel))
            {
                nextMenuPanel.ClosePanel();

                if (activePanel == nextMenuPanel)
                        activePanel = null;
            }
        }

        
        public void DeActivatePanel(MenuPanel menuPanel)
        {
            if (menuPanel == null)
            {
                Debug.LogWarning($"MenuPanel not found");
                return;
            }

            // Closes without checking visibility, so the blocker is hidden even if the panel was
            // already closed.
            menuPanel.ClosePanel();

            if (activePanel == menuPanel)
                        activePanel = null;
        }

        
        void InitMenuPanel(MenuPanel menuPanel)
        {
            MenuPanel.MenuSet set = settings.ReturnMenuSet(menuPanel.description);

            // A null set still activates the panel but leaves its content unchanged, and no dialog
            // is configured.
            menuPanel.Init(set);

            if (set != null)
            {
                InitMenuDialog(menuPanel, set);
            }
        }

        private void InitMenuDialog(MenuPanel menuPanel, MenuPanel.MenuSet menuSet)
        {
            // The dialog is configured only when the set names an existing entry with at least one
            // step; otherwise the panel's dialog keeps whatever settings it had.
            if (!string.IsNullOrEmpty(menuSet.menuDialog))
            {
                MenuDialog.Settings dialogSettings = settings.ReturnMenuDialogSettings(menuSet.menuDialog);

                if (dialogSettings != null
                && dialogSettings.dialogSteps.Any())
                {
                    menuPanel.InitDialog(dialogSettings);
                }
            }
        }

        public void ClosePanel(string description)
        {
            // An unknown description is ignored silently, unlike ActivatePanel, which logs a
            // warning.
            MenuPanel menuPanel = ReturnMenuPanel(description);
            ClosePanel(menuPanel);
        }

        public void ClosePanel(MenuPanel menuPanel)
        {
            if (menuPanel != null)
                menuPanel.ClosePanel();
        }


        public void CloseActivePanel() // when we only need to disable the active panel
        {
            if (activePanel != null)
                activePanel.ClosePanel();
        }

        public void PanelClosed(MenuPanel menuPanel)
        {
            // Any panel closing hides the blocker, even one that was not the tracked active panel.
            if (activePanel == menuPanel)
                activePanel = null;

            ShowMenuBlocker(false);
        }

        /// <summary>
        /// Changes tracking only; the panel is neither initialized nor shown, and an unknown
        /// description leaves activePanel unchanged.
        /// </summary>
        public void SetActivePanel(string description)
        {
            MenuPanel menuPanel = ReturnMenuPanel(description);

            if (menuPanel != null)
                activePanel = menuPanel;
        }
        
        public void ShowMenuBlocker(bool enable)
        {
            if (menuBlocker != null)
                menuBlocker.SetActive(enable);
        }

        public void PlayDefaultUIButtonSound()
        {
            audioManager.PlayDefaultUIClick();
        }

        public void PlaySound(AudioClip audioClip)
        {
            if (audioManager != null && audioClip != null)
                audioManager.PlayUIClip(audioClip);
        }

        public MenuPanelItem ReturnMenuPanelItem(string menuDescription, string itemDescription)
        {
            MenuPanel menuPanel = ReturnMenuPanel(menuDescription);

            if (menuPanel != null)
            {
                return ReturnMenuPanelItem(menuPanel, itemDescription);
            }

            return null;
        }

        public MenuPanelItem ReturnMenuPanelItem(MenuPanel menuPanel, string description)
        {
            // menuPanel must not be null; returns null when no item has that description.
            return menuPanel.menuPanelItems.FirstOrDefault(item => item.description == description);
        }


        public MenuPanel ReturnMenuPanel(string description)
        {
            return menuPanels.FirstOrDefault(menuPanel => menuPanel.description == description);
        }


        /// <summary>
        /// The component argument is only a fallback returned when the panel or item is not found;
        /// if the item exists, its first T on itself or its children, inactive ones included, is
        /// returned even when none is found.
        /// </summary>
        public T ReturnMenuPanelItemComponent<T>(T component, string menuPanel, string menuItem)
        {
            MenuPanelItem panelItem = ReturnMenuPanelItem(menuPanel, menuItem);

            if (panelItem != null)
            {
                return panelItem.GetComponentInChildren<T>(true);
            }
            return component;
        }
        
        void CheckReferences()
        {
            // Searches the scene only when the inspector list is empty, including inactive
            // objects, so disabled panels are still found.
            if (!menuPanels.Any())
                menuPanels = FindObjectsOfType<MenuPanel>(true).ToList();
        }
    }
}
