/*
 * Validates a new username typed into a TMP input field: the trimmed text must reach a minimum
 * length, pass Tools.IsValidFilename, and not equal a name in the list given to Init. Every edit
 * re-evaluates the OK button and the length and validity feedback, while the duplicate check runs
 * only on end of edit, Enter or OK. A successful OK stores the trimmed name, hides and clears the
 * panel and raises onOkButtonClicked, after which ReturnNewUsername gives the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using UnityEngine.UI;
using Random = UnityEngine.Random;

using UniRx;
using UniRx.Triggers;

using Template;
using TMPro;

namespace Template.Helpers
{
    public class NewUserPanel : MonoBehaviour
    {
        [Tooltip("Init from InstallerSettings")]
        public Settings settings = new Settings();

        [System.Serializable]
        public class Settings : BaseSettings
        {
            public int minUserNameCharacters;

            /// <summary>
            /// Each key's localized text is used as a format string, with the field's text as {0}.
            /// </summary>
            [Header("Locale keys")]
            public string usernameExistsLocale;
            public string usernameLenthLocale;
            public string usernameNotValidLocale;
        }


        [Space(10)] 
        public Button okButton; // Button to confirm the new username
        public Button cancelButton; // Button to cancel

        [Space(10)]
        public Transform inputFieldParent;

        public TMP_InputField usernameInputField; // Input field for new username
        public TextMeshProUGUI feedbackTxt; // Feedback text for username

        [Space(10)]
        public UnityEvent onOkButtonClicked;
        public UnityEvent onCancelButtonClicked;
        public UnityEvent clickSFX;

        List<TMP_InputField> inputFields = new List<TMP_InputField>();

        List<string> currentUserList = new List<string>();



        /// <summary>
        /// Null until the first successful OK, then the last accepted name.
        /// </summary>
        string newUsername;

        Localization localization;


        [Inject]
        public void Construct(Settings settings, Localization localization)
        {
            this.settings = settings;
            this.localization = localization;

            CheckReferences();
        }

        public void Init(List<string> userList)
        {
            // Keeps a reference to the caller's list, so names added to it later are also checked.
            currentUserList = userList;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                // When length and validity pass, Enter attempts OK, which also checks for
                // duplicates; otherwise it only shows all feedback lines.
                if (okButton.IsInteractable())
                {
                    OkButtonClicked();
                }
                else
                    OnEndEdit();
            }
        }

        public void Show(bool enable, bool clear = true)
        {
            ClearFeedbackText();

            // Clearing also refreshes the OK button, so an emptied field disables it when a
            // minimum length is set.
            if (clear)
                ClearInputFields();
            
            this.gameObject.SetActive(enable);
        }

        public string ReturnNewUsername()
        {
            return newUsername;
        }

        void UpdateFeedbackText(bool checkUserList = false)
        {
            // Length and duplicate feedback use the trimmed text, as CheckInputText does, so the OK
            // button and the feedback agree.
            string usernameText = usernameInputField.text.Trim();

            List<string> feedbackStrings = new List<string>();
            

            if (checkUserList)
            {
                if (!AvailableUserName())
                {
                    feedbackStrings.Add(ReturnFeedbackText(settings.usernameExistsLocale));
                }          
            }

            if (usernameText.Length < settings.minUserNameCharacters)
            {
                feedbackStrings.Add(ReturnFeedbackText(settings.usernameLenthLocale));
            }

            if (!Tools.IsValidFilename(usernameText))
            {
                feedbackStrings.Add(ReturnFeedbackText(settings.usernameNotValidLocale));
            }

            // Lines are joined with newlines, and an empty list clears the text; with a minimum of
            // 3, typing "ab" gives at least the length message.
            feedbackTxt?.SetText( string.Join("\n", feedbackStrings));
        }

        string ReturnFeedbackText(string localeKey)
        {
            return string.Format(localization.Txt(localeKey), usernameInputField.text);
        }

        void ClearFeedbackText()
        {
            feedbackTxt.SetText("");
        }
        
        public void OnInputValueChanged()
        {
            clickSFX?.Invoke();
            CheckOkButtonInteraction();

            UpdateFeedbackText();
        }
        
        public void OnEndEdit()
        {
            UpdateFeedbackText(true);
        }

        public void OnInputSelected()
        {
            UpdateFeedbackText();
        }

        void ClearInputFields()
        {
            if (usernameInputField)
            {
                // Avoids onValueChanged, so clearing plays no click sound and builds no feedback;
                // the button state is refreshed by hand below.
                usernameInputField.SetTextWithoutNotify("");
            }
            CheckOkButtonInteraction();
        }

        public void OkButtonClicked()
        {
            if(settings.debugOn)
                Debug.Log("OK Button Clicked");
            
            
            // Both checks are needed because the OK button reflects only length and validity, not
            // whether the name is taken.
            if (CheckInputText() && AvailableUserName())
            {
                // Stores the trimmed text, the one availability was checked on.
                newUsername = usernameInputField.text.Trim();
                // The name is stored before Show clears the field; the other order would store an
                // empty string.
                Show(false, true);

                onOkButtonClicked?.Invoke();
            }
        }

        public void CancelButtonClicked()
        {
            if(settings.debugOn)
                Debug.Log("Cancel Button Clicked");

            Show(false, true);
            onCancelButtonClicked?.Invoke();
        }


        void CheckOkButtonInteraction()
        {
            okButton.interactable = CheckInputText();
        }

        bool CheckInputText()
        {
            // Example: with a minimum of 3, "  ab  " trims to "ab", length 2, so this fails.
            if (usernameInputField.text.Trim().Length >= settings.minUserNameCharacters
                && Tools.IsValidFilename(usernameInputField.text.Trim()))
            {
                return true;
            }

            return false;
        }

        bool AvailableUserName()
        {
            string newName = usernameInputField.text.Trim();
            foreach (string name in currentUserList)
            {
                // string.Equals is ordinal and case-sensitive, so an existing "Sam" blocks "Sam"
                // but not "sam".
                if (name.Equals(newName))
                {
                    return false;
                }
            }
            
            return true;
        }

        private void CheckReferences()
        {
            inputFields = Tools.ReturnChildListMonoBehaviour<TMP_InputField>(inputFieldParent);
        }
    }
}
