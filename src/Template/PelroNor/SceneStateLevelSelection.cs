using DG.Tweening;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Timers;
using Zenject;
using Newtonsoft.Json;
using TMPro;
using Random = UnityEngine.Random;
using Template.Helpers;

namespace Template.PelroNor
{
    public class SceneStateLevelSelection : SceneStateAny
    {
        private bool useLocalSaves;

        private Settings settings;
        private LoginManager loginManager;
        private ContentManager contentManager;
        private LevelManager levelManager;
        private TaskSelectionUI taskSelectionUI;
        private PlayManager playManager;
        private DialogueUI dialogueUI;
        private DialogueManager dialogueManager;
        private MentorSelectUI mentorSelectUI;
        private MentorManager mentorManager;
        private PlayerGUI playerGUI;
        private LevelSelectionPanel levelSelectionPanel;
        private FinalResultPanel finalResultPanel;
        private ConfirmPanel confirmPanel;
        private AvatarPanel avatarPanel;

        /// <summary>
        /// Routes the next web call result to the right follow-up step. The value is a plain
        /// string, so every assignment and comparison must use the same spelling: LoadProgressData,
        /// ReadyToSelectLevel, ShowFinalResultPanel, ShowFinalBossDialogue, ResetUserData or
        /// SaveRoomDialogueCompleted.
        /// </summary>
        private string nextActionAfterResponse = "none";
        private JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();

        [Inject]
        public SceneStateLevelSelection
        (
            Settings settings,
            LoginManager loginManager,
            ContentManager contentManager,
            LevelManager levelManager,
            TaskSelectionUI taskSelectionUI,
            PlayManager playManager,
            DialogueUI dialogueUI,
            DialogueManager dialogueManager,
            MentorSelectUI mentorSelectUI,
            MentorManager mentorManager,
            PlayerGUI playerGUI,
            LevelSelectionPanel levelSelectionPanel,
            FinalResultPanel finalResultPanel,
            ConfirmPanel confirmPanel,
            AvatarPanel avatarPanel
        )
        {
            this.settings = settings;
            this.loginManager = loginManager;
            this.contentManager = contentManager;
            this.levelManager = levelManager;
            this.taskSelectionUI = taskSelectionUI;
            this.playManager = playManager;
            this.dialogueUI = dialogueUI;
            this.dialogueManager = dialogueManager;
            this.mentorSelectUI = mentorSelectUI;
            this.mentorManager = mentorManager;
            this.playerGUI = playerGUI;
            this.levelSelectionPanel = levelSelectionPanel;
            this.finalResultPanel = finalResultPanel;
            this.confirmPanel = confirmPanel;
            this.avatarPanel = avatarPanel;

            //Set state type
            SetStateType(SceneStateType.levelSelection);
        }

        public override void OnStateEnter()
        {
            //Switch game state to menu
            stateManager.SwitchState(GameState.menu);
            // Local saves apply only when offline mode and local saving are both on; online
            // progress is never written to disk here. Both flags are read again on every state
            // entry.
            useLocalSaves = commManager.settings.offlineMode && commManager.settings.localSaveData;

            //Json serialzer settings
            jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;

            //Comm Manager is in offline mode
            if (commManager.settings.offlineMode)
            {
                //Load local data from _Data folder
                GetDataOffline();
                // In offline mode no web call is made, so nextActionAfterResponse is not used on
                // this path.
                return;
            }

            //Get UserCustomData
            GetCustomUserData();
        }

        //Offline mode is active, show home screen
        private void GetDataOffline()
        {
            //Load local data from file in _Data folder
            loginManager.LoadActiveUserData(false);

            //No selected Avatar, show avatar panel
            if (loginManager.activeUserData.userCustomData.avatarId == -1)
            {
                // The avatar panel is shown offline as well. Progress loading continues in
                // AvatarSelected.
                ShowAvatarPanel(true);
                return;
            }

            //Load progress data
            LoadProgressDataOffLine();
        }

        //Offline mode is active, Load progress data
        private void LoadProgressDataOffLine()
        {
            //Show home ui
            ReadyToShowHome();
        }

