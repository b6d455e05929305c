/*
 * Runs an online login form with name and password fields. Show enables and clears both fields,
 * shows the panel, and focuses the name field except on mobile. Every edit replays the click event
 * and re-checks the minimum lengths that gate the login button. Return and keypad Enter raise the
 * same login event as the button while it is interactable. The caller reads the trimmed values and
 * switches the progress indicator, and hiding that indicator can clear the form after a failed
 * attempt.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Template.Helpers
{
    public class LoginOnlinePanel : MonoBehaviour
    {
        [SerializeField]
        Button loginButton;
        [SerializeField]
        GameObject loginProgressGO;
        [SerializeField]
        TMP_InputField playerNameInputField;
        [SerializeField]
        TMP_InputField playerPasswordInputField;
        [SerializeField]
        TextMeshProUGUI infoTxt;
        public UnityEvent onLoginButtonClicked;
        public UnityEvent onLanguageButtonClicked;
        public UnityEvent onExitButtonClicked;
        public UnityEvent clickSFX;
        public Settings settings = new Settings();
        
        [Zenject.Inject]
        public void Construct(Settings settings)
        {
            this.settings = settings;
        }

        public void Show(bool enable)
        {
            ActivateInputFields(enable);
            ClearInputFields();
            gameObject.SetActive(enable);

            if (!Application.isMobilePlatform)
            {
                playerNameInputField.ActivateInputField();
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                // Checking the button's state keeps Enter from getting round the length rules that
                // gate the button.
                if (loginButton.IsInteractable())
                {
                    LoginButtonClicked();
                }
            }
        }
        
        public void OnInputValueChanged()
        {
            clickSFX?.Invoke();
            CheckLoginButtonInteraction();
        }
    
        public void OnInputSelected()
        {
            // Selecting a field after an attempt hides the progress indicator, which also clears
            // both fields when clearInputFieldsOnFailedLogin is set.
            if (loginProgressGO.activeInHierarchy)
            {
                ShowLoginProgress(false);
            }
        }

        void ClearInputFields()
        {
            if (playerNameInputField)
            {
                // SetTextWithoutNotify skips the value-changed callback, so clearing plays no
                // click sound. That is why the button state is re-checked explicitly below.
                playerNameInputField.SetTextWithoutNotify("");
            }

            if (playerPasswordInputField)
            {
                playerPasswordInputField.SetTextWithoutNotify("");
            }

            CheckLoginButtonInteraction();
        }
        
        public void LoginButtonClicked()
        {
            if (settings.debugOn)
            {
                Debug.Log("Login Button Clicked");
            }
            onLoginButtonClicked?.Invoke();
        }

        public void LanguageButtonClicked()
        {
            if (settings.debugOn)
            {
                Debug.Log("Language Button Clicked");
            }
            onLanguageButtonClicked?.Invoke();
        }

        public void ExitButtonClicked()
        {
            if (settings.debugOn)
            {
                Debug.Log("Exit Button Clicked");
            }
            onExitButtonClicked?.Invoke();
        }

        public void CheckLoginButtonInteraction()
        {
            // The limits are strict: with minUserNameCharacters set to 3, a name needs at least 4
            // characters. The lengths are those of the trimmed texts used for login.
            loginButton.interactable = playerNameInputField.text.Trim().Length > settings.minUserNameCharacters && playerPasswordInputField.text.Trim().Length > settings.minPasswordCharacters;
        }

        public void ShowLoginProgress(bool enable)
        {
            loginProgressGO.SetActive(enable);

            // Only hiding the indicator clears the fields. Showing it keeps the typed values for
            // ReturnPlayerName and ReturnPlayerPassword.
            if (!enable && settings.clearInputFieldsOnFailedLogin)
            {
                ClearInputFields();
            }
        }

        public void UpdateInfoTxt(string txt)
        {
            infoTxt?.SetText(txt);
        }

        public void ActivateInputFields(bool enable)
        {
            playerNameInputField.interactable = enable;
            playerPasswordInputField.interactable = enable;
        }

        public string ReturnPlayerName()
        {
            // Trimmed the same way as the text measured in CheckLoginButtonInteraction, so the
            // returned value meets the same length limit.
            return playerNameInputField.text.Trim();
        }

        public string ReturnPlayerPassword()
        {
            return playerPasswordInputField.text.Trim();
        }

        [System.Serializable]
        public class Settings : BaseSettings
        {
            public bool clearInputFieldsOnFailedLogin;
            public int minUserNameCharacters;
            public int minPasswordCharacters;
        }
    }
}
