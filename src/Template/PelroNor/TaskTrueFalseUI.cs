using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Newtonsoft.Json;
using Template.Helpers;

namespace Template.PelroNor {
    /// <summary>
    /// True/false task: two fixed toggles per statement, questions drawn in random order, points
    /// for each correct answer.
    /// </summary>
    public class TaskTrueFalseUI : TaskGenericUI
    {
        [Header("Questions")]
        public TextMeshProUGUI questionTxt;                 //for question text, if any
        public TextMeshProUGUI questionNumber;

        //--answer section--
        private TrueFalseQuestion currentQuestion;           //which question is being shown
        private List<TrueFalseQuestion> remainingQuestions;   //list of available questions
        [Header("Answers")]
        public Transform answerParent;
        public ToggleGroup toggleGroup;
        private List<AnswerToggle> answerToggles = new List<AnswerToggle>();
        /// <summary>
        /// Exactly two toggles: index 0 is true and index 1 is false. UpdateAnswers relies on both
        /// indexes.
        /// </summary>
        private int numberOfAnswerToggles = 2;
        private AnswerToggle selectedAnswer;              //the button being clicked

        private int totalQuestions;                     //total amount of questions
        private TrueFalseSet usedDataSet;                //dataset being used for this task
        [Header("Miscellaneous")]
        public Settings settings = new Settings();

        //--------------------------------------//
        private Localization localization;
        private AudioManager audioManager;

        [Inject]
        public void Construct(Localization localization,
                                        AudioManager audioManager)
        {
            this.localization = localization;
            this.audioManager = audioManager;

            CheckReferences();
        }
        //--------------------------------------//


        /// <summary>
        /// Called when the taskUI is instantiated in TaskManager
        /// </summary>
        public override void Init(TaskManager taskManager, Transform parentTransform)
        {
            this.taskManager = taskManager;
            settings = taskManager.settings.taskTrueFalseUISettings;
            // Starts at -1 so the first CreateNextQuestion makes it 0.
            questionCounter = -1;

            InitAnswerButtons();
        }
        private void InitAnswerButtons()
        {
            answerToggles.Clear();

            //create all buttons that might be used.
            for (int i = 0; i < numberOfAnswerToggles; i++)
            {
                AnswerToggle newButton = Instantiate(settings.answerTogglePrefab, answerParent).GetComponent<AnswerToggle>();
                newButton.Init(this, toggleGroup);
                answerToggles.Add(newButton);
            }
        }
        /// <summary>
        /// Called at the beginning of the game to load data into the task
        /// </summary>
        public override void InitData(TaskGenericType taskDataSet, params object[] parameters)
        {
            //cast incoming data to the correct type for this task
            TrueFalseSet newDataSet = taskDataSet as TrueFalseSet;

            //clone to remove all player input data etc.
            usedDataSet = Tools.CloneJson(newDataSet);
            // Questions are added back in the order they are asked, so the returned dataset
            // records that order with the player's answers.
            usedDataSet.questions.Clear(); //clear questions

            //clone list so all questions can be returned after answering
            remainingQuestions = Tools.CloneJson(newDataSet).questions.ToList();

            totalQuestions = newDataSet.questions.Count;

            // For example, 8 questions at 5 points each give a totalScore of 40.
            totalScore = totalQuestions * settings.correctPoints;

        }
        /// <summary>
        /// Start the next question, data is passed to this method via the taskManager which propagates it down from UIManager (your dataset)
        /// </summary>
        public override void CreateNextQuestion()
        {
            //busy with new question, so count up
            questionCounter++;

            //get random question from dataset, and remove it from the remaining questions list
            currentQuestion = remainingQuestions.GetRandomItem(true);
            usedDataSet.questions.Add(currentQuestion);

            if (taskManager.settings.debugOn)
                Debug.Log("Loaded Question:\n" + JsonConvert.SerializeObject(currentQuestion, Formatting.Indented));

            ////configure the Question Panel
            ResetPanelItems();
            UpdateQuestion();
            UpdateAnswers();

            SetBlocker(false);
        }
        private void ResetPanelItems()
        {
            //reset all buttons
            foreach (AnswerToggle button in answerToggles)
            {
                if (button != null)
                {
                    button.ResetValue();
                    button.ShowButton(true);
                }
            }
            ShowContinueButton(false);
        }
        private void UpdateQuestion()
        {
            questionNumber.text = string.Format(localization.Txt(settings.questionNumberVarLocaleKey), (questionCounter + 1), totalQuestions);
            questionTxt.text = currentQuestion.questionText;
        }
        private void UpdateAnswers()
        {
            //set answer toggle text and assign right/wrong answer
            //true
            answerToggles[0].UpdateAnswer(localization.Txt("true"));
            //false
            answerToggles[1].UpdateAnswer(localization.Txt("false"));

            // isCorrect means the statement is true, so the first toggle is the right answer.
            // Otherwise the second one is.
            if (currentQuestion.isCorrect)
            {
                answerToggles[0].UpdateCorrect(true);
                answerToggles[1].UpdateCorrect(false);
            }
            else
            {
                answerToggles[0].UpdateCorrect(false);
                answerToggles[1].UpdateCorrect(true);
            }
        }

