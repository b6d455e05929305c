using Template.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Template.PelroNor
{
    /// <summary>
    /// One card of a Memory task. A click on a closed card hands it to the task screen; after a
    /// pair is checked the card flashes its result, stays matched or closes again, and reports
    /// back through CheckRemainingMatches.
    /// </summary>
    public class MemoryButton : MonoBehaviour
    {
        public Button button;
        public Image buttonImage;
        public TextMeshProUGUI buttonTxt;
        public int matchId;
        public MemoryButtonState memoryButtonState;

        private TaskMemoryUI taskMemoryUI;
        private AnimHelper animHelper;
        private bool isMatch;

        public void Init(TaskMemoryUI taskMemoryUI, AnimHelper animHelper)
        {
            this.taskMemoryUI = taskMemoryUI;
            this.animHelper = animHelper;
        }

        public void ResetValue()
        {
            UpdateButtonState(MemoryButtonState.closed);
        }

        public void UpdateMatchId(int id)
        {
            matchId = id;
        }

        public void UpdateTxt(string txt)
        {
            buttonTxt.text = txt;
        }

        public void ButtonClicked()
        {
            if (memoryButtonState == MemoryButtonState.closed)
                taskMemoryUI.AnswerClicked(this);
        }

        public void UpdateButtonState(MemoryButtonState state)
        {
            memoryButtonState = state;
            // The text shows only while the card is turned up.
            buttonTxt.gameObject.SetActive(state != MemoryButtonState.closed);
            Tools.UpdateSprite(buttonImage, taskMemoryUI.ReturnMemoryButtonSprite(state, matchId));
        }

        public void AnswerFeedback(bool isMatch)
        {
            this.isMatch = isMatch;
            AnswerFeedbackSettings feedback = taskMemoryUI.settings.answerFeedbackSettings;
            Sprite flashSprite = taskMemoryUI.ReturnMemoryButtonSprite(isMatch ? MemoryButtonState.correct : MemoryButtonState.wrong, matchId);
            animHelper.FlashSecondSprite(buttonImage, flashSprite, feedback.startDelay, feedback.flashTimes, feedback.flashInterval,
                feedback.endDelay, feedback.activeGameStates, gameObject, nameof(AnswerFeedbackCompleted));
        }

        private void AnswerFeedbackCompleted(bool completed)
        {
            UpdateButtonState(isMatch ? MemoryButtonState.correct : MemoryButtonState.closed);
            taskMemoryUI.CheckRemainingMatches();
        }
    }
}
