/*
 * Runs the first scene state. On entry it logs the product name and version, applies the timer
 * setting, loads or creates the saved settings, shows the logo and moves straight on to the login
 * or menu state.
 */
using Template.Helpers;
using Zenject;

namespace Template.PelroNor
{
    public class SceneStateInit : SceneStateAny
    { 
        private TimerSettings timerSettings;
        private Timer timer;
        private GameSavedSettings gameSavedSettings;
        private LogoScene logoScene;

        [Inject]
        public void Construct(
            TimerSettings timerSettings,
            Timer timer,
            GameSavedSettings gameSavedSettings,
            LogoScene logoScene)
        {
            this.timerSettings = timerSettings;
            this.timer = timer;
            this.gameSavedSettings = gameSavedSettings;
            this.logoScene = logoScene;

            // The state type is fixed during injection, before OnStateEnter logs it.
            SetStateType(SceneStateType.init);
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            UnityEngine.Debug.Log(UnityEngine.Application.productName + " " + UnityEngine.Application.version);
            timer.timerOn = timerSettings.timerOn;
            LoadGameSettings();
            logoScene.Show(true);
            // The next state is chosen by the game manager setting: login when the login manager
            // is used, otherwise menu.
            ChangeSceneState(gameSettings.gameManagerSettings.useLoginManager ? SceneStateType.login : SceneStateType.menu);
        }

        void LoadGameSettings()
        {
            gameSavedSettings.LoadSettingsFromDefaultFile();
            // Null dictionaries mean no saved settings were loaded, so defaults are built from the
            // sound settings. Otherwise the saved audio values are merged and the volumes
            // reapplied. The result is saved in both cases.
            if (gameSavedSettings.settingsDictionaries == null) 
            {
                gameSavedSettings.InitDefaultSettings(helpersSettings.soundSettings);
            }
            else
            {
                gameSavedSettings.UpdateDefaultAudioSettings(helpersSettings.soundSettings);
                gameSavedSettings.UpdateSoundSettings(helpersSettings.soundSettings);
                audioManager.UpdateVolumesFromSoundSettings();
            }
            gameSavedSettings.SaveSettingsToDefaultFile();
        }

        public override void OnStateExit(SceneStateType newState)
        {
            base.OnStateExit(newState);
        }
    }
}
