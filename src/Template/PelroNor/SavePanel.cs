/*
 * Shows the save in two steps. ShowSaving sets the saving text, hides the continue button and
 * shows the panel. ShowSaved swaps in the saved text and reveals the button, so continuing is
 * offered only once saving has finished. ShowSaved does not activate the panel itself, so it
 * relies on an earlier ShowSaving.
 */
using System;
using Template.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>Tells the player the progress is being saved, then that it is saved.</summary>
    public class SavePanel : MonoBehaviour
    {
        [Serializable]
        public class Settings : BaseSettings
        {
            [Header("Locale keys")]
            public string savingLocaleKey;
            public string savedLocaleKey;
        }

        public Settings settings = new Settings();
        public TextMeshProUGUI messageTxt;
        public Button continueButton;

        private Localization localization;

        [Inject]
        public void Construct(Settings settings, Localization localization)
        {
            this.settings = settings;
            this.localization = localization;
        }

        public void ShowSaving()
        {
            Tools.UpdateText(messageTxt, localization.Txt(settings.savingLocaleKey));
            continueButton.gameObject.SetActive(false);
            Show(true);
        }

        public void ShowSaved()
        {
            Tools.UpdateText(messageTxt, localization.Txt(settings.savedLocaleKey));
            continueButton.gameObject.SetActive(true);
        }

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
