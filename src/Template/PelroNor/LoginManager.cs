/*
 * Manages the list of local users and the saved data of the active one. LoadUserList reads or
 * creates the user list through SaveUtility, SetActiveUser points SaveUtility at a user's file,
 * and LoadActiveUserData then loads that user's data or builds it from a JSON template. The Update
 * methods change fields of activeUserData and write to disk only when asked. UpdateUserDataLevels
 * records a lesson result and carries it on into unit completion, reward name, unlocking the next
 * level and game completion. The Return methods read the user list and activeUserData, so the
 * matching load must have run first.
 */
using System.Collections.Generic;
using Template.Helpers;
using UnityEngine;
using Zenject;
using Newtonsoft.Json;
using System.Linq;
using System;


namespace Template.PelroNor
{
    public class LoginManager
    {
        [Serializable] 
        public class Settings
        {
            public bool debugOn;
            public bool useUserList;
            public string newUserSaveDataTemplatePath;
            public string newUserTestSaveDataTemplatePath;
        }

        [Serializable] 
        public class UserListData
        {
            public List<string> users = new List<string>();
            public int activeUserIndex;
            public UserListData() //empty constructor for json deserialization
            {

            }
            /// <summary>
            /// Shares the users list of the given object instead of copying it, unlike the list
            /// constructor below, so changes through either object show in both.
            /// </summary>
            public UserListData(UserListData userListData, int activeUserIndex)
            {
                this.users = userListData.users;
                this.activeUserIndex = activeUserIndex;
            }
            public UserListData(List<string> users, int activeUserIndex)
            {
                this.users = users.ToList(); //copy list
                this.activeUserIndex = activeUserIndex;
            }
        }

    /// <summary>
    /// LoadUserList must run before any method that reads this list.
    /// </summary>
    private UserListData userListData;
        /// <summary>
        /// Used as the active name only when settings.useUserList is off; see ReturnActiveUserName.
        /// </summary>
        public string activeUsername;

        public UserSavedData activeUserData = new UserSavedData();
        /// <summary>
        /// Reread from file on each ResetUserData; activeUserData is built from its parts.
        /// </summary>
        private UserSavedData userSaveTemplate;

        public Settings settings = new Settings();
        private SaveUtility saveUtility;

        private ContentManager contentManager;
        private LevelManager levelManager;
        private Localization localization;
        private CommManager commManager;

        [Inject]
        public void Construct(Settings settings, SaveUtility saveUtility, ContentManager contentManager, LevelManager levelManager, Localization localization, CommManager commManager)
        {
            this.settings = settings;
            this.saveUtility = saveUtility;
            this.contentManager = contentManager;
            this.levelManager = levelManager;
            this.localization = localization;
            this.commManager = commManager;
        }

        public void LoadUserSaveTemplate(bool useNewUserTestData = false)
        {
            // Path is the texts folder plus the test or the normal template file name, chosen by
            // useNewUserTestData.
            userSaveTemplate = Tools.LoadDataModelFromJsonFile(userSaveTemplate, contentManager.dataManager.ReturnFolderPath(PathFolderType.texts) + (useNewUserTestData ? settings.newUserTestSaveDataTemplatePath : settings.newUserSaveDataTemplatePath));
        }

        public void LoadUserList()
        {
            userListData = saveUtility.Load<UserListData>(SaveFileType.userList, settings.debugOn);
            // A missing file gives a new list with one Default entry, saved at once;
            // activeUserIndex keeps its default 0, which points at that entry.
            if (userListData == null)
            {
                if (settings.debugOn) Debug.Log("No loginData file found. Creating new loginData file");
                userListData = new UserListData();
                userListData.users.Add("Default"); //save empty data for easier readability;
                SaveUserListData(userListData);
            }
        }

        public void SetActiveUser(string userName, int userIndex = -1) //saved userIndex for being able to manage active user list
        {
            // The file switch happens whatever userIndex is; -1 leaves the stored index unchanged.
            saveUtility.SetActiveUserFile(userName);
            if (userIndex != -1)
            {
                // Changed only in memory; SaveActiveUserSelection writes it to disk.
                userListData.activeUserIndex = userIndex;
            }
        }

        public void SaveActiveUserSelection()
        {
            if (settings.debugOn) Debug.Log("Saved selected user index: " + userListData.activeUserIndex);
            SaveUserListData(userListData);
        }

        public void SaveUserListData(UserListData userListData)
        {
            saveUtility.Save(userListData, SaveFileType.userList, settings.debugOn);
        }

