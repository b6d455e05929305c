/*
 * Drives the login screen. On entry it switches the game to the menu state, starts music, fills
 * the language panel and, if configured, loads the local user list. Once the logo event has
 * arrived, it chooses between auto-login, a fresh login form or going straight to the menu. A
 * login either picks a local user from the list, asks userDataManager for a dummy token offline,
 * or goes through ConnectionAttempt to post the identification for an access token, optionally
 * followed by a user-details request. Server replies come back through WebCallResult, which routes
 * them by currentCallDescription, so each request sets that field before its call. UI input
 * arrives as description strings through PlayerEvent and GenericEvent and is matched against the
 * Settings strings.
 */
using System;
using System.Linq;
using UnityEngine;
using Template.Helpers;
using Zenject;

namespace Template.PelroNor
{
    #region Scene Setup - class SceneStateLogin : SceneStateAny
    public class SceneStateLogin : SceneStateAny
    {
        /// <summary>
        /// Inspector-set values: the event description strings matched in GenericEvent and
        /// PlayerEvent, the music clip name, and the locale keys for the exit confirmation dialog.
        /// </summary>
        [System.Serializable]
        public class Settings : BaseSettings
        {
            /// <summary>
            /// When true, an online login that returned a token also requests the user's details
            /// before moving to the menu; when false it goes to the menu directly.
            /// </summary>
            public bool onLineCallUserDetails;

            public string musicClipName;

            /// <summary>
            /// Description of the GenericEvent that marks the logo sequence as finished; no login
            /// check runs before it arrives.
            /// </summary>
            public string logoCompleted;
            public string loginButton;
            public string languageButton;
            public string languageSelected;
            public string exitButton;
            public string avatarSelected;

            [Header("Confirm panel locale keys")]
            public string exitGameLocaleKey;
            public string confirmLocaleKey;
            public string cancelLocaleKey;
        }
        
        /// <summary>
        /// Built from the typed name and password in LoginButtonClicked and read by
        /// LoginUserAttempt, LoginUserResult and LoginOffline, so it must be set before any of
        /// those run.
        /// </summary>
        private Identification identification;
        /// <summary>
        /// Set by CheckLoginStatus when saved identification exists and the game is online; while
        /// true, LoginUser skips the token request and goes straight to the menu. ResetLogin clears
        /// it.
        /// </summary>
        private bool autoLogin;
        /// <summary>
        /// Stays true once the logo event has arrived, so later entries into this state check the
        /// login status at once instead of waiting.
        /// </summary>
        private bool logoCompleted;
        
        private Settings settings;
        private LoginManager loginManager;
        private NewUserPanel newUserPanel;
        private AvatarPanel avatarPanel;
        private UITabNavigator uiTabNavigator;
        private LoginOnlinePanel loginOnlinePanel;
        private LanguagePanel languagePanel;
        private ConfirmPanel confirmPanel;

        #region Construct
        [Inject]
        public SceneStateLogin(Settings settings, LoginManager loginManager, NewUserPanel newUserPanel,
            AvatarPanel avatarPanel, UITabNavigator uiTabNavigator, CommManager commManager,
            LoginOnlinePanel loginOnlinePanel, LanguagePanel languagePanel, ConfirmPanel confirmPanel)
        {
            this.settings = settings;
            this.loginManager = loginManager;
            this.newUserPanel = newUserPanel;
            this.avatarPanel = avatarPanel;
            this.uiTabNavigator = uiTabNavigator;
            this.commManager = commManager;
            this.loginOnlinePanel = loginOnlinePanel;
            this.languagePanel = languagePanel;
            this.confirmPanel = confirmPanel;

            // Registers this handler under the login type, which is how SceneStateManager finds it
            // when changing state.
            SetStateType(SceneStateType.login);
        }
        #endregion
        public override void OnStateEnter()
        {
            stateManager.SwitchState(GameState.menu);
            // Hides any connecting panel still open from the call that logged out.
            ShowConnectingPanel(false);
            CheckMusic(settings.musicClipName);
            
            // The language panel is refilled from the current localization list on every entry.
            languagePanel.Init(localization.languages);

            if (loginManager.settings.useUserList)
                InitUserList();

            // On the first entry the logo event has not arrived yet, so the check is deferred to
            // GenericEvent.
            if (logoCompleted) 
                CheckLoginStatus();
        }