        //Request User Custom Data
        private void GetCustomUserData()
        {
            //Next action after response
            nextActionAfterResponse = "LoadProgressData";

            //Do connection attempt
            ConnectionAttempt(GetCustomUserDataAttempt);
        }

        //Request User Custom Data attempt
        private void GetCustomUserDataAttempt()
        {
            //Set callback description
            currentCallDescription = "GET_UserCustomData";

            //Request instance of UserCustomData from server
            commManager.GetCall(currentCallDescription, this, userDataManager.ReturnAccessToken());     
        }

        //Web call result
        public override void WebCallResult(WebCallResult webCallResult)
        {
            // WebCallHasBadResponse can return false and still set errorMessage. The
            // GET_UserCustomData branch relies on that, treating a readable error as "no data
            // yet".
            string errorMessage = null;
            //Check if base result has error
            if (WebCallHasBadResponse(webCallResult, out serverResponseError, out errorMessage))
            {
                // A bad response stops the flow here, so nextActionAfterResponse keeps its value
                // for when the call is retried.
                return;
            }

            //GET_UserCustomData
            if (currentCallDescription == "GET_UserCustomData")
            {
                //Error message exists
                if (errorMessage != null)
                {
                    //Init userCustomData on the server
                    PostUserCustomDataAttempt();
                    // When the server reports no custom data, the data is posted straight from
                    // activeUserData without loading the dummy file first.
                    // InitUserCustomDataOnline is the path that loads that file.
                    return;
                }

                //Get instance root of UserCustomData
                RootUserCustomData rootUserCustomData = new RootUserCustomData();

                //Check import result
                CallResult(rootUserCustomData, (RootUserCustomData rootUserCustomData, ServerResponseError serverResponseError) =>
                {
                    //Import userCustomData from model
                    GetUserCustomDataResult(rootUserCustomData.userCustomData, serverResponseError);

                }, webCallResult, out errorMessage);
                // Each branch returns so that one result is handled only once, even though the
                // callback may change currentCallDescription.
                return;
            }

            //POST_UserCustomData
            if (currentCallDescription == "POST_UserCustomData")
            {
                //Get instance root of UserCustomData
                RootUserCustomData rootUserCustomData = new RootUserCustomData();

                //Check import result
                CallResult(rootUserCustomData, (RootUserCustomData rootUserCustomData, ServerResponseError serverResponseError) =>
                {
                    //Import userCustomData from model
                    GetUserCustomDataResult(rootUserCustomData.userCustomData, serverResponseError);

                }, webCallResult, out errorMessage);
                // The POST response is routed through the same handler as GET, so
                // nextActionAfterResponse decides what happens after a save as well as after a
                // load.
                return;
            }

            //GET_ProgressData or POST_ProgressData
            if (currentCallDescription == "GET_ProgressData" || currentCallDescription == "POST_ProgressData")
            {
                //Get instance root of Progress Data
                RootProgressData rootProgressData = new RootProgressData();

                //Check import result
                CallResult(rootProgressData, (RootProgressData rootProgressData, ServerResponseError serverResponseError) =>
                {
                    //Import progressData from model
                    GetProgressDataResult(rootProgressData.progressData, serverResponseError);
                }, webCallResult, out errorMessage);
                // GET and POST progress results share one handler, and nextActionAfterResponse
                // tells the two apart.
                return;
            }

            // This is reached only if currentCallDescription was set to a name that none of the
            // branches above handles.
            Debug.LogWarning("Unknown callback Description: " + currentCallDescription);
        }

