/*
 * Runs the main menu. On entry it sets the game to the menu state, closes any connecting panel,
 * hides the play panel, refreshes the shown player name, starts music and opens the main menu
 * panel. Button presses arrive as descriptions in PlayerEvent and are matched against the Settings
 * strings. Most lead to another scene state through ChangeSceneState, while logout and exit first
 * go through the confirm panel. The leaderboard comes either as dummy JSON offline or from a
 * server call through ConnectionAttempt, and in both cases the reply returns through
 * WebCallResult, routed by currentCallDescription.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Template.Helpers;
using Zenject;

namespace Template.PelroNor
{
    #region Scene Setup - class SceneStateMenu : SceneStateAny
    public class SceneStateMenu : SceneStateAny
    {
        /// <summary>
        /// Event descriptions for each menu button, plus locale keys for the logout and exit
        /// dialogs.
        /// </summary>
        [Serializable]
        public class Settings : BaseSettings
        {
            public string musicClipName;

            public string playButton;
            public string logoutButton;
            public string helpButton;
            public string optionsButton;
            public string leaderboardButton;
            public string exitButton;

            [Header("Confirm panel locale keys")]
            public string exitGameLocaleKey;
            public string logoutLocaleKey;
            public string confirmLocaleKey;
            public string cancelLocaleKey;
        }
        
        private Settings settings;
        private LoginManager loginManager;
        private PlayManager playManager;
        private LeaderboardPanel leaderboardPanel;
        private MainMenuPanel mainMenuPanel;
        private ConfirmPanel confirmPanel;
        private HelpPanel helpPanel;
        
        #region Construct
        [Inject]
        public SceneStateMenu(Settings settings, LoginManager loginManager, PlayManager playManager,
            LeaderboardPanel leaderboardPanel, MainMenuPanel mainMenuPanel, 
            ConfirmPanel confirmPanel, HelpPanel helpPanel)
        {
            this.settings = settings;
            this.loginManager = loginManager;
            this.playManager = playManager;
            this.leaderboardPanel = leaderboardPanel;
            this.mainMenuPanel = mainMenuPanel;
            this.confirmPanel = confirmPanel;
            this.helpPanel = helpPanel;
            
            SetStateType(SceneStateType.menu);
        }
        #endregion
        public override void OnStateEnter()
        {
            stateManager.SwitchState(GameState.menu);
            ShowConnectingPanel(false);

            // The play panel may still be visible when arriving from another state, so it is
            // hidden here.
            playManager.ShowPlayPanel(false);
            UpdateUsername();

            CheckMusic(settings.musicClipName);
            
            mainMenuPanel.Show(true);
        }

        public void UpdateUsername()
        {
            // Uses the active login user's name when the login manager is on, otherwise the
            // configured default name.
            var username = gameSettings.gameManagerSettings.useLoginManager 
                ? loginManager.ReturnActiveUserName() : gameSettings.gameManagerSettings.defaultUserName;
            mainMenuPanel.UpdatePlayerName(username);
            // Forces the canvases to update now, so the new name is laid out before the next frame
            // draws.
            Canvas.ForceUpdateCanvases();
        }

        #region Logout
        public void LogoutButtonClicked()
        {
            confirmPanel.Init(localization.Txt(settings.logoutLocaleKey),
                localization.Txt(settings.confirmLocaleKey),
                localization.Txt(settings.cancelLocaleKey),
                ConfirmLogout);
            confirmPanel.Show(true);
        }

        private void ConfirmLogout()
        {
            // Stored user data is cleared before returning to the login state.
            userDataManager.ResetData();

            ChangeSceneState(SceneStateType.login);
        }
        #endregion
        
        #region MainMenu Panel
        public void PlayButtonClicked()
        {
            ChangeSceneState(SceneStateType.levelSelection);
        }

        public void OptionsButtonClicked()
        {
            ChangeSceneState(SceneStateType.options);
        }

        private void HelpButtonClicked()
        {
            helpPanel.Show(true);
        }

        public void LeaderboardButtonClicked()
        {
            // Offline, the leaderboard comes from userDataManager's dummy JSON; the description is
            // set first so WebCallResult handles that reply like a server one.
            if (commManager.settings.offlineMode)
            {
                currentCallDescription = "GET_LeaderboardData";
                userDataManager.GetDummyJsonCall("leaderboardData", this);
            }
            else
                ConnectionAttempt(GetLeaderboardDataAttempt);
        }

        private void GetLeaderboardDataAttempt()
        {
            currentCallDescription = "GET_LeaderboardData";

            // The stored access token is sent along with the request.
            commManager.GetCall("GET_LeaderboardData", this, userDataManager.ReturnAccessToken());
        }

        public override void WebCallResult(WebCallResult webCallResult)
        {
            string tempMessage;
            if (WebCallHasBadResponse(webCallResult, out serverResponseError, out tempMessage))
                return;
            
            // Only leaderboard replies are expected here; after handling one the method returns,
            // so the unknown-description warning is skipped.
            if (currentCallDescription == "GET_LeaderboardData")
            {
                // we get a LeaderboardData.cs in return
                var rootLeaderboardData = new RootLeaderboardData();

                // The reply is parsed into a RootLeaderboardData wrapper, and only its
                // leaderboardData member is passed on.
                CallResult(rootLeaderboardData, (rootLeaderboardData, serverResponseError) =>
                {
                    GetLeaderboardDataResult(rootLeaderboardData.leaderboardData, serverResponseError);
                 }, webCallResult, out tempMessage);

                return;
            }
            
            Debug.LogWarning("Unknown callDescription: " + currentCallDescription);
        }

        public void GetLeaderboardDataResult(LeaderboardData leaderboardData, ServerResponseError serverResponseError = null)
        {
            // The panel is shown and the connecting panel closed only when data arrived; a null
            // result just logs a warning.
            if (leaderboardData != null)
            {
                ShowLeaderBoardPanel(leaderboardData);
                ShowConnectingPanel(false);
            }
            else
                Debug.LogWarning("No LeaderboardData");
        }

        private void ShowLeaderBoardPanel(LeaderboardData leaderboardData)
        {
            // Items are built from the data before the panel is made visible.
            leaderboardPanel.CreateItems(leaderboardData, true);
            leaderboardPanel.ShowPanel(true);
        }

        public void ExitButtonClicked()
        {
            confirmPanel.Init(localization.Txt(settings.exitGameLocaleKey),
                localization.Txt(settings.confirmLocaleKey),
                localization.Txt(settings.cancelLocaleKey),
                ConfirmExit);
            confirmPanel.Show(true);
        }

        public void ConfirmExit()
        {
            ExitApp();
        }
        #endregion

        public override void OnStateExit(SceneStateType newState)
        {
            base.OnStateExit(newState);

            mainMenuPanel.Show(false);
        }

        public override void PlayerEvent(string description, params object[] values)
        {
            if (settings.debugOn)
                Debug.Log(description + " menu event");
            
            // Descriptions are matched in order, and the first equal Settings string wins.
            if (description == settings.playButton)
            {
                PlayButtonClicked();
            }
            else if (description == settings.logoutButton)
            {
                LogoutButtonClicked();
            }
            else if (description == settings.helpButton)
            {
                HelpButtonClicked();
            }
            else if (description == settings.optionsButton)
            {
                OptionsButtonClicked();
            }
            else if (description == settings.leaderboardButton)
            {
                LeaderboardButtonClicked();
            }
            else if (description == settings.exitButton)
            {
                ExitButtonClicked();
            }
            else if (description == retryCallButtonEvent)
            {
                RetryCallButtonClicked();
            }
            else if (description == logoutCallButtonEvent)
            {
                LogoutButtonClicked();
            }
            else
                Debug.LogWarning("Missing PlatyerEvent: " + description);
        }
    }
    #endregion
}