        private void CheckLoginStatus()
        {
            // Saved identification leads to automatic login; without it the stored data is reset
            // and the login form is shown.
            if (userDataManager.HasPlayerIdentificationData())
            {
                if (commManager.settings.offlineMode)
                    AutoLogin();
                else
                {
                    // Marks the path as automatic, so LoginUser, reached directly or after the
                    // version check, moves to the menu instead of posting credentials.
                    autoLogin = true;
                    if (commManager.settings.ReturnSelectedServerSet().checkSafeVersion)
                        ConnectionAttempt(CheckVersionAttempt);
                    else
                        LoginUser();
                }
            }
            else
                ResetLogin();
        }

        private void AutoLogin()
        {
            ChangeSceneState(SceneStateType.menu);
        }

        private void CheckVersionAttempt()
        {
            // Set before the call so the reply is routed to the matching branch of WebCallResult.
            currentCallDescription = "GET_ClientSafeVersion";

            commManager.GetCall("GET_ClientSafeVersion", this);
        }

        public override void WebCallResult(WebCallResult webCallResult)
        {
            string tempMessage;
            // WebCallHasBadResponse fills serverResponseError and reports whether the reply is
            // unusable; when it is, nothing below runs.
            if (WebCallHasBadResponse(webCallResult, out serverResponseError, out tempMessage))
                return;

            if (currentCallDescription == "GET_ClientSafeVersion")
            {
            }
            else if (currentCallDescription == "POST_UserAccessToken")
            {
                // we get a TokenInfo.cs in return
                var tokenInfo = new TokenInfo();

                // The reply is parsed into the TokenInfo only when there is a response object with
                // an empty error text. Otherwise the connecting panel is closed and the unfilled
                // TokenInfo is passed on, so LoginUserResult can show serverResponseError and
                // re-enable the form.
                if (serverResponseError != null && serverResponseError.error.IsNullOrEmpty())
                    CallResult(tokenInfo, (tokenInfo, serverResponseError) =>
                    {
                        LoginUserResult(tokenInfo, serverResponseError);
                    }, webCallResult, out tempMessage);
                else
                {
                    ShowConnectingPanel(false);
                    LoginUserResult(tokenInfo, serverResponseError);
                }
            }
            else if (currentCallDescription == "GET_UserDetails")
            {
                // we get a UserDetails.cs in return
                var rootUserDetails = new RootUserDetails();

                // The reply is parsed into a RootUserDetails wrapper, and only its userDetails
                // member is handed on.
                CallResult(rootUserDetails, (rootUserDetails, serverResponseError) =>
                {
                    GetUserDetailsResult(rootUserDetails.userDetails, serverResponseError);
                 }, webCallResult, out tempMessage);
            }
            else
                Debug.LogWarning("Unknown callDescription: " + currentCallDescription);
        }
        
        #region Start
        private void LoginUser()
        {
            // On the automatic path the saved session is taken as valid and no token is requested.
            if (autoLogin)
            {
                AutoLogin();
                return;
            }
                
            ConnectionAttempt(LoginUserAttempt);
        }

        private void ResetLogin()
        {
            autoLogin = false;
            // Stored user data is cleared before the login form is shown, so nothing from an
            // earlier session carries over.
            userDataManager.ResetData();
            StartState();
        }

        public void StartState()
        {
            // Without the login manager there is no form to show, and the state moves to the menu
            // at once.
            if (gameSettings.gameManagerSettings.useLoginManager)
            {
                loginOnlinePanel.Show(true);
                // Tab-navigation order is rebuilt after the panel is shown, so the newly visible
                // fields are included.
                uiTabNavigator.SortSelectables();
            }
            else
                ChangeSceneState(SceneStateType.menu);
        }
        #endregion
        #region Onliner user list
        private void InitUserList()
        {
            loginManager.LoadUserList();
        }
        #endregion
        #region Avatar
        public void ShowAvatarPanel(bool enable)
        {
            // Avatars are built only the first time the panel opens with an empty list; later
            // openings reuse them.
            if (enable && avatarPanel.avatarItems.Any() == false)
                avatarPanel.CreateAvatars(avatarManager.ReturnAvatarItems(), true);
            
            avatarPanel.Show(enable);
        }

