/*
 * Runs a branching question task in which every answer names the id of the question that follows
 * it. TaskManager calls Init, which builds a fixed pool of answer toggles from the shared settings
 * prefab, then InitData, which loads the question set, and then CreateNextQuestion. A click on a
 * toggle comes back through AnswerClicked, which stores the chosen answer and its target id in
 * shared state and shows the Continue button. Continue then jumps to that question, or ends the
 * task when the target id is zero or less. The reported score is the score of the last chosen
 * answer, measured against the best single answer score in the set.
 */
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Template.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    public class TaskDecisionTreeUI : TaskGenericUI
    {
        /// <summary>
        /// Pool of answer toggles reused for every question; InitAnswerButtons rebuilds it, and
        /// UpdateAnswers shows or hides its entries to fit the current question.
        /// </summary>
        private List<DecisionTreeToggle> answerToggles = new List<DecisionTreeToggle>();

        [Header("Questions")]
        public TextMeshProUGUI questionTxt;
        public Button endTaskButton;
        /// <summary>
        /// Id of the question CreateNextQuestion will load. InitData sets it to the first
        /// question's id, and each answer click overwrites it with that answer's targetQuestionId.
        /// </summary>
        private int nextQuestionId;
        private int totalQuestions;
        private DecisionTreeQuestion currentQuestion;

        [Header("Answers")]
        public Transform answerParent;
        public ToggleGroup toggleGroup;
        /// <summary>
        /// Fixed number of toggles in the pool. If a question has fewer answers, the extra toggles
        /// are hidden; if it has more, only this many of the shuffled answers are shown.
        /// </summary>
        [SerializeField] private int numberOfAnswerToggles;

        private DecisionTreeAnswer selectedAnswer;
        private DecisionTreeSet usedDataSet;

        private ContentManager contentManager;
        private Localization localization;
        private AudioManager audioManager;

        public Settings settings = new Settings();
        
        [Inject]
        public void Construct(ContentManager contentManager, Localization localization, AudioManager audioManager)
        {
            this.contentManager = contentManager;
            this.audioManager = audioManager;
            this.localization = localization;

            // Runs at injection, before Init, so answerParent must already be assigned in the
            // inspector.
            CheckReferences();
        }

        public override void Init(TaskManager taskManager, Transform parentTransform)
        {
            this.taskManager = taskManager;

            // The panel's own settings are replaced by the TaskManager copy, which supplies the
            // toggle prefab used in the next step.
            settings = taskManager.settings.taskDecisionTreeUISettings;

            InitAnswerButtons();
        }

        private void InitAnswerButtons()
        {
            // The list is emptied before it is refilled, so calling Init again does not leave
            // stale entries in the pool.
            answerToggles.Clear();

            for (int i = 0; i < numberOfAnswerToggles; i++)
            {
                var toggle = Instantiate(settings.desicionTreeToggle, answerParent).GetComponent<DecisionTreeToggle>();
                toggle.Init(this, toggleGroup);
                answerToggles.Add(toggle);
            }
        }

        public override void InitData(TaskGenericType taskDataSet, params object[] parameters)
        {
            var decisionTreeSet = taskDataSet as DecisionTreeSet;

            usedDataSet = Tools.CloneJson(decisionTreeSet);

            totalQuestions = decisionTreeSet.questions.Count;
            // Best score reachable in a single answer: the highest answerScore across all answers
            // of all questions. For example, answers scoring 0 and 5 on one question and 2 and 10
            // on another give 10. An empty questions list makes Max throw.
            totalScore = usedDataSet.questions.Max(item => item.answers.MaxBy(ans => ans.answerScore).answerScore);

            // The task starts at the first question in list order, whatever its id value is.
            nextQuestionId = usedDataSet.questions[0].questionId;
        }

        public override void CreateNextQuestion()
        {
            currentQuestion = ReturnQuestionById(nextQuestionId);

            // ReturnQuestionById returns null for an unknown id. In that case only a warning is
            // logged, and the panel and blocker stay as they were.
            if (currentQuestion != null)
            {
                questionTxt.text = currentQuestion.questionText;

                if (taskManager.settings.debugOn)
                {
                    Debug.Log("Loaded Question:\n" + JsonConvert.SerializeObject(currentQuestion, Formatting.Indented));
                }

                // Toggles are reset and the Continue and End buttons hidden before the new answers
                // are written, and input is unblocked only after that.
                ResetPanelItems();
                UpdateAnswers();
                SetBlocker(false);
            }
            else
            {
                Debug.LogWarning("Question Id not found");
            }
        }

        private void ResetPanelItems()
        {
            foreach (var toggle in answerToggles)
            {
                if (toggle != null)
                {
                    toggle.ResetValue();
                    toggle.ShowButton(true);
                }
            }

            ShowContinueButton(false);
            ShowEndTaskButton(false);
        }

        private void UpdateAnswers()
        {
            // The answers are shuffled in a separate list, so the order stored in the question set
            // is left unchanged.
            var answersCopy = currentQuestion.answers.ToList();
            answersCopy.Shuffle();

            for (int i = 0; i < numberOfAnswerToggles; i++)
            {
                if (i < answersCopy.Count)
                {
                    // The toggle stays in the group, so one answer is on at a time and
                    // SetAllTogglesOff below reaches it.
                    answerToggles[i].Init(this, toggleGroup);
                    answerToggles[i].InitData(answersCopy[i]);
                    answerToggles[i].UpdateAnswer(answersCopy[i].answerText);
                    answerToggles[i].ShowButton(true);
                }
                else
                {
                    answerToggles[i].ShowButton(false);
                }
            }

            // Clears a selection carried over from the previous question; Continue stays hidden
            // until the next AnswerClicked.
            toggleGroup.SetAllTogglesOff();
        }

        public override void ShowPanel(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public override void AnswerClicked(params object[] parameters)
        {
            base.AnswerClicked(parameters);

            // parameters[0] is expected to be the clicked DecisionTreeToggle. Clicking another
            // answer before Continue overwrites both selectedAnswer and nextQuestionId.
            var clickedAnswer = parameters[0] as DecisionTreeToggle;

            selectedAnswer = clickedAnswer.decisionTreeAnswer;
            nextQuestionId = selectedAnswer.targetQuestionId;

            if (taskManager.settings.debugOn)
            {
                Debug.Log("Select answer with targetQuestionId: " + nextQuestionId);
            }

            ShowContinueButton(true);
        }

        public override void ContinueButtonClicked()
        {
            taskManager.PlayClickSfx();

            ShowContinueButton(false);

            // A positive target id continues the tree: a target of 3 loads the question whose id
            // is 3, while 0 or a negative value finishes the task.
            if (nextQuestionId > 0)
            {
                CreateNextQuestion();
            }
            else
            {
                // The timer stops and the answers are hidden before any feedback appears, so no
                // further answer can be picked.
                taskManager.StopTimer();
                answerParent.gameObject.SetActive(false);

                // Feedback comes from the final chosen answer. Without feedback the task completes
                // at once; with feedback it waits for the End Task button.
                if (selectedAnswer.feedbackText.IsNullOrEmpty())
                {
                    EndTask();
                }
                else
                {
                    ShowFeedbackText();
                    ShowEndTaskButton(true);
                }
            }
        }

        public void ShowFeedbackText()
        {
            questionTxt.text = selectedAnswer.feedbackText;
        }

        private void ShowEndTaskButton(bool enable)
        {
            if (endTaskButton != null)
            {
                endTaskButton.gameObject.SetActive(enable);
            }
        }

        public void EndTaskButtonClicked()
        {
            taskManager.PlayClickSfx();

            EndTask();
        }

        private void EndTask()
        {
            if (taskManager.settings.debugOn)
            {
                Debug.Log("Answer score: " + selectedAnswer.answerScore);
            }

            // Only the last answer's score counts; scores from earlier answers along the path are
            // not added.
            currentScore = selectedAnswer.answerScore;

            taskManager.TaskCompleted(currentScore, totalScore);
        }

        private DecisionTreeQuestion ReturnQuestionById(int questionId)
        {
            // If several questions share an id, the first one in the list wins.
            return usedDataSet.questions.FirstOrDefault(item => item.questionId == questionId);
        }

        public override TaskGenericType ReturnUsedDataSet()
        {
            return usedDataSet;
        }

        private void CheckReferences()
        {
            // Falls back to a ToggleGroup found in the children when none was assigned.
            if (toggleGroup == null)
            {
                toggleGroup = GetComponentInChildren<ToggleGroup>();
            }

            answerToggles = answerParent.GetComponentsInChildren<DecisionTreeToggle>().ToList();
        }

        public class Factory : PlaceholderFactory<TaskDecisionTreeUI> { }

        [System.Serializable]
        public class Settings
        {
            [Tooltip("Desicion tree toggle")]
            public GameObject desicionTreeToggle;
        }
    }
}
