/*
 * Options screen that mirrors a shared SoundSettings object in toggles and sliders and writes user
 * changes back to it, to the AudioManager and to GameSavedSettings. Init must run before the first
 * Show(true), since showing copies the current values into the controls. The toggle handlers flip
 * the stored flags, and each slider handler sets one value for a pair of volumes.
 */
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using UnityEngine.UI;

using UniRx;
using TMPro;
using Template;

namespace Template.Helpers
{
    public class OptionsPanel : MonoBehaviour
    {
        [Tooltip("Init from InstallerSettings")]
        public Settings settings = new Settings();

        [System.Serializable]
        public class Settings : BaseSettings
        {
        }

        [Space(10)]
        public Button resumeButton; // Button to resume
        public Button exitButton; // Button to exit

        [Space(10)]
        public Toggle sfxToggle; // Toggle for sound effects
        public Toggle musicToggle; // Toggle for music

        [Space(10)]
        public Slider sfxSlider; // Slider for sound effects
        public Slider musicSlider; // Slider for music

        [Space(10)]
        public TextMeshProUGUI versionTxt; // Version text

        [Space(10)]
        public UnityEvent onClosed;
        public UnityEvent onExit;


        AudioManager audioManager;

        SoundSettings soundSettings;

        MenuManager menuManager;

        GameSavedSettings gameSavedSettings;

        
        [Inject]
        public void Construct(AudioManager audioManager, MenuManager menuManager, GameSavedSettings gameSavedSettings)
        {
            this.audioManager = audioManager;



            this.menuManager = menuManager;
            this.gameSavedSettings = gameSavedSettings;
        }

        public void Init(SoundSettings soundSettings)
        {
            UpdateVersionTxt(Application.version);
            this.soundSettings = soundSettings;
        }

        public void Show(bool enable)
        {
            this.gameObject.SetActive(enable);

            // The controls are refreshed only when the panel opens.
            if (enable)
                UpdateUI();
        }

        void UpdateUI()
        {
            SetToggle(musicToggle, soundSettings.musicOn);
            SetToggle(sfxToggle, soundSettings.effectsOn);

            SetSlider(sfxSlider, soundSettings.effectsVolume);
            SetSlider(musicSlider, soundSettings.musicVolume);

            Canvas.ForceUpdateCanvases();
            UpdateVersionTxt(Application.version);
        }

        public void UpdateVersionTxt(string txt)
        {
            Tools.UpdateText(versionTxt, txt);
        }

        public void SetToggle(Toggle toggle, bool enable)
        {
            if (toggle != null)
            {
                // Updates the toggle without invoking its onValueChanged listeners, so refreshing
                // does not run any handler wired to it.
                toggle.SetIsOnWithoutNotify(enable);
            }
        }

        public void SetSlider(Slider slider, float value)
        {
            if (slider != null)
            {
                // Unlike the toggles, assigning Slider.value invokes onValueChanged when the value
                // actually changes.
                slider.value = value;

                if(settings.debugOn)
                    Debug.Log($"Set Slider {slider.gameObject.name} value: {value}");
            }
        }

        public void SfxToggleClicked()
        {
            menuManager.PlayDefaultUIButtonSound();


            // Only the stored flag changes here; it is then saved under the sfxOn setting.
            soundSettings.effectsOn = !soundSettings.effectsOn;

            gameSavedSettings.UpdateSetting(gameSavedSettings.settings.sfxOn, soundSettings.effectsOn);
            
            if(settings.debugOn)
                Debug.Log($"Sfx Toggle clicked: {soundSettings.effectsOn}");
        }

        public void MusicToggleClicked()
        {
            menuManager.PlayDefaultUIButtonSound();


            // The assignment flips musicOn and yields the new value, and its negation goes to
            // PauseMusic: turning music off passes true, turning it on passes false.
            audioManager.PauseMusic(!(soundSettings.musicOn = !soundSettings.musicOn));
            gameSavedSettings.UpdateSetting(gameSavedSettings.settings.musicOn, soundSettings.musicOn);

            if(settings.debugOn)
                Debug.Log($"Music Toggle clicked: {soundSettings.musicOn}");
        }

        public void MusicSliderValueChanged(float value)
        {
            if(settings.debugOn)
                Debug.Log($"Set music volume value: {value}");

            // One slider drives both music and ambient volumes; only the music volume is saved.
            soundSettings.musicVolume = value;
            soundSettings.ambientVolume = value;
            
            // The sources are set from audioManager.soundSettings, so the values just written
            // reach them only when that is the same object passed to Init.
            audioManager.SetVolume(audioManager.musicSource, audioManager.soundSettings.musicVolume); 
            audioManager.SetVolume(audioManager.ambientSource, audioManager.soundSettings.ambientVolume); 

            gameSavedSettings.UpdateSetting(gameSavedSettings.settings.musicVolume, audioManager.soundSettings.musicVolume);
        }

        public void SfxSliderValueChanged(float value)
        {
            if(settings.debugOn)
                Debug.Log($"Set sfx volume value: {value}");

            // Effects and UI volumes share this slider; only the effects volume is saved.
            soundSettings.effectsVolume = value;
            soundSettings.uiVolume = value;
            
            audioManager.SetVolume(audioManager.effectSource, audioManager.soundSettings.effectsVolume); 
            audioManager.SetVolume(audioManager.uiSource, audioManager.soundSettings.uiVolume); 
            
            gameSavedSettings.UpdateSetting(gameSavedSettings.settings.sfxVolume, audioManager.soundSettings.effectsVolume);
        }

        public void CloseButtonClicked()
        {
            // Listeners run before the panel hides.
            onClosed?.Invoke();
            Show(false);
        }

        /// <summary>
        /// hidePanel false keeps the panel open after onExit fires.
        /// </summary>
        public void ExitButtonClicked(bool hidePanel = true)
        {
            onExit?.Invoke();

            if (hidePanel)
                Show(false);
        }
    }
}