        private void AvatarSelected()
        {
            ShowAvatarPanel(false);
        }
        #endregion
        #region Login
        public void LoginButtonClicked()
        {
            // With a local user list, login needs no server: the selected user's data is loaded
            // and the menu opened, and an empty selection only logs a warning.
            if (loginManager.settings.useUserList)
            {
                if (!loginManager.ReturnActiveUserName().IsNullOrEmpty())
                {
                    loginManager.SaveActiveUserSelection();
                    // The selected user's own save file is the one loaded.
                    loginManager.SetActiveUser(loginManager.ReturnActiveUserName());
                    loginManager.LoadActiveUserData();
                    ChangeSceneState(SceneStateType.menu);
                }
                else
                    Debug.LogWarning("Missing selected User");
            }
            else
            {
                // Inputs stay locked while the attempt runs; LoginUserResult unlocks them on
                // failure.
                loginOnlinePanel.ActivateInputFields(false);
                identification = new Identification(loginOnlinePanel.ReturnPlayerName(), loginOnlinePanel.ReturnPlayerPassword());

                if (commManager.settings.offlineMode)
                {
                    // Set before the dummy token request so that its reply, like an online token
                    // reply, is handled by the token branch of WebCallResult.
                    currentCallDescription = "POST_UserAccessToken";
                    userDataManager.GetDummyAccessToken(identification, this);
                }
                else
                {
                    // Online, the form takes the same optional version-check route as auto-login;
                    // with autoLogin cleared, as ResetLogin leaves it, LoginUser then posts the
                    // credentials.
                    if (commManager.settings.ReturnSelectedServerSet().checkSafeVersion)
                        ConnectionAttempt(CheckVersionAttempt);
                    else
                        LoginUser();
                }
            }
        }

        private void LoginAttemptFailed()
        {
            loginOnlinePanel.ActivateInputFields(true);
            loginOnlinePanel.CheckLoginButtonInteraction();
        }
        #endregion
        #region Language
        private void LanguageButtonClicked()
        {
            languagePanel.Show(true);
            
            loginOnlinePanel.Show(false);
        }

        private void LanguageSelected()
        {
            // Update Localization class
            localization.SelectLocale(languagePanel.selectedLanguage.Key);
            
            // Save Language selection
            dataManager.settings.language = languagePanel.selectedLanguage.Key;
            
            loginOnlinePanel.Show(true);
            uiTabNavigator.SortSelectables();
        }
        #endregion
        #region Online User Login
        private void LoginUserAttempt()
        {
            // The identification is stored in playerData before the token request is posted.
            userDataManager.playerData.SetIdentification(identification);

            currentCallDescription = "POST_UserAccessToken";

            commManager.PostCall<Identification>("POST_UserAccessToken", identification, this);
        }

        public void LoginUserResult(TokenInfo tokenInfo, ServerResponseError serverResponseError = null)
        {
            // Success needs a non-null TokenInfo with a non-empty access token; anything else
            // shows the server error, if any, and hands the form back to the player.
            if (tokenInfo != null && tokenInfo.access_token.IsNullOrEmpty() == false)
            {
                // Takes the typed name as the active user; GetUserDetailsResult may later replace
                // it with the first name.
                loginManager.activeUsername = identification.username;

                if (commManager.settings.offlineMode)
                    LoginOffline();
                else
                    LoginOnLine(tokenInfo.access_token);
            }
            else
            {
                ShowServerResponseError(serverResponseError);
                
                loginOnlinePanel.ActivateInputFields(true);
                loginOnlinePanel.CheckLoginButtonInteraction();
            }
        }

