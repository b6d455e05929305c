/*
 * Provides the shared base for scene states. Zenject injects the managers every state uses, and
 * the class supplies enter and exit logging, music and ambient switching, state changes and the
 * server-call flow. A call starts in ConnectionAttempt, which stores the action and either pings
 * first or runs it at once; PingResult then runs the stored action or shows the connecting panel.
 * Replies are checked by WebCallHasBadResponse and parsed by CallResult, and failures appear on
 * the connecting panel, whose retry and logout handlers rerun the stored action or quit.
 * ReachedMaxAttempts counts calls against the server set's limit and logs the player out once the
 * limit is passed.
 */
using System;
using System.Collections.Generic;
using Template.Helpers;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Zenject;

namespace Template.PelroNor
{
    public abstract class SceneStateAny : ISceneState, IReturnCommunication
    {
        protected HelpersSettings helpersSettings;
        protected StateManager stateManager;
        protected MenuManager menuManager;
        protected DataManager dataManager;
        protected AudioManager audioManager;
        protected Localization localization;

        protected SceneStateManager sceneStateManager;
        protected GameEvents gameEvents;
        protected GameManager gameManager;
        protected GameSettings gameSettings;
        protected AvatarManager avatarManager;
        protected UserDataManager userDataManager;
        protected ProgressManager progressManager;

        protected bool debugOn = false;

        protected SceneStateType sceneStateType;
        protected SceneStateType nextState = SceneStateType.none;
        protected List<object> arguments;

        protected CommManager commManager;

        /// <summary>
        /// The pending server call and its label, kept so PingResult and RetryCallButtonClicked can
        /// run the same call later.
        /// </summary>
        protected Action currentCallAction;
        protected string currentCallDescription;
        protected string retryCallButtonEvent = "retryCallButton";
        protected string logoutCallButtonEvent = "logoutCallButton";
        protected ServerResponseError serverResponseError;
        protected ConnectingPanel connectingPanel;
        /// <summary>
        /// Counts calls for ReachedMaxAttempts; it is only ever increased here.
        /// </summary>
        protected int callAttempts;

        /// <summary>
        /// Method injection by Zenject, so derived states can add their own [Inject] Construct for
        /// extra dependencies.
        /// </summary>
        [Inject]
        void Construct(
            HelpersSettings helpersSettings,
            StateManager stateManager,
            MenuManager menuManager,
            DataManager dataManager,
            AudioManager audioManager,
            Localization localization,

            SceneStateManager sceneStateManager,
            GameEvents gameEvents,
            GameManager gameManager,
            GameSettings gameSettings,
            AvatarManager avatarManager,
            UserDataManager userDataManager,
            ProgressManager progressManager,

            CommManager commManager,
            ConnectingPanel connectingPanel)
        {
            this.helpersSettings = helpersSettings;
            this.stateManager = stateManager;
            this.menuManager = menuManager;
            this.dataManager = dataManager;
            this.audioManager = audioManager;
            this.localization = localization;

            this.sceneStateManager = sceneStateManager;
            this.gameEvents = gameEvents;
            this.gameManager = gameManager;
            this.gameSettings = gameSettings;
            this.avatarManager = avatarManager;
            this.userDataManager = userDataManager;
            this.progressManager = progressManager;

            this.commManager = commManager;
            this.connectingPanel = connectingPanel;
        }

        public virtual void SetStateType(SceneStateType sceneStateType)
        {
            this.sceneStateType = sceneStateType;
        }

        public virtual SceneStateType ReturnSceneStateType()
        {
            return sceneStateType;
        }

        public virtual void OnStateEnter()
        {
            Debug.Log("Enter State: " + sceneStateType.ToString());
        }


        public void SetStateArguments(List<object> arguments)
        {
            this.arguments = arguments;
        }

        public List<object> GetStateArguments()
        {
            return (this.arguments);
        }

        public virtual void Update()
        {

        }

        public virtual void FixedUpdate()
        {

        }

        public virtual void GenericEvent(string description, params object[] values)
        {

        }

        public virtual void PlayerEvent(string description, params object[] values)
        {

        }

        protected void CheckMusic(string clipName)
        {
            // Nothing happens when the name is empty or music is off in the settings. If the
            // requested clip is already loaded but stopped, it is resumed and not restarted. If a
            // different clip is loaded, the requested clip is started. If the same clip is already
            // playing, it is left as it is.
            if (!Tools.IsNullOrEmpty(clipName) && helpersSettings.soundSettings.musicOn)
            {
                var clip = audioManager.soundSettings.ReturnMusicClip(clipName);
                if (!audioManager.musicSource.isPlaying && audioManager.musicSource.clip == clip)
                {
                    audioManager.PauseMusic(false);
                    return;
                }
                if (audioManager.musicSource.clip != clip)
                {
                    audioManager.SelectAndStartMusic(false, clipName);
                }
            }
        }

        protected void CheckAmbient(string clipName)
        {
            // Follows the same rules as CheckMusic, using the ambient source. It is also gated by
            // the musicOn flag.
            if (!Tools.IsNullOrEmpty(clipName) && helpersSettings.soundSettings.musicOn)
            {
                var clip = audioManager.soundSettings.ReturnAmbientClip(clipName);
                if (!audioManager.ambientSource.isPlaying && audioManager.ambientSource.clip == clip)
                {
                    audioManager.PauseAmbience(false);
                    return;
                }
                if (audioManager.ambientSource.clip != clip)
                {
                    audioManager.SelectAndStartAmbient(false, clipName);
                }
            }
        }

        public virtual void ChangeSceneState(SceneStateType sceneState)
        {
            sceneStateManager.ChangeState(sceneState, null);
        }

