/*
 * Serializable container for the game-specific Settings objects, edited as one field of the
 * GameSettingsInstaller asset. GameInstaller injects it whole, then binds each field below under
 * its own type and reads factory prefabs from several of them.
 */
using Template.Helpers;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Template.PelroNor
{
    [System.Serializable]
    public class GameSettings
    {
        public ContentManager.Settings contentManagerSettings;
        public GameManager.Settings gameManagerSettings;
        public LoginManager.Settings loginManagerSettings;
        public PlayManager.Settings playManagerSettings;
        /// <summary>
        /// Also supplies the task UI prefabs and, through taskDragUISettings, the drag item, drop
        /// zone and drag point prefabs used by the factories in GameInstaller.
        /// </summary>
        public TaskManager.Settings taskManagerSettings;
        public LevelGUI.Settings levelGUISettings;
        public LevelManager.Settings levelManagerSettings;
        public TaskSelectionUI.Settings taskSelectionUISettings;
        public DialogueManager.Settings dialogueManagerSettings;
        public DialogueUI.Settings dialogueUISettings;
        public MentorManager.Settings mentorManagerSettings;
        public MentorSelectUI.Settings mentorSelectUISettings;
        public AvatarManager.Settings avatarManagerSettings;
        public NewUserPanel.Settings newUserPanelSettings;
        public SavePanel.Settings savePanelSettings;
        public ResultPanel.Settings resultPanelSettings;
        public FinalResultPanel.Settings finalResultPanelSettings;
        public LeaderboardPanel.Settings leaderboardPanelSettings;
        public ProgressManager.Settings progressManagerSettings;
        public UserDataManager.Settings userDataManagerSettings;
    }

}
