using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using Newtonsoft.Json;
using Template.Helpers;

namespace Template.PelroNor {
    /// <summary>
    /// Multiple-choice task: asks every question once in random order, with shuffled answers, and
    /// scores each confirmed answer.
    /// </summary>
    public class TaskMultipleChoiceUI : TaskGenericUI
    {
        [Header("Questions")]
        public GameObject questionPanel;                  //holds all question and answers
        public TextMeshProUGUI questionTxt;                 //for question text, if any
        public TextMeshProUGUI questionNumber;
        public Image questionImage;
        [Header("Answers")]
        public Transform answerParent;
        public ToggleGroup toggleGroup;
        [SerializeField]
        private int numberOfAnswerToggles;
        private List<AnswerToggle> answerToggles = new List<AnswerToggle>();

        public Settings settings = new Settings();
        [Header("Miscellaneous")]
        public GameObject feedbackpanel;                  //holds feedback text, if any
        public TextMeshProUGUI feedbackTxt;                 //for feedback text, if any
        public Button endTaskButton;              //button that ends the task after the feedback

        private int totalQuestions;                     //total amount of questions
        private MultipleChoiceSet usedDataSet;                //dataset being used for this task
        private List<MultipleChoiceQuestion> remainingQuestions;   //list of available questions
        private MultipleChoiceQuestion currentQuestion;           //which question is being shown
        private AnswerToggle selectedAnswer;              //the button being clicked
        private int correctPoints;                      //how many points are fetched per correct answer

        //--------------------------------------//
        private ContentManager contentManager;
        private Localization localization;
        private AudioManager audioManager;
        private LevelManager levelManager;

        [Inject]
        public void Construct(ContentManager contentManager,
                                        Localization localization,
                                        AudioManager audioManager,
                                        LevelManager levelManager)
        {
            this.contentManager = contentManager;
            this.audioManager = audioManager;
            this.localization = localization;
            this.levelManager = levelManager;

            // Any toggles found here are dropped when Init clears the list and builds it again
            // from the prefab.
            CheckReferences();
        }
        //--------------------------------------//