        public virtual void StateExitAttempt(SceneStateType newState)
        {
            ChangeSceneState(newState);
        }

        public virtual void OnStateExit(SceneStateType newState)
        {
            Debug.Log("Exit SceneState: " + sceneStateType.ToString());
        }

        public void DebugEvent(string prefix, string description, params object[] values)
        {
            // Only the first extra value is appended. For example, prefix "P", description "hit"
            // and values [5, 6] give "P hit - 5".
            var newStr = prefix + " " + description + (values != null && values.Length > 0 && values[0] != null ? " - " + values[0].ToString() : "");
            Debug.Log(newStr);
        }

        public void ExitApp()
        {
            //exit the game and close the window when it's build
            Debug.Log("Application ending after " + Time.time + " seconds");
            // Unloads the active scene and any unused assets before asking the application to
            // quit.
            SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
            Resources.UnloadUnusedAssets();
            Application.Quit();
        }

        public virtual void ConnectionAttempt(Action callAction, string callDescription = null)
        {
            // The panel is switched off and then on again, so it is shown anew for each attempt.
            ShowConnectingPanel(false);
            ShowConnectingPanel(true);
            currentCallAction = callAction;
            currentCallDescription = callDescription;
            // When the selected server set asks for a ping first, the stored action is run later
            // by PingResult. Otherwise it runs at once.
            if (commManager.settings.ReturnSelectedServerSet().pingBeforeCalls)
            {
                commManager.PingCall(this);
            }
            else
            {
                currentCallAction();
            }
        }

        public virtual void WebCallResult(WebCallResult webCallResult)
        {
        }

        public virtual bool WebCallHasBadResponse(WebCallResult webCallResult, out ServerResponseError serverResponseError, out string debugError)
        {
            // The return value reflects only HasNoResponse. A reply that arrives but fails to
            // parse still shows the panel, yet returns false and leaves the out error set.
            var webCallHasError = HasNoResponse(webCallResult);
            serverResponseError = null;
            debugError = null;
            if (webCallHasError)
            {
                Debug.LogError("WebCallResult noResponse error");
                // Null-conditional access lets a null result reach the panel text without
                // throwing.
                ShowConnectingPanel(webCallHasError, webCallResult?.result.ToString(), webCallResult?.errorMsg);
            }
            else
            {
                serverResponseError = Tools.TryJsonConvertDeserialize(serverResponseError, webCallResult.data, out debugError);
                if (debugError != null)
                {
                    Debug.LogError(debugError + "<br>" + webCallResult.data);
                    ShowConnectingPanel(true, webCallResult?.result.ToString(), webCallResult.errorMsg + "<br>" + localization.Txt("dataError"));
                }
            }
            return webCallHasError;
        }

        public virtual bool HasNoResponse(WebCallResult webCallResult)
        {
            // A null result, a connection error or empty data all count as no response. Other
            // failed results that carry data are passed on for parsing.
            return (webCallResult == null || webCallResult.result == UnityWebRequest.Result.ConnectionError || Tools.IsNullOrEmpty(webCallResult.data));
        }

        public virtual void CallResult<T>(T dataType, Action<T, ServerResponseError> action, WebCallResult webCallResult, out string debugError)
        {
            // The dataType argument only supplies the target type. It is replaced by the
            // deserialized object, and the action runs only when parsing yields a non-null value.
            dataType = Tools.TryJsonConvertDeserialize(dataType, webCallResult.data, out debugError);
            if (dataType != null)
            {
                action(dataType, serverResponseError);
            }
            else
            {
                ShowConnectingPanel(true, webCallResult?.result.ToString(), webCallResult.errorMsg + "<br>" + localization.Txt("dataError"));
            }
        }

        public virtual void PingResult(PingResult pingResult)
        {
            // On a successful ping the call stored by ConnectionAttempt runs. A failed ping leaves
            // the panel showing so the user can retry or log out.
            if (pingResult.pingSuccess)
            {
                if (currentCallAction != null)
                {
                    currentCallAction();
                }
                else
                {
                    Debug.LogWarning("Missing call action");
                }
            }
            else
            {
                ShowConnectingPanel(true);
            }
        }

        public virtual void StringJsonResult(string stringJson)
        {
            
        }

        public virtual void ShowConnectingPanel(bool enable, string messageTxt = null, string errorTxt = null)
        {
            // A null message concatenates as empty. For example, messageTxt null and errorTxt
            // "err" give "<br>err".
            var textMessage = messageTxt + (errorTxt != null ? "<br>" + errorTxt : "");
            connectingPanel.Show(enable, textMessage);
        }

        public virtual void RetryCallButtonClicked()
        {
            // Reruns the stored action without its description, so currentCallDescription becomes
            // null.
            ConnectionAttempt(currentCallAction);
        }

        public virtual void LogoutCallButtonClicked()
        {
            ExitApp();
        }

        public virtual bool ReachedMaxAttempts()
        {
            // The count is increased before the comparison. With a limit of 3, the first three
            // calls return false and the fourth returns true and logs the player out.
            var maxReached = ++callAttempts > commManager.settings.ReturnSelectedServerSet().callAttempts;
            if (maxReached)
            {
                Debug.LogWarning("Max attempts");
                LogoutPlayer();
            }
            return maxReached;
        }

        public virtual void LogoutPlayer()
        {
            if (commManager.settings.debugOn)
            {
                Debug.Log("Logout Player");
            }
            // User data is cleared before the move to the login state, so that state starts with
            // no stale user.
            userDataManager.ResetData();
            sceneStateManager.StateExitAttempt(SceneStateType.login);
        }
    }
}
