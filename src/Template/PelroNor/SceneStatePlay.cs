/*
 * Runs the in-game state. On entry it sets the game state to inGame and starts music, then either
 * creates the selected task for a new game or just shows the existing play panel when coming back
 * from options. Player events open options, end the task, or forward the retry and logout calls.
 * The task's final status decides whether results or level selection follows.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Template.Helpers;
using Zenject;

namespace Template.PelroNor
{
    #region Scene Setup - class SceneStatePlay : SceneStateAny
    public class SceneStatePlay : SceneStateAny
    {
        [Serializable]
        public class Settings : BaseSettings
        {
            public string musicClipName;

            public string optionsButton;
            public string taskEnded;
            
            public string saveUserProgressButton;
            public string savePanelClosed;
        }

        private Settings settings;
        private PlayManager playManager;
        private LoginManager loginManager;

        #region Construct
        [Inject]
        public SceneStatePlay(Settings settings, PlayManager playManager, LoginManager loginManager)
        {
            this.settings = settings;
            this.playManager = playManager;
            this.loginManager = loginManager;

            SetStateType(SceneStateType.play);
        }
        #endregion

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            stateManager.SwitchState(GameState.inGame);
            CheckMusic(settings.musicClipName);

            // newGame tells a fresh start apart from a return from the options state.
            if (gameManager.gameSession.newGame)
                StartNewGame();
            else
                playManager.ShowPlayPanel(true);
        }
        
        private void StartNewGame()
        {
            if (settings.debugOn)
                Debug.Log("Start New Game");

            // newGame is cleared before the task is created, so a later return from options shows
            // the existing panel instead of starting again; isAnimating blocks the options button
            // until it is cleared.
            gameManager.gameSession.newGame = false;
            gameManager.isAnimating = true;
            playManager.CreateSelectedTask();
        }

        public override void PlayerEvent(string description, params object[] values)
        {
            base.PlayerEvent(description, values);
            
            if (settings.debugOn)
                DebugEvent("PlayerEvent:", description, values);
            
            if (description == settings.optionsButton)
            {
                OptionsButtonClicked();
            }
            else if (description == settings.taskEnded)
            {
                // The taskEnded event must carry a UnitStatus as its first value; the cast throws
                // otherwise.
                TaskEnded((UnitStatus) values[0]);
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

        private void OptionsButtonClicked()
        {
            // While a task animation runs, the options state cannot be opened, and the press is
            // only logged.
            if (gameManager.isAnimating)
            {
                Debug.Log("Wait for the animation to complete to open the Settings panel");
                return;
            }
            
            ChangeSceneState(SceneStateType.options);
        }
        
        private void TaskEnded(UnitStatus unitStatus)
        {
            // Completed and completedPerfect both lead to the results state; any other status
            // returns to level selection.
            ChangeSceneState(unitStatus == UnitStatus.completed || unitStatus == UnitStatus.completedPerfect
                ? SceneStateType.results : SceneStateType.levelSelection);
        }
        
        public override void OnStateExit(SceneStateType newState)
        {
            base.OnStateExit(newState);
            
            // The play panel stays visible when moving to results and is hidden for any other
            // destination.
            if (newState != SceneStateType.results)
                playManager.ShowPlayPanel(false);
        }
    }
    #endregion
}