        //--------------------------------------//
        //                  FLOW                //
        //--------------------------------------//

        /// <summary>
        /// Is a panel shown?
        /// </summary>
        public override void ShowPanel(bool enable)
        {
            gameObject.SetActive(enable);
        }
        /// <summary>
        /// User has clicked an item that was just set visible/checked. Check for correct or not and set feedback.
        /// </summary>
        public override void AnswerClicked(params object[] parameters)
        {
            base.AnswerClicked(parameters);

            var newButton = parameters[0] as AnswerToggle;

            selectedAnswer = newButton;

            //get correct status
            isCorrect = selectedAnswer.isCorrect;

            if (taskManager.settings.debugOn)
                Debug.Log("Clicked answer: " + selectedAnswer.buttonTxt.text);

            ShowContinueButton(true);
        }

        public override void ContinueButtonClicked()
        {
            SetBlocker(true);

            ShowContinueButton(false);
            ShowAnswers(false);

            //save the player input into the used dataset
            currentQuestion.playerAnswer = selectedAnswer.buttonTxt.text;
            currentQuestion.playerAnswerCorrect = isCorrect;

            //if correct, award points
            if (isCorrect)
            {
                currentScore += settings.correctPoints;
            }

            //play click sound
            taskManager.PlayClickSfx();

            taskManager.PlayerAnswered(currentScore, totalScore, isCorrect);
        }

        public void ShowAnswers(bool enable)
        {
            //show or hide all answer toggles
            foreach (AnswerToggle toggle in answerToggles)
            {
                if (toggle != null)
                    toggle.ShowButton(enable);
            }
        }
        /// <summary>
        /// After the player had confirmed the answer by the input button, this method checks whether there are still any questions left. If yes, new question, else, end task.
        /// </summary>
        public override void CheckNextQuestion()
        {
            //if all questions dont have player answers, create new question
            if (questionCounter + 1 < totalQuestions)
                CreateNextQuestion();
            else
            {
                //end task
                taskManager.StopTimer();
                taskManager.TaskCompleted(currentScore, totalScore);
            }
        }
        /// <summary>
        /// At the end of the task, return the used dataset, incl answers provided by the player
        /// </summary>
        /// <returns></returns>
        public override TaskGenericType ReturnUsedDataSet()
        {
            return usedDataSet;
        }
        /// <summary>
        /// *Task specific
        /// Show if the provided answer was correct/wrong
        /// </summary>
        public override void ShowResultInButtons(bool isCorrect)
        {
            selectedAnswer.ShowResult(true, taskManager.settings.ReturnSettingSprite(isCorrect ? "correct" : "wrong").sprite);

            //play correct/wrong sound
            audioManager.PlayEffectClip(0, isCorrect ? "correct" : "wrong");

            //hide continue button
            QuestionCompleted();
        }
        /// <summary>
        /// Upon construct, we check for any unassigned references and try to find them.
        /// </summary>
        private void CheckReferences()
        {
            // Searches this object's children when no toggle group is assigned.
            if (toggleGroup == null)
                toggleGroup = GetComponentInChildren<ToggleGroup>();

            // Any toggles found here are replaced when Init rebuilds the list.
            if (answerToggles == null || (answerToggles != null && !answerToggles.Any()))
                answerToggles = answerParent.GetComponentsInChildren<AnswerToggle>().ToList();
        }
        public class Factory : PlaceholderFactory<TaskTrueFalseUI> { }

        [System.Serializable]
        public class Settings
        {
            public int correctPoints;
            public string questionNumberVarLocaleKey;
            public GameObject answerTogglePrefab;

        }
    }
}
