/*
 * Keeps the list of local user names and the active user's index, stored through SaveUtility as
 * the user list file. Init must supply the scene manager and the default name before LoadUserList
 * runs. When no file loads, LoadUserList starts an empty list and raises the "AddDefaultUser"
 * generic event. Adding or removing a user changes the in-memory list, switches SaveUtility's
 * active user file and saves the list again. The read methods return the live list and index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    public class LoginManager
    {
        [Inject]
        public void Construct(Settings settings, SaveUtility saveUtility)
        {
            this.settings = settings;
            this.saveUtility = saveUtility;
        }
        
        public Settings settings = new Settings();
        public UserListData userListData;

        ISceneManager sceneManager;
        public string defaultUserName;
        SaveUtility saveUtility;

        public void Init(ISceneManager sceneManager, string defaultUserName)
        {
            this.sceneManager = sceneManager;
            this.defaultUserName = defaultUserName;
        }
        
        public void LoadUserList()
        {
            userListData = saveUtility.Load<UserListData>(SaveFileType.userList, settings.debugOn);
            
            if(userListData == null)
            {
                if (settings.debugOn)
                {
                    Debug.Log("No UserListData file found. Creating new");
                }
                userListData = new UserListData();
                sceneManager.GenericEvent("AddDefaultUser");
            }
        }

        public bool AddDefaultUserInList()
        {
            return AddUserInList(defaultUserName);
        }
        
        public bool AddUserInList(string userName, bool setActive = true)
        {
            // Names are trimmed before every check and before storage, so surrounding spaces never
            // make a different user.
            userName = userName.Trim();

            if (string.IsNullOrEmpty(userName))
            {
                Debug.LogWarning("Add User Failed - Empty username");
                return false;
            }

            
            if (UserExistInList(userName))
            {
                Debug.LogWarning("Add User Failed - UserList already contains: " + userName);
                return false;
            }

            // A name is also rejected when SaveUtility reports an existing file for it, even if
            // the list lacks that name.
            if (saveUtility.UserFileExist(userName, null, false))
            {
                Debug.LogWarning("Add User Failed - File: " + userName + " already exists");
                return false;
            }

            userListData.users.Add(userName);

            if (settings.debugOn)
            {
                Debug.Log("Add new user in list: " + userName);
            }

            if (setActive)
            {
                // Names in the list are unique, so this index is Count - 1. With two users already
                // stored, the new user gets index 2.
                SetActiveUser(userName, userListData.users.IndexOf(userListData.users.Last()));
            }

            SaveCurrentUserList();
            return true;
        }

        public void SetActiveUser(string userName, int userIndex = -1)
        {
            if (settings.debugOn)
            {
                Debug.Log("Set Active User: " + userName + ", userIndex: " + userIndex);
            }
            if(!Tools.IsNullOrEmpty(userName))
            {
                saveUtility.SetActiveUserFile(userName);
            }
			// -1 keeps the stored active index, so only the active file changes.
			if(userIndex != -1)
			{
				userListData.activeUserIndex = userIndex;
			}
        }

        public void SaveCurrentUserList()
        {
            if (settings.debugOn)
            {
                Debug.Log("Saved selected user index: " + userListData.activeUserIndex);
            }
            SaveUserListData(userListData);
        }

        public bool RemoveUser(int itemIndex)
        {
            if(!userListData.users.HasItemWithIndex(itemIndex))
            {
                Debug.LogWarning("Remove user failed - Missing UserList index: " + itemIndex);
                return false;
            }
            string currentUserName = userListData.users[itemIndex];
            userListData.users.Remove(currentUserName);
            // The removed user's file is made active so that deleting the user data type removes
            // that user's data. The active user is then moved to the first remaining name.
            saveUtility.SetActiveUserFile(currentUserName);

            if (saveUtility.Delete(SaveFileType.userData))
            {
                if (settings.debugOn)
                {
                    Debug.Log("Removed user: " + currentUserName);
                }
            }
            // After a removal the active index is reset to 0, or the default-user event is raised
            // when the list is now empty. The list is saved in both cases.
            if (userListData.users.Any())
            {
                SetActiveUser(userListData.users[0], 0);
            }
            else
            {
                if (settings.debugOn)
                {
                    Debug.Log("User List empty - Add Default user to empty list");
                }
                sceneManager.GenericEvent("AddDefaultUser");
            }
            SaveCurrentUserList();
            return true;
        }

        public List<string> ReturnUserNames()
        {
            return userListData.users;
        }

        public int ReturnActiveUserIndex()
        {
            return userListData.activeUserIndex;
        }

        public string ReturnActiveUserName()
        {
            return ReturnUserNameByIndex(userListData.activeUserIndex);
        }

        public string ReturnUserNameByIndex(int index)
        {
            // An index at or past the end returns null. For example, with 2 users, index 2 gives
            // null.
            if(userListData.users.Count <= index)
            {
                return null;
            }
            return userListData.users[index];
        }

        public bool UserExistInList(string userName)
        {
            return userListData.users.Contains(userName);
        }

        public bool SaveUserListData(UserListData userListData)
        {
            return saveUtility.Save(userListData, SaveFileType.userList, settings.debugOn);
        }

        [System.Serializable]
        public class Settings : BaseSettings
        {
        }

        [System.Serializable]
        public class UserListData
        {
            public int activeUserIndex;
            public List<string> users = new List<string>();
        }
    }
}