        /// <summary>
        /// Called when the taskUI is instantiated in TaskManager
        /// </summary>
        public override void Init(TaskManager taskManager, Transform parentTransform)
        {
            this.taskManager = taskManager;
            settings = taskManager.settings.taskMultipleChoiceSettings;

            currentScore = 0;
            // Starts at -1 so the first CreateNextQuestion makes it 0, which indexes the first
            // question.
            questionCounter = -1;


            InitAnswerButtons();
        }
        private void InitAnswerButtons()
        {
            answerToggles.Clear();

            //create all buttons that might be used.
            for (int i = 0; i < numberOfAnswerToggles; i++)
            {
                // The prefab must carry an AnswerToggle component, or GetComponent returns null
                // and Init throws.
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
            MultipleChoiceSet newDataSet = taskDataSet as MultipleChoiceSet;

            //clone to remove all player input data etc.
            usedDataSet = Tools.CloneJson(newDataSet);
            // Questions are added back one by one as they are asked, so the returned dataset lists
            // them in the order shown, with the player's answers.
            usedDataSet.questions.Clear(); //clear questions

            //clone list so all questions can be returned after answering
            remainingQuestions = Tools.CloneJson(newDataSet).questions.ToList();

            // Counted from the source list, because the list above gets shorter as questions are
            // drawn.
            totalQuestions = newDataSet.questions.Count;

            //how many points per correct questions?
            correctPoints = usedDataSet.categoryId != levelManager.settings.specialCategoryId ? settings.correctPoints : settings.finalTaskCorrectPoints;

            totalScore = totalQuestions * correctPoints;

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
            //show question and answer panels
            questionPanel.SetActive(true);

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
            // The localized format receives the 1-based question number and the total. For
            // example, counter 0 of 5 gives 1 and 5.
            questionNumber.text = string.Format(localization.Txt(settings.questionNumberVarLocaleKey), questionCounter + 1, totalQuestions);
            questionTxt.text = currentQuestion.questionText;

            // A sprite is loaded only when an image name is given. Otherwise the image object is
            // hidden and its old sprite stays.
            if (!Tools.IsNullOrEmpty(currentQuestion.questionImage))
                questionImage.sprite = contentManager.ReturnSprite(currentQuestion.questionImage);

            questionImage.gameObject.SetActive(!Tools.IsNullOrEmpty(currentQuestion.questionImage));
        }
        private void UpdateAnswers()
        {
            //clone answers list and shuffle
            List<MultipleChoiceAnswer> newAnswerList = currentQuestion.answers.ToList();
            // The shuffle works on a copy, so the question's own answer order is left as stored.
            newAnswerList.Shuffle();

            //set answer toggle text and assign right/wrong answer. 
            //toggles without an answer are hidden.
            for (int i = 0; i < numberOfAnswerToggles; i++)
            {
                if (newAnswerList.Count > i)
                {
                    answerToggles[i].Init(this, toggleGroup);
                    answerToggles[i].UpdateCorrect(newAnswerList[i].isCorrect);
                    answerToggles[i].UpdateAnswer(newAnswerList[i].answerText);
                    answerToggles[i].ShowButton(true);
                }
                else
                {
                    answerToggles[i].ShowButton(false);
                }
            }

            //turn off all toggles, because we want the toggle group to respond to a player input unchecking it.
            toggleGroup.SetAllTogglesOff(true);
        }
        public override void ShowPanel(bool enable)
        {
            gameObject.SetActive(enable);
        }
        //--------------------------------------//
        //                  FLOW                //
        //--------------------------------------//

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

        /// <summary>
        /// Saves the answer and updates the score before reporting, so PlayerAnswered receives the
        /// score that already includes this answer.
        /// </summary>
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
                currentScore += correctPoints;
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
                // Marks the manager as animating before the end sequence starts its delay.
                taskManager.SetAnimating(true);
                StartCoroutine(EndTaskSeq());
            }
        }
        /// <summary>
        /// The timer stops before the delay, so the delay and the feedback are not timed.
        /// </summary>
        private IEnumerator EndTaskSeq()
        {
            //stop timer
            taskManager.StopTimer();

            //delay
            yield return new WaitForSeconds(settings.endTaskDelay);

            //hide answer panel
            questionPanel.SetActive(false);
            answerParent.gameObject.SetActive(false);


            // With no feedback text the task completes at once. Otherwise completion waits for
            // EndTaskButtonClicked.
            if (Tools.IsNullOrEmpty(usedDataSet.feedbackText))
                //end task
                EndTask();
            else
            {
                //show feedback
                ShowFeedbackText(true);
                ShowEndTaskButton(true);
            }
        }
        public void ShowFeedbackText(bool enable)
        {
            //only do something if the panel is assigned
            if (feedbackpanel != null)
                feedbackpanel.SetActive(enable);

            //if the panel should be shown, and the reference is assigned, set the relevant text
            if (enable && feedbackTxt != null)
                feedbackTxt.text = usedDataSet.feedbackText;
        }
        
        private void ShowEndTaskButton(bool enable)
        {
            //only do something if the button is assigned
            if (endTaskButton != null)
                endTaskButton.gameObject.SetActive(enable);
        }

        public void EndTaskButtonClicked()
        {
            //play click sound
            taskManager.PlayClickSfx();

            EndTask();
        }

        private void EndTask()
        {
            taskManager.TaskCompleted(currentScore, totalScore);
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
            // The result sprite and the sound are both chosen by the key "correct" or "wrong".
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
            // Any toggles found here are replaced when Init rebuilds the list.
            if (answerToggles == null || (answerToggles != null && !answerToggles.Any()))
                answerToggles = answerParent.GetComponentsInChildren<AnswerToggle>().ToList();
        }

        public class Factory : PlaceholderFactory<TaskMultipleChoiceUI> { }

        [System.Serializable]
        public class Settings
        {
            public int correctPoints;
            public int finalTaskCorrectPoints;
            public string questionNumberVarLocaleKey;
            public float endTaskDelay;
            public GameObject answerTogglePrefab;
        }
    }
}
