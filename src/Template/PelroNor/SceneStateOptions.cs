/*
 * Runs the options screen, which both the menu and the play state open. On entry it loads the
 * sound settings into the options panel, shows the exit button only when a game is in progress,
 * and pauses the game. Resume saves the settings and returns to the menu or to play, judged by
 * gameSession.newGame. A confirmed exit saves, resets the play panel, the current unit and the
 * task, and goes to level selection.
 */
using System;
using Template.Helpers;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace Template.PelroNor
{
    #region Scene Setup - class SceneStateOptions : SceneStateAny
    public class SceneStateOptions : SceneStateAny
    {
        /// <summary>
        /// Event descriptions for the resume and exit buttons, plus locale keys for the exit
        /// confirmation dialog.
        /// </summary>
        [Serializable]
        public class Settings : BaseSettings
        {
            public string resumeButton;
            public string exitButton;

            [Header("Confirm panel locale keys")]
            public string titleLocaleKey;
            public string confirmLocaleKey;
            public string cancelLocaleKey;
        }

        private Settings settings;
        private PlayManager playManager;
        private OptionsPanel optionsPanel;
        private GameSavedSettings gameSavedSettings;
        private LevelManager levelManager;
        private ConfirmPanel confirmPanel;
        private TaskManager taskManager;

        #region Construct
        [Inject]
        public void Construct(Settings settings, PlayManager playManager,
            OptionsPanel optionsPanel, GameSavedSettings gameSavedSettings,
            LevelManager levelManager, ConfirmPanel confirmPanel, TaskManager taskManager)
        {
            this.settings = settings;
            this.playManager = playManager;
            this.optionsPanel = optionsPanel;
            this.gameSavedSettings = gameSavedSettings;
            this.levelManager = levelManager;
            this.confirmPanel = confirmPanel;
            this.taskManager = taskManager;
            
            SetStateType(SceneStateType.options);
        }
        #endregion

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            // The panel is initialised from the shared sound settings on every entry.
            optionsPanel.Init(helpersSettings.soundSettings);

            ShowExitButton();
            optionsPanel.Show(true);

            stateManager.SwitchState(GameState.paused);
        }

        public override void PlayerEvent(string description, params object[] values)
        {
            base.PlayerEvent(description, values);
            
            if (settings.debugOn)
                DebugEvent("PlayerEvent:", description, values);
            
            if (description == settings.resumeButton)
            {
                ResumeButtonClicked();
            }
            else if (description == settings.exitButton)
            {
                ExitButtonClicked();
            }
            else
                Debug.LogWarning("Missing PlayerEvent: " + description);
        }
        
        public void ResumeButtonClicked()
        {
            gameSavedSettings.SaveSettingsToDefaultFile();

            // newGame still being true means no game has started, since SceneStatePlay clears it
            // when one does, so resuming goes to the menu. Otherwise it returns to play, where the
            // existing play panel is shown again instead of a new task being created.
            ChangeSceneState(gameManager.gameSession.newGame ? SceneStateType.menu : SceneStateType.play);
        }

        public void ExitButtonClicked()
        {
            confirmPanel.Init(localization.Txt(settings.titleLocaleKey),
                localization.Txt(settings.confirmLocaleKey),
                localization.Txt(settings.cancelLocaleKey),
                ConfirmExit);
            confirmPanel.Show(true);
        }

        private void ConfirmExit()
        {
            gameSavedSettings.SaveSettingsToDefaultFile();
            confirmPanel.Show(false);

            // The animation flag and the play panel's interaction are reset, so the next game does
            // not start with the options button blocked or input disabled.
            gameManager.isAnimating = false;
            playManager.ShowPlayPanel(false);
            playManager.SetInteraction(true);
            
            // A unit from the special category is dropped as the current unit; units of other
            // categories stay selected.
            if (playManager.currentUnit.settings.categoryId == levelManager.settings.specialCategoryId)
                playManager.currentUnit = null;
            
            taskManager.ClearCurrentTask();
            
            ChangeSceneState(SceneStateType.levelSelection);
        }

        private void ShowExitButton()
        {
            // The exit button is visible only when newGame is false, meaning a game is running
            // that can be left.
            optionsPanel.exitButton.gameObject.SetActive(gameManager.gameSession.newGame == false);
        }

        public override void OnStateExit(SceneStateType newState)
        {
            base.OnStateExit(newState);

            optionsPanel.Show(false);
        }
    }
    #endregion
}