        //Get custom user data (after user login)
        public void GetUserCustomDataResult(UserCustomData userCustomData, ServerResponseError serverResponseError = null)
        {
            //Is user customData empty or null
            if (userCustomData == null || ((userCustomData != null) && Tools.IsNullOrEmpty(userCustomData.gameStatus)))
            {
                // A missing record and one with an empty gameStatus are both treated as a new
                // user, and both trigger a fresh init on the server.
                Debug.LogWarning("No UserCustomData");

                //Init new userCustomData data on server
                InitUserCustomDataOnline();
                return;
            }

            //Init container for user custom data
            RootUserCustomData rootUserCustomData = new RootUserCustomData(userCustomData);

            //Show UserData
            if (settings.debugOn)
            {
                Debug.Log("Loaded UserCustomData:\n" + JsonConvert.SerializeObject(rootUserCustomData.userCustomData, Formatting.Indented));
            }

            //Root User Data is set
            if (rootUserCustomData.userCustomData != null)
            {
                //Save in LoginManager
                loginManager.activeUserData.userCustomData = rootUserCustomData.userCustomData;

                //Hide connecting panel
                ShowConnectingPanel(false);

                //Show next action
                if (settings.debugOn)
                {
                    Debug.Log("Next Action after Response: " + nextActionAfterResponse);
                }

                //Load progress data
                if (nextActionAfterResponse == "LoadProgressData")
                {
                    //Check if user has avatar - new user
                    bool selectAvatar = false;
                    // An avatarId of -1 marks a user who has not picked an avatar. Progress
                    // loading is skipped until AvatarSelected posts the choice.
                    if (loginManager.activeUserData.userCustomData.avatarId == -1)
                    {
                        selectAvatar = true;
                    }

                    //Show Avatar panel
                    ShowAvatarPanel(selectAvatar);

                    //Select avatar
                    if (selectAvatar)
                    {
                        if (settings.debugOn)
                        {
                            Debug.Log("Missing AvatarId - Select avatar");
                        }                   
                        // The flow resumes through the settings.avatarSelected player event, not
                        // here.
                        return;
                    }
                    //Load progress data
                    LoadProgressData();
                    
                }

                //Ready to select level or reset user data
                else if (nextActionAfterResponse == "ReadyToSelectLevel")
                {
                    ReadyToSelectLevel(true);
                }

                //Final
                else if (nextActionAfterResponse == "ShowFinalResultPanel")
                {
                    ShowFinalResultPanel();
                }
                else if (nextActionAfterResponse == "ShowFinalBossDialogue")
                {
                    ShowFinalBossDialogue();
                }

                //Reset User Data
                else if (nextActionAfterResponse == "ResetUserData")
                {
                    // On reset, the user data is posted first and the progress data second.
                    // GetProgressDataResult then finishes the reset through
                    // ResetUserDataCompleted.
                    ConnectionAttempt(PostProgressDataAttempt);
                }
            }
        }

        //Initialize UserCustomData on the server for the first time
        private void InitUserCustomDataOnline()
        {
            //Initialize new user data to server
            Debug.LogWarning("Initialize new userCustomData");

            //New container
            RootUserCustomData rootUser = new RootUserCustomData();

            //Init from dummy json, force reset - get UserData and ProgressData
            rootUser = Tools.LoadDataModelFromJsonFile<RootUserCustomData>(rootUser, userDataManager.ReturnDummyJsonpath("userCustomData"), settings.debugOn, true);

            //Save data
            userDataManager.SetUserCustomData(rootUser.userCustomData);

            //Save user custom data to manager
            loginManager.activeUserData.userCustomData = userDataManager.playerData.GetUserCustomData();

            //Post complete progress data
            ConnectionAttempt(PostUserCustomDataAttempt);
        }

        //Post user custom data on the server for the first time
        private void PostUserCustomDataAttempt()
        {
            //New container
            RootUserCustomData userData = new RootUserCustomData(loginManager.activeUserData.userCustomData);

            //Set callback description
            currentCallDescription = "POST_UserCustomData";

            //Post user custom data to server
            commManager.PostCall<RootUserCustomData>(currentCallDescription, userData, this, userDataManager.ReturnAccessToken());
        }

        //Activate AvatarPanel
        public void ShowAvatarPanel(bool enable)
        {
            //Create avatar items
            if (enable && avatarPanel.avatarItems.Any() == false)
            {
                // Avatar items are created only once. Later calls reuse the existing list and only
                // toggle visibility.
                avatarPanel.CreateAvatars(avatarManager.ReturnAvatarItems(), true);
            }
            avatarPanel.Show(enable);        
        }

        //Avatar selected
        private void AvatarSelected()
        {
            //Update user data
            loginManager.UpdateUserAvatar(avatarPanel.selectedAvatar, useLocalSaves);
            
            //Comm Manager is in offline mode
            if (commManager.settings.offlineMode)
            {               
                //Load progress data
                LoadProgressDataOffLine();
                return;
            }

            //Post user avatar to server
            ConnectionAttempt(PostUserCustomDataAttempt);
        }      