        public bool AddUser(string userName, bool setActive = true)
        {
            // Trimmed before the checks, so " Ann " and "Ann" count as the same name.
            userName = userName.Trim();
            // The duplicate check is exact and case-sensitive, since UserExists uses List.Contains
            // on strings.
            if (string.IsNullOrEmpty(userName) || UserExists(userName)) //if user already exists or name is empty
            {
                Debug.LogWarning(userName + " invalid username");
                return false;
            }
            // The list is not saved here; the caller has to save it, for instance through
            // SaveActiveUserSelection.
            userListData.users.Add(userName);
            if (settings.debugOn) Debug.Log("Added new user: " + userName);
            if (setActive)
            {
                // IndexOf on the last element gives the new user's index, since names are unique;
                // with Default and one added user it is 1.
                SetActiveUser(userName, userListData.users.IndexOf(userListData.users.Last()));
            }
            return true;
        }

        public void LoadActiveUserData(bool useNewUserTestData = false)
        {
            // Loads from whichever user file SetActiveUser last selected.
            activeUserData = saveUtility.Load<UserSavedData>(SaveFileType.userData, settings.debugOn);
            if (activeUserData == null)
            {
                if (settings.debugOn) Debug.Log("No UserData file found for user: " + ReturnActiveUserName() + ". Creating new save file");
                // The new data is written to disk only in offline mode with local saving on;
                // otherwise it stays in memory.
                ResetUserData(useNewUserTestData, commManager.settings.offlineMode && commManager.settings.localSaveData);
            }
        }

        public void ResetUserData(bool useNewUserTestData = false, bool save = false) //also used for resetting user progress, if we have new activeUserData
        {
            // The template is reread on every reset, so changes made to an earlier template object
            // do not carry over.
            LoadUserSaveTemplate(useNewUserTestData);
            activeUserData = new UserSavedData(userSaveTemplate.userCustomData, userSaveTemplate.progressData); //clone Data without reference

            if (save) SaveUserSavedDataLocally(activeUserData);
        }

        public void SaveActiveUserDataLocally()
        {
            if (activeUserData == null)
            {
                Debug.LogWarning("Missing activeUserData");
                return;
            }

            SaveUserSavedDataLocally(activeUserData);
        }

        public void SaveUserSavedDataLocally(UserSavedData userSavedData)
        {
            // The file name is taken from the active user before each save, so the data goes to
            // that user's file.
            saveUtility.settings.userDataFileName = ReturnActiveUserName(); //for OnApplicationPause saving crashes
            saveUtility.Save(userSavedData, SaveFileType.userData, settings.debugOn);
        }

        /// <summary>
        /// This and the other Update methods return early with a warning when there is no active
        /// data, and write to disk only when save is true.
        /// </summary>
        public void UpdateUserAvatar(int avatarId, bool save = false)
        {
            if(activeUserData == null)
            {
                Debug.LogWarning("Missing activeUserData");
                return;
            }
            activeUserData.userCustomData.avatarId = avatarId;
            if (save)
            {
                SaveActiveUserDataLocally();
            }
        }

        public void UpdateShowIntroStatus(bool status, bool save = false)
        {
            if (activeUserData == null)
            {
                Debug.LogWarning("Missing activeUserData");
                return;
            }

            activeUserData.userCustomData.showIntro = status;
            if (save)
            {
                SaveActiveUserDataLocally();
            }
        }

        public void UpdateMentorName(string name, bool save = false)
        {
            if (activeUserData == null)
            {
                Debug.LogWarning("Missing activeUserData");
                return;
            }
            activeUserData.userCustomData.mentor = name;
            if (save)
            {
                SaveActiveUserDataLocally();
            }
        }

        #region

        public void UpdateScore(bool save = false)
        {
            // Also returns early when nodes is null, since the score sums over all nodes.
            if (activeUserData == null || activeUserData != null && activeUserData.progressData.nodes == null)
            {
                Debug.LogWarning("Missing activeUserData");
                return;
            }
            // Score is the stars of every lesson in every unit summed; units with lessons of 3 and
            // 2 stars and of 1 star give 6.
            activeUserData.userCustomData.score = ReturnAllUnitsTasksScoreSum();
            if (save)
            {
                SaveActiveUserDataLocally();
            }
        }

        public void UpdateFinalScore(int finalScore, bool save = false)
        {
            // Needs a loaded node list, as UpdateScore does, before setting the field.
            if (activeUserData == null || activeUserData != null && activeUserData.progressData.nodes == null)
            {
                Debug.LogWarning("Missing activeUserData");
                return;
            }
            activeUserData.userCustomData.finalScore = finalScore;
            if (save)
            {
                SaveActiveUserDataLocally();
            }
        }

