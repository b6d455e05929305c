/*
 * Shows a modal confirm dialog. Init sets the message and the button labels, stores the confirm
 * and cancel callbacks, and can show the panel at once. Each button handler plays the click sound,
 * hides the panel, then runs its stored callback. A button whose label is passed as null is
 * hidden, so a null cancel label gives a single-button notice.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    public class ConfirmPanel : MonoBehaviour
    {
        public GameObject panel;
        public GameObject blocker;
        public TextMeshProUGUI confirmTxt;
        public TextMeshProUGUI confirmButtonTxt;
        public TextMeshProUGUI cancelButtonTxt;
        public Button confirmButton;
        public Button cancelButton;

        Action confirmAction;
        Action cancelAction;
        Localization localization;
        MenuManager menuManager;

        [Inject]
        public void Construct(Localization localization, MenuManager menuManager)
        {
            this.localization = localization;
            this.menuManager = menuManager;
        }

        public void Init(string messageTxt, string confirmButtonTxt, string cancelButtonTxt, Action confirmAction, Action cancelAction = null, bool enableBlocker = true, bool show = true)
        {
            Tools.UpdateText(confirmTxt, messageTxt);
            confirmButton.gameObject.SetActive(confirmButtonTxt != null);
            cancelButton.gameObject.SetActive(cancelButtonTxt != null);
            Tools.UpdateText(this.confirmButtonTxt, confirmButtonTxt);
            Tools.UpdateText(this.cancelButtonTxt, cancelButtonTxt);
            // Clearing before adding makes each Init replace the previous dialog's callbacks
            // instead of chaining onto them. A null argument leaves the field null, so that button
            // only plays the sound and hides the panel.
            this.confirmAction = null;
            this.cancelAction = null;
            this.confirmAction += confirmAction;
            this.cancelAction += cancelAction;
            blocker.gameObject.SetActive(enableBlocker);

            if (show)
            {
                Show(true);
            }
        }

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);
        }
        
        public void ConfirmButtonClicked()
        {
            menuManager.PlayDefaultUIButtonSound();
            // Hiding happens before the callback, so a callback that calls Init to open a
            // follow-up dialog on this same panel leaves the panel visible.
            Show(false);
            if (confirmAction != null)
            {
                confirmAction();
            }
        }    

        public void CancelButtonClicked()
        {
            menuManager.PlayDefaultUIButtonSound();
            Show(false);
            if (cancelAction != null)
            {
                cancelAction();
            }
        }
    }
}
