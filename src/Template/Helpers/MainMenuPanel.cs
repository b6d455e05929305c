/*
 * Main menu panel that shows or hides its GameObject, sets a player name on a TMP text, and turns
 * four button clicks into UnityEvents. Each click handler logs when settings.debugOn is set and
 * then invokes its event; the null-conditional call lets a handler run even when its event is
 * unassigned.
 */
using System;
using Zenject;
using DG.Tweening;
using UniRx;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using Template;

namespace Template.Helpers
{
    public class MainMenuPanel : MonoBehaviour
    {

        public Settings settings = new Settings();

        [System.Serializable]
        public class Settings : BaseSettings
        {
        }

        [Space(10)] 
        public TMP_Text userName; // User name text

        [Space(10)]
        public UnityEvent OnPlayButtonClicked;
        public UnityEvent OnOptionsButtonClicked;
        public UnityEvent onBackButtonClicked;
        public UnityEvent OnExitButtonClicked;

        public void Show(bool enable)
        {
            // Toggles the whole GameObject, so the panel's children, buttons included, neither
            // render nor take input while it is hidden.
            this.gameObject.SetActive(enable);
        }

        public void UpdatePlayerName(string name)
        {
            // Requires userName to be assigned; the name is shown exactly as given.
            userName.SetText(name);
        }


        public void PlayButtonClicked()
        {
            if(settings.debugOn)
                Debug.Log("Play button clicked");
            OnPlayButtonClicked?.Invoke();
        }

        public void OptionsButtonClicked()
        {
            if(settings.debugOn)
                Debug.Log("Options button clicked");
            OnOptionsButtonClicked?.Invoke();
        }

        public void BackButtonClicked()
        {
            if(settings.debugOn)
                Debug.Log("Back button clicked");
            onBackButtonClicked?.Invoke();
        }

        public void ExitButtonClicked()
        {
            if(settings.debugOn)
                Debug.Log("Exit button clicked");
            OnExitButtonClicked?.Invoke();
        }
    }
}