        public void UpdateGameStatus(string gameStatus, bool save = false)
        {
            if (activeUserData == null || activeUserData != null && activeUserData.progressData.nodes == null)
            {
                Debug.LogWarning("Missing activeUserData");
                return;
            }
            if (settings.debugOn) Debug.Log("GameStatus = " + gameStatus);
            activeUserData.userCustomData.gameStatus = gameStatus;
            if (save)
            {
                SaveActiveUserDataLocally();
            }
        }

        public void UpdateGameResult(string result, bool save = false)
        {
            if (activeUserData == null || activeUserData != null && activeUserData.progressData.nodes == null)
            {
                Debug.LogWarning("Missing activeUserData");
                return;
            }
            if (settings.debugOn) Debug.Log("GameResult = " + result);
            activeUserData.userCustomData.gameResult = result;
            if (save)
            {
                SaveActiveUserDataLocally();
            }
        }

        /// <summary>
        /// Records a lesson result and carries it on: lesson state and stars, then, once the unit
        /// is complete, its reward name and completed state; then, once its level is complete,
        /// unlocking the next level; and once every unit is complete, the completed game status.
        /// Unknown unit or task ids only log a warning.
        /// </summary>
        public void UpdateUserDataLevels(int unitId, int taskId, int taskScore, UnitStatus taskStatus, bool save = false)
        {
            if (activeUserData == null)
            {
                Debug.LogWarning("Missing activeUserData");
                return;
            }

            NodeProgress nodeProgress = activeUserData.progressData.ReturnNodeById(unitId);
            if (nodeProgress != null)
            {
                LessonProgress lessonSaved = nodeProgress.ReturnLessonById(taskId);
                if (lessonSaved != null)
                {
                    // State is stored as the enum name; the completion checks compare against
                    // these names.
                    lessonSaved.gameState = taskStatus.ToString();
                    // Stars are overwritten with the new value, not kept at the best one.
                    lessonSaved.stars = taskScore;
                    if (settings.debugOn) Debug.Log(JsonConvert.SerializeObject(lessonSaved, Formatting.Indented));

                    if (AllTasksInUnitCompleted(nodeProgress.nodeId))
                    {
                        // Stars of all lessons in the unit are summed to pick the reward; lessons
                        // with 3, 2 and 3 stars give 8.
                        int stars = (int)nodeProgress.lessons.Sum(item => item.stars);
                        int categoryId = nodeProgress.CategoryId();
                        if (settings.debugOn) Debug.Log("CategoryId: " + categoryId);

                        // Units in the special category get no reward name.
                        if (categoryId != levelManager.settings.specialCategoryId)
                        {
                            // The reward name comes from the range that holds the unit's star sum.
                            nodeProgress.bonusType = levelManager.settings.ReturnRewardRange(stars).rewardName; //random type of bonus per unit
                        }
                        if (settings.debugOn) Debug.Log(JsonConvert.SerializeObject(nodeProgress, Formatting.Indented));
                        UpdateUnitStatus(nodeProgress, UnitStatus.completed);
                    }

                    // Checked on every result, not only when this unit has just completed, so
                    // replaying a lesson in a finished level unlocks the next level again;
                    // UpdateAllUnitsStatusInLevel changes only locked units, so progress there
                    // stays.
                    if (AllUnitsInLevelCompleted(activeUserData, nodeProgress.Level()))
                    {
                        // Only the directly following level is checked; if no unit has level n+1,
                        // nothing is unlocked.
                        int nextLevel = nodeProgress.Level() + 1;
                        if (LevelExists(activeUserData, nextLevel))
                        {
                            UpdateAllUnitsStatusInLevel(activeUserData, nextLevel, UnitStatus.unlock);
                        }
                    }

                    if (AllUnitsCompleted(activeUserData))
                    {
                        // Saved at once only in offline mode with local saving; this method's save
                        // flag can then save again below.
                        UpdateGameStatus(GameStatus.completed.ToString(), commManager.settings.offlineMode && commManager.settings.localSaveData);
                    }
                }
                else
                {
                    Debug.LogWarning("TaskId: " + taskId + " not found in save file");
                }
            }
            else
            {
                Debug.LogWarning("UnitId: " + unitId + " not found in save file");
            }

            // Runs even when the ids were not found; OrderBy is stable, so units within one level
            // keep their order.
            activeUserData.progressData.nodes = activeUserData.progressData.nodes.OrderBy(item => item.Level()).ToList(); //ordering is needed for getting lists to next available unit in UI

            if (save)
            {
                SaveActiveUserDataLocally();
            }
        }

