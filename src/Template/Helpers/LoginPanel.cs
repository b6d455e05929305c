/*
 * Presents the local users in a custom dropdown and forwards button presses as UnityEvents.
 * UpdateDDL stores the name list, rebuilds the dropdown from the non-empty names and selects the
 * active index. It enables login only when the dropdown holds at least one item. A selection
 * raises onSelectUser with selectUserEvent and the index. A remove attempt records the index and
 * raises onRemoveUserEvent, leaving the actual removal and ResetUserRemoveIndex to listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using Zenject;

namespace Template.Helpers
{
    public class LoginPanel : MonoBehaviour
    {
        [Header("Setup")]
        public Button loginButton;
        public Button newUserButton;
        public Button exitButton;
        public CustomDropdownList customDDList;
        public UnityEvent onLoginButtonClicked;
        public UnityEvent onNewUserButtonClicked;
        public UnityEvent onExitButtonClicked;

        [HideInInspector]
        public int removeUserIndex = -1;
        public string selectUserEvent;
        public UnityEvent<string, int> onSelectUser;
        
        public string removeUserEvent;
        public UnityEvent<string, int> onRemoveUserEvent;
        List<string> userNames;
        [Tooltip("Init from InstallerSettings")]
        public Settings settings;
        
        [Zenject.Inject]
        public void Construct(Settings settings)
        {
            this.settings = settings;
        }

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public void UpdateDDL(List<string> userNames, int activeUserIndex)
        {
            this.userNames = userNames;
            // The stored list is reused by the single-argument overload, so this overload must run
            // before that one is called on its own.
            UpdateDDL(activeUserIndex);
        }
        
        public void UpdateDDL(int activeUserIndex, bool clear = true)
        {
            if (clear)
            {
                customDDList.ClearItems();
            }

            List<CustomDropdownItem.Settings> newItem = new List<CustomDropdownItem.Settings>();

            // Empty names are skipped, so dropdown positions can differ from list indices. For
            // example, the names a, empty, c put c at position 1 while its list index is 2.
            foreach (string userName in userNames)
            {
                if (!Tools.IsNullOrEmpty(userName))
                {
                    newItem.Add(new CustomDropdownItem.Settings(userName));
                }
            }
            customDDList.AddItems(newItem);
            SelectUser(activeUserIndex);

            if(customDDList)
            {
                CheckLoginButtonInteraction();
            }
        }

        /// <summary>
        /// Does the same rebuild as UpdateDDL, but it does not store the list or update the login
        /// button, and it always clears first.
        /// </summary>
        public void PopulateDropDownList(List<string> userNames, int selectedIndex)
        {
            List<CustomDropdownItem.Settings> items = new List<CustomDropdownItem.Settings>();

            foreach (string userName in userNames)
            {
                if (!Tools.IsNullOrEmpty(userName))
                {
                    items.Add(new CustomDropdownItem.Settings(userName));
                }
            }
            customDDList.ClearItems();
            customDDList.AddItems(items);
            SelectUser(selectedIndex);
        }

        public void SelectUser(int userIndex)
        {
            if (customDDList != null)
            {
                customDDList.SelectItem(userIndex);
                if (settings.debugOn)
                {
                    Debug.Log("Selected user index: " + userIndex);
                }
                // The event fires on every selection, including the one made during a rebuild.
                onSelectUser?.Invoke(selectUserEvent, userIndex);
            }
        }

        public void ResetUserRemoveIndex()
        {
            SetUserRemoveIndex(-1);
        }

        public void SetUserRemoveIndex(int index)
        {
            removeUserIndex = index;
        }

        public void LoginButtonClicked()
        {
            if (settings.debugOn)
            {
                Debug.Log("Login Button Clicked");
            }
            onLoginButtonClicked?.Invoke();
        }

        public void NewUserButtonClicked()
        {
            if (settings.debugOn)
            {
                Debug.Log("NewUser Button Clicked");
            }
            onNewUserButtonClicked?.Invoke();
        }

        public void RemoveUserAttempt(string username, int userIndex)
        {
            if (settings.debugOn)
            {
                Debug.Log("Remove Attempt userIndex: " + userIndex);
            }
            SetUserRemoveIndex(userIndex);
            // The index is stored before the event, so a listener can read removeUserIndex.
            onRemoveUserEvent?.Invoke(removeUserEvent, userIndex);
        }

        public void ExitButtonClicked()
        {
            if (settings.debugOn)
            {
                Debug.Log("Exit Button Clicked");
            }
            onExitButtonClicked?.Invoke();
        }
        
        void CheckLoginButtonInteraction()
        {
            // Counts the items in the dropdown, not the names in the list, so a list holding only
            // empty names leaves login disabled.
            loginButton.interactable = customDDList.ReturnItemCount() > 0;
        }

        [System.Serializable]
        public class Settings : BaseSettings
        {
        }
    }
}