        //Load users progress data
        private void LoadProgressData()
        {
            //Get progress data from server - if none init
            ConnectionAttempt(GetProgressDataAttempt);
        }

        //attempt to load user progress
        private void GetProgressDataAttempt()
        {
            //Set callback description
            currentCallDescription = "GET_ProgressData";

            //Request progress data from server            
            commManager.GetCall(currentCallDescription, this, userDataManager.ReturnAccessToken());           
        }

        //Get progress data result
        public void GetProgressDataResult(ProgressData progressData, ServerResponseError serverResponseError)
        {
            //Is progress data is not null and has nodes
            if (progressData != null && progressData.nodes.Any())
            {
                //Save in LoginManager
                loginManager.activeUserData.progressData = progressData;

                //Show next action after call
                if (settings.debugOn)
                {
                    Debug.Log("Next Action after Response: " + nextActionAfterResponse);
                }

                //Ready to show home
                if (nextActionAfterResponse == "LoadProgressData")
                {
                    // A progress result with at least one node counts as valid. Without nodes,
                    // fresh progress is initialised from the dummy file.
                    ReadyToShowHome();
                }

                //Save last dialogue completed
                else if (nextActionAfterResponse == "SaveRoomDialogueCompleted")
                {
                    // After saving dialogue progress, only the connecting panel is hidden, because
                    // the task panel is already open.
                    ShowConnectingPanel(false);
                }

                //Reset UserData
                else if (nextActionAfterResponse == "ResetUserData")
                {
                    // For ResetUserData, the reset completes only after the progress POST returns
                    // valid nodes.
                    ResetUserDataCompleted();
                }
                return;
            }

            //No progress data, Initialize on server
            Debug.LogWarning("No progressData, Initializing new");

            //Init progress data on server
            InitProgressDataOnline();
        }

        //Initialize new progress data on server
        private void InitProgressDataOnline()
        {
            //New container
            RootProgressData rootProgressData = new RootProgressData();

            //Init from dummy json, force reset - get UserData and ProgressData
            rootProgressData = Tools.LoadDataModelFromJsonFile<RootProgressData>(rootProgressData, userDataManager.ReturnDummyJsonpath("progressData"), settings.debugOn, true);

            //Save data
            userDataManager.playerData.SetProgressData(rootProgressData.progressData);

            //Save progress data to manager
            loginManager.activeUserData.progressData = userDataManager.playerData.GetProgressData();

            //Post complete progress data
            ConnectionAttempt(PostProgressDataAttempt);
        }

        //Post progress data on server        
        private void PostProgressDataAttempt()
        {
            //New container
            RootProgressData rootProgressData = new RootProgressData(loginManager.activeUserData.progressData);

            //Set callback description
            currentCallDescription = "POST_ProgressData";

            //Post progress data to server
            commManager.PostCall<RootProgressData>(currentCallDescription, rootProgressData, this, userDataManager.ReturnAccessToken());
        }

        //Ready to Show Home UI
        private void ReadyToShowHome()
        {
            //Hide connecting panel
            ShowConnectingPanel(false);

            //Show intro dialogue
            if (gameManager.settings.showIntro && loginManager.activeUserData.userCustomData.showIntro)
            {
                // The intro plays only when both the global setting and the user's own flag allow
                // it. IntroCompleted clears the user flag so the intro is not shown again.
                ShowIntroDialogue();
                return;
            }

            //Mentor Selection
            ShowMentorSelection(false);
        }

        //Show intro dialogue
        private void ShowIntroDialogue()
        {
            if (settings.debugOn)
            {
                Debug.Log("Show Intro dialogue");
            }
            // The skip argument of the completion callback is ignored, so a skipped intro still
            // clears showIntro.
            dialogueUI.CreateDialogue("intro-man", new NextAction(IntroCompleted, false), true, false, true, true);
        }

        //Intro dialogue is done
        public void IntroCompleted(bool skip)
        {
            //Update user property in UserData
            loginManager.UpdateShowIntroStatus(false, useLocalSaves);

            //Mentor Selection
            ShowMentorSelection(true);
        }