        private void LoginOnLine(string accessToken)
        {
            // An empty token ends the session through LogoutPlayer instead of continuing.
            if (!string.IsNullOrEmpty(accessToken))
            {
                userDataManager.SetAccessToken(accessToken);

                if (settings.onLineCallUserDetails)
                    ConnectionAttempt(GetUserDetailsAttempt);
                else
                    ChangeSceneState(SceneStateType.menu);
            }
            else
                LogoutPlayer();
        }
        #endregion
        #region UserDetails
        private void GetUserDetailsAttempt()
        {
            currentCallDescription = "GET_UserDetails";

            // The stored access token is sent along with the details request.
            commManager.GetCall("GET_UserDetails", this, userDataManager.ReturnAccessToken());
        }

        public void GetUserDetailsResult(UserDetails userDetails, ServerResponseError serverResponseError = null)
        {
            // On success the details are stored, and the first name, when present, replaces the
            // typed name before the menu opens; a null result shows the error and logs the player
            // out.
            if (userDetails != null)
            {
                // save userDetails in playerData
                userDataManager.SetUserDetails(userDetails);

                // username.
                if (!userDetails.firstName.IsNullOrEmpty())
                    loginManager.activeUsername = userDetails.firstName;

                ChangeSceneState(SceneStateType.menu);
            }
            else
            {
                ShowServerResponseError(serverResponseError);
                LogoutPlayer();
            }
        }

        private void ShowServerResponseError(ServerResponseError serverResponseError)
        {
            // Nothing is shown when there is no error object or its text is empty, so a failure
            // without a message leaves the panel text unchanged.
            if (serverResponseError != null && !serverResponseError.error.IsNullOrEmpty())
            {
                loginOnlinePanel.ShowLoginProgress(true);
                loginOnlinePanel.UpdateInfoTxt(serverResponseError.error);
            }
        }
        #endregion
        #region Offline User Login
        private void LoginOffline()
        {
            loginManager.SetActiveUser(identification.username, -1);

            // The identification is kept, as an online login does, so a later entry logs in again.
            userDataManager.playerData.SetIdentification(identification);

            // The dummy user details are requested, and the menu state is entered right after
            // without waiting for a reply here.
            userDataManager.GetDummyJsonCall("userDetails", this);

            ChangeSceneState(SceneStateType.menu);
        }
        #endregion
        
        #region Exit
        public void ExitButtonClicked()
        {
            // The dialog texts come from the Settings locale keys; ConfirmExit runs only if the
            // player confirms.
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

            // The login form is hidden on exit, whichever state comes next.
            loginOnlinePanel.Show(false);
        }

        public override void GenericEvent(string description, params object[] values)
        {
            if (settings.debugOn)
                DebugEvent("GenericEvent:", description, values);

            // Only the logo event is handled; it triggers the login check that OnStateEnter
            // deferred.
            if (description == settings.logoCompleted)
            {
                logoCompleted = true;
                CheckLoginStatus();
            }
            else
                Debug.LogWarning("Missing GenericEvent: " + description);
        }

        public override void PlayerEvent(string description, params object[] values)
        {
            // The base handler sees every event first. The chain below then takes the first
            // Settings string equal to the description, so if two settings share a value the
            // earlier branch wins.
            base.PlayerEvent(description, values);

            if (settings.debugOn)
                DebugEvent("PlayerEvent:", description, values);

            if (description == settings.loginButton)
            {
                LoginButtonClicked();
            }
            else if (description == settings.languageButton)
            {
                LanguageButtonClicked();
            }
            else if (description == settings.exitButton)
            {
                ExitButtonClicked();
            }
            else if (description == settings.avatarSelected)
            {
                AvatarSelected();
            }
            else if (description == settings.languageSelected)
            {
                LanguageSelected();
            }
            else if (description == retryCallButtonEvent)
            {
                RetryCallButtonClicked();
            }
            else if (description == logoutCallButtonEvent)
            {
                LogoutCallButtonClicked();
            }
            else
                Debug.LogWarning("Missing PlayerEvent: " + description);
        }
    }
    #endregion
}
