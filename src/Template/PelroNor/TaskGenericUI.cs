/*
 * Base panel shared by every task type. It holds the Continue button, the interaction blocker, the
 * TaskManager reference and the score fields, and provides the virtual steps that TaskManager
 * calls on any panel. Most of those steps are empty by default; the ones defined here play the
 * click sound, raise the blocker, report an answer or destroy the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Template.PelroNor
{
    public class TaskGenericUI : MonoBehaviour, ITaskUI
    {
        public Button continueButton;
        public GameObject interactionBlocker;

        /// <summary>
        /// Assigned in the subclasses' Init; the methods below that use it need Init to have run
        /// first.
        /// </summary>
        protected TaskManager taskManager;

        [HideInInspector] public int questionCounter;
        [HideInInspector] public bool isCorrect;
        [HideInInspector] public int currentScore;
        [HideInInspector] public int totalScore;

        /// <summary>
        /// Subclasses call this base method so that every answer click plays the click sound.
        /// </summary>
        public virtual void AnswerClicked(params object[] parameters)
        {
            taskManager.PlayClickSfx();
        }

        public virtual void CreateNextQuestion() { }

        public virtual void Init(TaskManager taskManager, Transform parentTransform) { }

        public virtual void InitData(TaskGenericType taskDataSet, params object[] parameters) { }

        public virtual void ShowPanel(bool enable) { }

        public virtual void ShowResultInButtons(bool isCorrect) { }

        public virtual void QuestionCompleted()
        {
            // The blocker goes up before the answer is reported. TaskManager.PlayerAnswered waits
            // nextQuestionDelay and then calls CheckNextQuestion, unless time is up.
            SetBlocker(true);
            taskManager.PlayerAnswered(currentScore, totalScore, isCorrect);
        }

        public virtual void ShowContinueButton(bool enable)
        {
            if (continueButton != null)
            {
                continueButton.gameObject.SetActive(enable);
            }
        }

        public virtual void ContinueButtonClicked()
        {
            taskManager.PlayClickSfx();

            CreateNextQuestion();
        }

        public virtual void CheckNextQuestion() { }

        /// <summary>
        /// Destroys the whole panel GameObject; TaskManager.ClearCurrentTask uses this to remove
        /// the current task.
        /// </summary>
        public virtual void Erase()
        {
            Destroy(gameObject);
        }

        public virtual void SetBlocker(bool enable)
        {
            if (interactionBlocker != null)
            {
                interactionBlocker.SetActive(enable);
            }
        }

        public virtual TaskGenericType ReturnUsedDataSet()
        {
            // The default returns a new empty instance instead of null.
            return new TaskGenericType();
        }
    }
}