        //Show mentor selection
        public void ShowMentorSelection(bool introCompleted)
        {
            //Show mentor selection process
            if (gameManager.settings.showMentorSelect)
            {
                //Check if Player already selected a mentor
                if (!loginManager.HasMentor())
                {
                    //Prepare ui and show mentors for selection
                    mentorSelectUI.PrepareAndShow(new NextAction(MentorSelectCompleted, true));
                    // Mentor selection continues in MentorSelectCompleted, which posts the choice
                    // when online.
                    return;
                }

                //Select same mentor
                mentorManager.SelectMentor(loginManager.ReturnMentorName());

                //Ready to select level
                ReadyToSelectLevel(false);
            }

            //Mentor Selection is not shown
            else
            {
                //This is first time Player plays, select the first mentor in the list
                if (!loginManager.HasMentor())
                {
                    // Passing null lets MentorManager choose its default mentor for a first-time
                    // player.
                    mentorManager.SelectMentor(null);
                }

                //Ready to select level
                ReadyToSelectLevel(false);
            }
        }

        //User has selected a new mentor
        private void MentorSelectCompleted(bool newMentor)
        {
            //Save selected mentor name
            loginManager.UpdateMentorName(mentorManager.ReturnCurrentMentorSet().name, useLocalSaves);

            //Comm Manager is in offline mode
            if (commManager.settings.offlineMode)
            {
                //Ready to select level
                ReadyToSelectLevel(true);
                // Offline there is no server call, so nextActionAfterResponse is left unchanged.
                return;
            }

            //Post user custom data to server
            nextActionAfterResponse = "ReadyToSelectLevel";
            // The response brings the flow back to ReadyToSelectLevel through
            // GetUserCustomDataResult.
            ConnectionAttempt(PostUserCustomDataAttempt);
        }

        //Ready to select level from level selection
        private void ReadyToSelectLevel(bool selectedMentor)
        {
            //Hide connecting panel
            ShowConnectingPanel(false);

            //Load task sets        
            contentManager.LoadTaskSets();

            //Mute - Set audio
            CheckMusic(settings.musicClipName);

            //Enable level selection panel
            ShowLevelSelectionPanel();
        }

        //Show level selection panel
        private void ShowLevelSelectionPanel()
        {
            //Show panel
            levelSelectionPanel.Show(true);

            //Update Score in UserCustomData
            loginManager.UpdateScore(useLocalSaves);

            //All units completed and online, post final results
            if (loginManager.AllUnitsCompleted(loginManager.activeUserData) && finalResultPanel.UpdateResults(loginManager.activeUserData) && !commManager.settings.offlineMode)
            {
                //Post user data to server
                nextActionAfterResponse = "ReadyToSelectLevel";
                // When all units are completed, the final results are posted before the GUI is
                // built. The response calls ReadyToSelectLevel again, which re-enters this method,
                // and the rest of this method runs only on that second pass.
                ConnectionAttempt(PostUserCustomDataAttempt);
                return;
            }

            //Update Player GUI
            UpdatePlayerGUI();

            //Init unit collider settings
            levelManager.Init();

            //Update Level Selection
            UpdateLevelSelectionSceneStatus();

            //A level (task set) is currently played, open unit selection panel
            if (playManager.currentUnit != null)
            {
                //Regular scene
                if (playManager.currentUnit.settings.categoryId != levelManager.settings.specialCategoryId)
                {
                    // Reopening the room the player just left avoids sending them back to the map
                    // after a play session.
                    OpenSelectedUnit(playManager.currentUnit);
                    return;
                }

                //Final room - select last progress and enter boss game directly
                List<string> bossUnitStates = new List<string>();
                bossUnitStates.Add(UnitStatus.unlock.ToString());
                bossUnitStates.Add(UnitStatus.completed.ToString());
                bossUnitStates.Add(UnitStatus.completedPerfect.ToString());

                // The boss game opens only when the saved task state is unlock, completed or
                // completedPerfect. Any other state, including incomplete, leaves the player on
                // the level selection screen.
                if (bossUnitStates.Contains(playManager.currentTaskSavedData.gameState))
                {
                    OpenFinalRoom(playManager.currentUnit);
                }                
            }
        }

