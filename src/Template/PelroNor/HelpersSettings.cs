/*
 * Serializable group of Settings for shared helper services and panels, stored on the
 * GameSettingsInstaller asset. GameInstaller binds each field by its type and takes the fx, popup,
 * language item and avatar item prefabs from four of them.
 */
using Template.Helpers;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Template.PelroNor
{
    [System.Serializable]
    public class HelpersSettings
    {
        public TimerSettings timerSettings;
        public SoundSettings soundSettings;
        public DataManager.Settings dataSettings;
        public SaveUtility.Settings saveUtilitySettings;
        public Localization.Settings localizationSettings;
        public MenuManager.Settings menuSettings;
        public LanguagePanel.Settings languagePanelSettings;
        public LoginPanel.Settings loginPanelSettings;
        public LoginOnlinePanel.Settings loginOnlinePanelSettings;
        public AvatarPanel.Settings avatarPanelSettings;
        public UISelectorInstaller.Settings uISelectorSettings;
        public GameInfo.Settings gameInfoSettings;

        public FxManager.Settings fxManagerSettings;
        public PopUpManager.Settings popupManagerSettings;
    }
}
