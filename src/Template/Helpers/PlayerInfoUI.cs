using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Template;

namespace Template.Helpers
{
    /* All parts of the player info are stored, controlled and updated here.
       Meant to be used in game and menu. */
    public class PlayerInfoUI : MonoBehaviour
    {
        [Tooltip("Init from InstallerSettings")]
        public Settings settings = new Settings();

        [System.Serializable]
        public class Settings : BaseSettings
        {
            public bool useFloatScore;
        }

        public TMP_Text playerName;
        public TMP_Text playerScore;

        public void Show(bool enable)
        {
            this.gameObject.SetActive(enable);
        }
        
        public void UpdatePlayerScore(float score)
        {
            // With useFloatScore on, 12.34 shows as "12.3"; with it off it rounds to "12".
            playerScore?.SetText(settings.useFloatScore ? score.ToString("F1") : score.ToString("F0"));
        }

        public void UpdatePlayerName(string name)
        {
            playerName?.SetText(name);
        }
    }
}