        //Update all Level Selection Scene status
        public void UpdateLevelSelectionSceneStatus()
        {
            //Update Score UI
            playerGUI.UpdateScore(loginManager.ReturnScoreTxt());

            //Update level units according to UserData
            levelManager.UpdateUnits(loginManager.activeUserData);

            //Check Final Results Button
            CheckFinalResultButton();
        }

        //Update player GUI UI
        public void UpdatePlayerGUI()
        {
            //Update player GUI
            playerGUI.UpdateGUI
            (
                loginManager.ReturnActiveUserName(),
                avatarManager.ReturnCurrentAvatarSprite(),
                localization.Txt(mentorManager.ReturnCurrentMentorSet().nameLocaleKey),
                mentorManager.ReturnCurrentMentorSet().dialogueSprite                
            );
        }

        //Check final result button
        private void CheckFinalResultButton()
        {
            // The final results button appears only when gameStatus matches GameStatus.completed.
            levelSelectionPanel.finalResultsButton.gameObject.SetActive(loginManager.activeUserData.userCustomData.gameStatus == GameStatus.completed.ToString());
        }

        //Unit button clicked, show task unit ui
        public void UnitButtonClicked(Unit unit)
        {
            //Show selected room
            if (settings.debugOn)
            {
                Debug.Log("Clicked Room: " + localization.Txt(levelManager.settings.ReturnUnitLocaleKey(unit.settings)) + ", level: " + unit.settings.level);
            }

            //Play sound
            menuManager.PlayDefaultUIButtonSound();

            //Normal selection
            if (unit.settings.categoryId != levelManager.settings.specialCategoryId)
            {
                OpenSelectedUnit(unit);
                return;
            }

            //Open Final Room
            OpenFinalRoom(unit);          
        }

        //Open selected unit
        private void OpenSelectedUnit(Unit unit)
        {
            //Load content data
            LoadContentData(unit);

            //Open Task Selection panel
            OpenTaskSelectionPanel(unit);

            //Check if game has show unit start dialogue
            CheckDialogue(unit);
        }

        //Load content data
        private void LoadContentData(Unit unit)
        {
            //load Content Data - new modular challenge set approach
            if (contentManager.GetTasks(unit.settings.categoryId, unit.settings.level) != null)
            {
                //Reset values
                gameManager.ResetValues();
                return;
            }

            // The failure is only logged. The task panel still opens for the unit afterwards.
            Debug.LogWarning("Error loading content categoryId: " + unit.settings.categoryId + ", level: " + unit.settings.level);
        }

        //Open task selection panel        
        private void OpenTaskSelectionPanel(Unit unit)
        {
            //Save current unit
            playManager.currentUnit = unit;

            //Show Task selection panel
            taskSelectionUI.OpenTaskSelectionUI(unit, loginManager.activeUserData.progressData.ReturnNodeById(unit.settings.unitId));
        }

        //Open selected unit, check if dialogue should be played
        private void CheckDialogue(Unit unit)
        {
            //Get Unit UserData
            NodeProgress nodeProgress = loginManager.activeUserData.progressData.ReturnNodeById(unit.settings.unitId);

            //Unit progress not found
            if (nodeProgress == null)
            {
                // Without a node the intro and completed dialogues are skipped, but the task panel
                // is still opened by the caller.
                Debug.LogWarning("UnitSavedData for UnitId: " + unit.settings.unitId + " not found");
                return;
            }

            //Intro dialogue
            if (nodeProgress.nodeState == UnitStatus.unlock.ToString())
            {
                //Start unit dialogue        
                dialogueUI.CreateDialogueSet(dialogueManager.ReturnUnitIntroDialogueSet(unit.settings.unitId.ToString(), mentorManager.ReturnCurrentMentorSet().name), null, false, true, true, true);

                //Set Room State to incomplete
                nodeProgress.nodeState = UnitStatus.incomplete.ToString();

                //Comm Manager is in offline mode
                if (commManager.settings.offlineMode)
                {
                    //Save intro done to local file
                    if (useLocalSaves)
                    {
                        // The state change from unlock to incomplete is saved at once, so the
                        // intro dialogue is not played again on the next visit.
                        loginManager.SaveActiveUserDataLocally();
                    }
                       
                    return;
                }
                    
                //Post node progress        
                nextActionAfterResponse = "SaveRoomDialogueCompleted";
                // The attempt counter is reset so this save gets the full retry allowance,
                // whatever earlier calls used.
                callAttempts = 0;
                ConnectionAttempt(PostProgressDataAttempt);
            }

            //Completed dialogue
            else if (nodeProgress.nodeState == UnitStatus.completed.ToString())
            {
                //Start unit completed dialogue
                dialogueUI.CreateDialogueSet(dialogueManager.ReturnUnitCompletedDialogueSet(unit.settings.unitId.ToString(), nodeProgress.bonusType, mentorManager.ReturnCurrentMentorSet().name), new NextAction(RoomCompleted, false), false, true, true, true);
            }
        }