        public bool AllTasksInUnitCompleted(int unitId)
        {
            NodeProgress unitSavedData = activeUserData.progressData.ReturnNodeById(unitId);
            // A unit with no lessons counts as complete, since 0 equals 0; the unit id must exist,
            // or reading its lessons throws.
            return unitSavedData.lessons.Where(item => item.gameState == UnitStatus.completed.ToString() || item.gameState == UnitStatus.completedPerfect.ToString()).ToList().Count == unitSavedData.lessons.Count; // status completed and completedPerfect included
        }

        public bool AllUnitsInLevelCompleted(UserSavedData userSavedData, int level)
        {
            List<NodeProgress> nodesInLevel = userSavedData.progressData.nodes.Where(item => item.Level() == level).ToList();
            // A level with no units also counts as completed.
            return nodesInLevel.Where(item => item.nodeState == UnitStatus.completed.ToString() || item.nodeState == UnitStatus.completedPerfect.ToString()).ToList().Count == nodesInLevel.Count; // status completed and completedPerfect included
        }

        public bool AllUnitsCompleted(UserSavedData userSavedData)
        {
            // Compares the count of completed or completedPerfect units with the total; an empty
            // node list gives true.
            return userSavedData.progressData.nodes.Where(item => item.nodeState == UnitStatus.completed.ToString() || item.nodeState == UnitStatus.completedPerfect.ToString()).ToList().Count == userSavedData.progressData.nodes.Count; // status completed and completedPerfect included
        }

        public void UpdateUnitStatus(NodeProgress unitSavedData, UnitStatus unitStatus)
        {
            if (settings.debugOn) Debug.Log("UnitId: " + unitSavedData.nodeId + ", status = " + unitStatus);
            // Stores the enum name, the same form the completion checks compare.
            unitSavedData.nodeState = unitStatus.ToString();
        }

        /// <summary>
        /// Only the state string of the level's locked units changes, so a level already played
        /// keeps its progress when a result of the level before comes in again. Stars and bonus
        /// stay as they are.
        /// </summary>
        public void UpdateAllUnitsStatusInLevel(UserSavedData userSavedData, int level, UnitStatus unitStatus)
        {
            List<NodeProgress> nodesInLevel = userSavedData.progressData.nodes.Where(item => item.Level() == level).ToList();
            foreach (NodeProgress nodeProgress in nodesInLevel)
            {
                if(nodeProgress != null && nodeProgress.nodeState == UnitStatus.locked.ToString())
                {
                    UpdateUnitStatus(nodeProgress, unitStatus);
                }
            }
        }

        public bool LevelExists(UserSavedData userSavedData, int level)
        { 
            // True when at least one unit has that level.
            return userSavedData.progressData.nodes.FirstOrDefault(item => item.Level() == level) != null;
        }

    #endregion

        public string[] ReturnUserNames()
        {
            // Returns a new array, so changes to it do not reach the stored list.
            return userListData.users.ToArray();
        }

        public int ReturnActiveUserIndex()
        {
            return userListData.activeUserIndex;
        }

        public string ReturnActiveUserName()
        {
            if (!settings.useUserList)
            {
                return activeUsername;
            }
            // An index at or past the end gives null instead of throwing, e.g. index 2 with two
            // users.
            if (userListData.users.Count <= userListData.activeUserIndex) return null;
            return userListData.users[userListData.activeUserIndex];
        }

        public int ReturnAllUnitsTasksScoreSum()
        {
            // Each lesson's stars are cast to int before summing.
            return activeUserData.progressData.nodes.SelectMany(unit => unit.lessons).ToList().Select(task => (int)task.stars).Sum();
        }

        public string ReturnScoreTxt()
        {
            // Shows finalScore only when the game is completed and finalScore is not 0; a
            // completed game with finalScore 0 shows the running score.
            return string.Format(localization.Txt("score-var"), activeUserData.userCustomData.gameStatus == GameStatus.completed.ToString() && activeUserData.userCustomData.finalScore != 0 ? activeUserData.userCustomData.finalScore : activeUserData.userCustomData.score);
        }

        public int ReturnFinalTaskScore()
        {
            // Takes the first lesson's stars of the first unit in the special category, so such a
            // unit with at least one lesson has to exist.
            return (int)activeUserData.progressData.nodes.FirstOrDefault(item => item.CategoryId() == levelManager.settings.specialCategoryId).lessons[0].stars;
        }

        public bool UserExists(string userName)
        {
            return userListData.users.Contains(userName);
        }

        public bool HasMentor()
        {
            return !Tools.IsNullOrEmpty(activeUserData.userCustomData.mentor);
        }

        public string ReturnMentorName()
        {
            return activeUserData.userCustomData.mentor;
        }
    }
}
