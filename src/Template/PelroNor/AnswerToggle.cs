/*
 * Keeps one answer's toggle, text, correctness flag and result image for a task screen. Init must
 * run before the toggle changes, because the listener reports to the stored task screen. The task
 * screen then resets the answer, fills it in and shows its result through the other methods.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Template.PelroNor
{
    /// <summary>
    /// One answer of a True/False or Multiple-choice task: a toggle with its text and a result
    /// image. Turning it on hands it to its task screen's AnswerClicked.
    /// </summary>
    public class AnswerToggle : MonoBehaviour
    {
        public Toggle toggle;
        public TextMeshProUGUI buttonTxt;
        public Image resultImage;
        public bool isCorrect;

        protected TaskGenericUI taskUI;

        public void Init(TaskGenericUI taskUI, ToggleGroup group = null)
        {
            this.taskUI = taskUI;
            toggle.group = group;
            // Clearing the listeners first means that calling Init again for a reused toggle still
            // gives one AnswerClicked per change, not one per Init.
            toggle.onValueChanged.RemoveAllListeners();
            toggle.onValueChanged.AddListener(ToggleValueChanged);
        }

        private void ToggleValueChanged(bool isOn)
        {
            // Only turning on is reported. When a group switches to another toggle, this one's
            // turning off stays silent.
            if (isOn)
                taskUI.AnswerClicked(this);
        }

        public void ResetValue()
        {
            // Setting the toggle without a notification keeps a reset from counting as a click.
            toggle.SetIsOnWithoutNotify(false);
            ShowResult(false, null);
        }

        public void ShowButton(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public void UpdateCorrect(bool correct)
        {
            isCorrect = correct;
        }

        public void UpdateAnswer(string answerTxt)
        {
            buttonTxt.text = answerTxt;
        }

        public void ShowResult(bool show, Sprite sprite)
        {
            // The result image is optional, and answers without one skip showing results.
            if (resultImage == null)
                return;
            resultImage.sprite = sprite;
            resultImage.gameObject.SetActive(show);
        }
    }
}