        //Unit is completed
        private void RoomCompleted(bool showRoom)
        {
            //Update Score and Unit states
            UpdateLevelSelectionSceneStatus();

            //Show task panel
            taskSelectionUI.ShowPanel(showRoom);
        }

        //Play selected task
        private void PlaySelectedTask()
        {
            //Hide Level Selection objects
            taskSelectionUI.ShowPanel(false);
            levelSelectionPanel.Show(false);

            //Teleport to play scene        
            ChangeSceneState(SceneStateType.play);
        }

        //Open Final Room
        private void OpenFinalRoom(Unit unit)
        {
            //Get Unit UserData
            NodeProgress nodeProgress = loginManager.activeUserData.progressData.ReturnNodeById(unit.settings.unitId);

            //Get lesson progress
            LessonProgress lessonProgress = nodeProgress.ReturnLessonById(nodeProgress.lessons[0].lessonId);

            //Final results
            if (nodeProgress.nodeState == UnitStatus.unlock.ToString() || nodeProgress.nodeState == UnitStatus.incomplete.ToString())
            {
                //Load last tasks
                LoadContentData(unit);

                //Save current unit and progress
                playManager.currentUnit = unit;
                // The first lesson's progress is stored so that, after returning from play,
                // ShowLevelSelectionPanel can check its gameState.
                playManager.currentTaskSavedData = lessonProgress;

                //Start final dialogue
                dialogueUI.CreateDialogue("final-intro-mentor", new NextAction(ShowFinalRoomBossIntroDialogue, true), false, false, true, true);
                // This chain runs the mentor intro, then the boss intro, then the play scene.
                return;
            }

            //Update results
            finalResultPanel.UpdateResults(loginManager.activeUserData);
            // The final room is completed, so only the closing boss dialogue is shown.
            ShowFinalBossDialogue();
        }

        //Show final final boss talk dialogue
        private void ShowFinalRoomBossIntroDialogue(bool next)
        {
            //Start final dialogue
            dialogueUI.CreateDialogue("final-intro-boss", new NextAction(ShowFinalTask, true), false, true, false, true);
        }

        //Show final task
        private void ShowFinalTask(bool next)
        {            
            ChangeSceneState(SceneStateType.play);
        }

        //Show final boss dialogue when game is completed
        private void ShowFinalBossDialogue()
        {
            //Hide level selection, show final boss dialogue - true, fnish game
            finalResultPanel.ShowBoss(false);
        }

        //Final completed, Show button clicked
        private void FinalResultButtonClicked()
        {
            //Update all final results
            finalResultPanel.UpdateResults(loginManager.activeUserData);

            //Show final results panel
            ShowFinalResultPanel();
        }

        //Show final results panel
        private void ShowFinalResultPanel()
        {
            //Show panel
            finalResultPanel.ShowPanel();
        }

        //Reset Button clicked
        private void ResetButtonClicked()
        {
            //Prepare confirm panel
            confirmPanel.Init(
                messageTxt: localization.Txt(settings.titleLocaleKey),
                confirmButtonTxt: localization.Txt(settings.confirmLocaleKey),
                cancelButtonTxt: localization.Txt(settings.cancelLocaleKey),
                new Action(ConfirmReset)
            );

            //Show panel
            confirmPanel.Show(true);

        }

