/*
 * Runs the results step after a task. On entry it switches the game state to menu, starts the
 * configured music, shows the current task and score, then saves. Offline the save is local, and
 * only if local saving is enabled. Online it posts progress, and only after that succeeds does it
 * post the custom data and mark the save done. currentCallDescription tells WebCallResult which
 * post answered. Leaving hides both panels, clears the task and hides the play panel.
 */
using System;
using Template.Helpers;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    #region Scene Setup - class SceneStateResults : SceneStateAny
    /// <summary>
    /// Results state, entered over the play panel when a task ends completed: shows the task's
    /// result, stores the progress TaskManager has just updated (local save, or the server when
    /// online) and returns to level selection on the player's event.
    /// </summary>
    public class SceneStateResults : SceneStateAny
    {
        [Serializable]
        public class Settings : BaseSettings
        {
            public string musicClipName;
            public string continueButton;
        }

        private Settings settings;
        private LoginManager loginManager;
        private PlayManager playManager;
        private TaskManager taskManager;
        private ResultPanel resultPanel;
        private SavePanel savePanel;

        [Inject]
        public SceneStateResults(Settings settings, LoginManager loginManager, PlayManager playManager, TaskManager taskManager,
            ResultPanel resultPanel, SavePanel savePanel)
        {
            this.settings = settings;
            this.loginManager = loginManager;
            this.playManager = playManager;
            this.taskManager = taskManager;
            this.resultPanel = resultPanel;
            this.savePanel = savePanel;

            SetStateType(SceneStateType.results);
        }

        public override void OnStateEnter()
        {
            stateManager.SwitchState(GameState.menu);
            CheckMusic(settings.musicClipName);
            resultPanel.ShowResults(taskManager.currentTask, taskManager.currentTaskScore);
            SaveProgress();
        }

        private void SaveProgress()
        {
            savePanel.ShowSaving();
            if (commManager.settings.offlineMode)
            {
                if (commManager.settings.localSaveData)
                    loginManager.SaveActiveUserDataLocally();
                // Offline, the panel reports saved even when localSaveData is off and nothing was
                // written.
                savePanel.ShowSaved();
                return;
            }
            // callAttempts starts at zero for each save as ConnectionAttempt is handed the first
            // post; the later custom-data post goes through ConnectionAttempt without a reset.
            callAttempts = 0;
            ConnectionAttempt(PostProgressDataAttempt);
        }

        private void PostProgressDataAttempt()
        {
            currentCallDescription = "POST_ProgressData";
            // The progress is wrapped in RootProgressData and sent with the access token; the
            // answer comes to WebCallResult, which matches it by the description set just above.
            commManager.PostCall(currentCallDescription, new RootProgressData(loginManager.activeUserData.progressData), this, userDataManager.ReturnAccessToken());
        }

        private void PostUserCustomDataAttempt()
        {
            currentCallDescription = "POST_UserCustomData";
            commManager.PostCall(currentCallDescription, new RootUserCustomData(loginManager.activeUserData.userCustomData), this, userDataManager.ReturnAccessToken());
        }

        public override void WebCallResult(WebCallResult webCallResult)
        {
            string debugError;
            // A bad response ends handling here, so neither post's follow-up runs and the save
            // panel keeps its saving text.
            if (WebCallHasBadResponse(webCallResult, out serverResponseError, out debugError))
                return;

            if (currentCallDescription == "POST_ProgressData")
            {
                // The returned progress is not read. A successful answer only chains the
                // custom-data post through ConnectionAttempt, so the two posts run in this order.
                CallResult(new RootProgressData(), (rootProgressData, error) => ConnectionAttempt(PostUserCustomDataAttempt), webCallResult, out debugError);
                return;
            }

            if (currentCallDescription == "POST_UserCustomData")
            {
                CallResult(new RootUserCustomData(), (rootUserCustomData, error) =>
                {
                    // Only the second post's answer completes the save: the connecting panel is
                    // hidden and the continue button appears.
                    ShowConnectingPanel(false);
                    savePanel.ShowSaved();
                }, webCallResult, out debugError);
                return;
            }

            Debug.LogWarning("Unknown callDescription: " + currentCallDescription);
        }

        public override void PlayerEvent(string description, params object[] values)
        {
            base.PlayerEvent(description, values);

            if (description == settings.continueButton)
                ChangeSceneState(SceneStateType.levelSelection);
            else if (description == retryCallButtonEvent)
                currentCallAction?.Invoke();
            else if (description == logoutCallButtonEvent)
                ExitApp();
        }

        public override void OnStateExit(SceneStateType newState)
        {
            base.OnStateExit(newState);
            resultPanel.Show(false);
            savePanel.Show(false);
            // The task is cleared only on exit, after the results panel read it on entry.
            taskManager.ClearCurrentTask();
            playManager.ShowPlayPanel(false);
        }
    }
    #endregion
}