        //Confirm Reset user data
        private void ConfirmReset()
        {
            //Remove current unit and game progress values
            playManager.currentUnit = null;
            // The current unit is cleared before the reset so ShowLevelSelectionPanel will not
            // reopen a room from the old progress.
            playManager.currentTaskSavedData = null;

            //Reset userdata in LoginManager
            loginManager.ResetUserData(false, false);

            //Reset comm manager is in offline mode
            if (commManager.settings.offlineMode)
            {
                //Save local data
                if (commManager.settings.localSaveData)
                {
                    loginManager.SaveActiveUserDataLocally();
                }

                //Complete call
                ResetUserDataCompleted();

            }
            else
            {
                //Post user custom data to server - go to level selection
                nextActionAfterResponse = "ResetUserData";
                // The attempt counter is reset so the reset post gets the full retry allowance.
                callAttempts = 0;
                ConnectionAttempt(PostUserCustomDataAttempt);
            }

            //Return to menu - stop music
            playManager.ReturnToMenu();
        }

        //Call after reset progress data was called (server)
        private void ResetUserDataCompleted()
        {
            finalResultPanel.Show(false);
            playManager.currentUnit = null;
            playManager.currentTaskSavedData = null;
            // This runs after the server confirms the reset. Offline it runs right after the local
            // save, before the ReturnToMenu call in ConfirmReset.
            playManager.ReturnToMenu();
        }
        //Back to Menu scene
        private void BackButtonClicked()
        {
            //Remove current unit and game progress values
            playManager.currentUnit = null;

            //Teleport to menu scene        
            ChangeSceneState(SceneStateType.menu);
        }

        //Leave state
        public override void OnStateExit(SceneStateType newState)
        {
            //Base
            base.OnStateExit(newState);

            //Hide Level Selection objects
            levelSelectionPanel.Show(false);
        }

        //Capture scene specific settings
        public override void PlayerEvent(string description, params object[] values)
        {
            //Invoke base, handle SceneReady
            base.PlayerEvent(description, values);

            if (settings.debugOn)
            {
                DebugEvent("PlayerEvent:", description, values);
            }

            //Unit selected
            if (description.Equals("UnitClicked"))
            {
                 //Check values parameter and open unit
                if (values[0].GetType() == typeof(Unit))
                {
                    // A value of another type is ignored without a warning. values[0] must exist,
                    // or the index throws.
                    UnitButtonClicked(values[0] as Unit);
                }
                return;
            }

            //Avatar selected
            if (description == settings.avatarSelected)
            {
                AvatarSelected();
                return;
            }

            //Load task
            if (description.Equals("PlaySelectedTask"))
            {
                PlaySelectedTask();
                return;
            }

            //Returned to level selection
            if (description.Equals("ReturnToLevelSelect"))
            {
                UpdateLevelSelectionSceneStatus();
                return;
            }

            //Show final results panel
            if (description == settings.finalResultButton)
            {
                FinalResultButtonClicked();
                return;
            }

            //Reset button clicked, show confirm panel
            if (description == settings.resetButton)
            {
                ResetButtonClicked();
                return;
            }

            //Reset user data
            if (description == settings.resetUserData)
            {
                // The reset-data event also goes through the confirm panel, so progress is never
                // wiped without the player confirming.
                ResetButtonClicked();
                return;
            }

            //Back button clicked
            if (description == settings.backButton)
            {
                BackButtonClicked();
                return;
            }

            //Retry call button
            if (description == retryCallButtonEvent)
            {
                RetryCallButtonClicked(); 
                return;
            }

            //Logout call button
            if (description == logoutCallButtonEvent)
            {
                LogoutCallButtonClicked();
                return;
            }

            // Events handled only by the base class still land here and log this warning.
            Debug.LogWarning("Missing PlayerEvent: " + description);
        }

        [Serializable]
        new public class Settings : BaseSettings
        {
            public string musicClipName;
            public string avatarSelected;
            public string backButton;
            public string finalResultButton;
            public string resetButton;
            public string resetUserData;

            [Header("Confirm Reset panel locale keys")]
            public string titleLocaleKey;
            public string confirmLocaleKey;
            public string cancelLocaleKey;
        }
    }
}
