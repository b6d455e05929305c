using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using Newtonsoft.Json;
using Template.Helpers;
namespace Template.PelroNor {
    /// <summary>
    /// Memory task: every answer becomes two cards that share a matchId, and the score is given
    /// once, after every card has been matched.
    /// </summary>
    public class TaskMemoryUI : TaskGenericUI
    {
        //--question section--
        public GameObject questionPanel;                  //holds all question and answers
        public TextMeshProUGUI questionTxt;                 //for question text, if any

        public List<MemoryButton> memoryButtons = new List<MemoryButton>();
        public Transform answerParent;

        public GameObject feedbackpanel;                  //holds feedback text, if any
        public TextMeshProUGUI feedbackTxt;                 //for feedback text, if any
        public Button endTaskButton;              //button that ends the task after the feedback

        //misc
        private int totalMatchSets;  //amount of correct matches
        /// <summary>
        /// Counts how many buttons of the pair being checked have finished showing their feedback.
        /// CheckRemainingMatches only goes on once this reaches 2.
        /// </summary>
        private int buttonsCompletedShow = 0;
        public Settings settings = new Settings();


        private MemoryButton selectedButton;  //the button being clicked
        /// <summary>
        /// Null means no card is waiting for a partner, so the next click opens a new pair.
        /// </summary>
        private MemoryButton openButton;      //the button that is open, awaiting match check

        private MemorySet usedDataSet;        //dataset being used for this task

        //--------------------------------------//
        private ContentManager contentManager;
        private Localization localization;
        private AudioManager audioManager;
        private AnimHelper animHelper;

        [Inject]
        public void Construct(ContentManager contentManager,
                                        Localization localization,
                                        AudioManager audioManager,
                                        AnimHelper animHelper)
        {
            this.contentManager = contentManager;
            this.audioManager = audioManager;
            this.localization = localization;
            this.animHelper = animHelper;

            // Runs at injection, before Init, so memoryButtons can be filled from the scene before
            // any question is built.
            CheckReferences();
        }
        //--------------------------------------//

        /// <summary>
        /// Called when the taskUI is instantiated in TaskManager
        /// </summary>
        public override void Init(TaskManager taskManager, Transform parentTransform)
        {
            this.taskManager = taskManager;
            // Replaces the field's default settings with the shared TaskManager settings, so
            // inspector values on this component are not used after Init.
            settings = taskManager.settings.taskMemoryUISettings;
        }
        /// <summary>
        /// Called at the beginning of the game to load data into the task
        /// </summary>
        public override void InitData(TaskGenericType taskDataSet, params object[] parameters)
        {
            //cast incoming data to the correct type for this task
            MemorySet newDataSet = taskDataSet as MemorySet;

            //clone to remove all player input data etc.
            usedDataSet = Tools.CloneJson(newDataSet);

            // The maximum score is a flat amount and does not depend on the number of pairs.
            totalScore = settings.totalCorrectPoints;
            // One match set per answer. For example, 6 answers form 6 sets, which need 12 buttons.
            totalMatchSets = usedDataSet.answers.Count;
        }
        /// <summary>
        /// Start the next question, data is passed to this method via the taskManager which propagates it down from UIManager (your dataset)
        /// </summary>
        public override void CreateNextQuestion()
        {
            //configure the Question Panel
            questionTxt.text = Tools.OrDefault(usedDataSet.questionText, localization.Txt(settings.defaultQuestionTxtLocaleKey));
            // Buttons are reset before new match ids and texts are written into them.
            ResetPanelItems();

            UpdateAnswerButtons();

            SetBlocker(false);
        }
        /// <summary>
        /// Reset all question panel items
        /// </summary>
        private void ResetPanelItems()
        {
            //show question and answer panels
            answerParent.gameObject.SetActive(true);
            questionPanel.SetActive(true);

            //reset all Memory Buttons
            foreach (MemoryButton button in memoryButtons)
            {
                if (button != null)
                {
                    // Init is repeated on every reset so each button holds this task and the anim
                    // helper before it is used.
                    button.Init(this, animHelper);
                    button.ResetValue();
                }
            }

            // Clears any count left over from an earlier pair so a new pair cannot finish after a
            // single feedback.
            buttonsCompletedShow = 0;
        }
        /// <summary>
        /// Assign both sides of every answer to a pair of buttons, and shuffle the buttons if needed
        /// </summary>
        private void UpdateAnswerButtons()
        {
            //every answer needs two buttons, one for each side
            if (usedDataSet.answers.Count * 2 != memoryButtons.Count)
            {
                Debug.LogWarning("Memory answers and buttons mismatch");
                taskManager.TaskCompleted(currentScore, totalScore);
                return;
            }

            for (int i = 0; i < usedDataSet.answers.Count; i++)
            {
                // Buttons 2i and 2i+1 form answer i: side A goes on the even index and side B on
                // the odd one. For example, answer 2 uses buttons 4 and 5.
                memoryButtons[i * 2].UpdateMatchId(i);
                memoryButtons[i * 2 + 1].UpdateMatchId(i);
                memoryButtons[i * 2].UpdateTxt(usedDataSet.answers[i].sideAText);
                memoryButtons[i * 2 + 1].UpdateTxt(usedDataSet.answers[i].sideBText);
            }

            //shuffle the buttons in the hierarchy
            if (settings.shuffleItems)
                ListExtensions.ShuffleSiblingIndexOrder(memoryButtons.Select(item => item.transform).ToList());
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

            var newButton = parameters[0] as MemoryButton;

            selectedButton = newButton;

            if (taskManager.settings.debugOn)
                Debug.Log("Clicked button with matchId: " + selectedButton.matchId + ", txt: " + selectedButton.buttonTxt.text);

            selectedButton.UpdateButtonState(MemoryButtonState.open);

            //if no open button found, set this one as the open button
            if (openButton == null)
            {
                if (taskManager.settings.debugOn)
                    Debug.Log("Set as OpenButton");
                openButton = selectedButton;

            }
            //if open button found, its the second button clicked, so check for match.
            else
            {
                // Input stays blocked while the pair shows its feedback, so a third card cannot be
                // opened. CheckRemainingMatches unblocks it again.
                SetBlocker(true);
                bool isMatch = CheckMatch(openButton, selectedButton);

                if (taskManager.settings.debugOn)
                    Debug.Log("Check OpenButton matchId: " + openButton.matchId + ", and SelectedButton matchId: " + selectedButton.matchId + ", " + isMatch);

                // Both cards get the same result. Two feedback completions are needed before
                // CheckRemainingMatches moves on.
                selectedButton.AnswerFeedback(isMatch);
                openButton.AnswerFeedback(isMatch);
            }
        }
        private bool CheckMatch(MemoryButton buttonA, MemoryButton buttonB)
        {
            return buttonA.matchId == buttonB.matchId;
        }

        /// <summary>
        /// Goes on only on its second call for a pair. It then clears the selection and either
        /// unblocks input or ends the task.
        /// </summary>
        public void CheckRemainingMatches()
        {
            buttonsCompletedShow++;

            //only proceed if the correct amount of matched buttons have been shown
            if (buttonsCompletedShow < 2)
                return;

            //clear selections
            openButton = selectedButton = null;

            //check if elements are left in the memoryButton list that are not showcorrect
            //if elements are found, reset ShowCompleted amount and reset answers, otherwise end the task
            if (memoryButtons.Where(item => item.memoryButtonState != MemoryButtonState.correct).ToList().Any())
            {
                buttonsCompletedShow = 0;
                SetBlocker(false);
                return;


            }
            //end the task
            else
            {

                // Marks the manager as animating before the end sequence starts its delay.
                taskManager.SetAnimating(true);
                StartCoroutine(EndTaskSeq());
            }
        }
        /// <summary>
        /// The timer stops first, so the end delay and the feedback are not timed.
        /// </summary>
        private IEnumerator EndTaskSeq()
        {
            //stop timer
            taskManager.StopTimer();

            //delay after correct match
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
        /// <summary>
        /// The feedback references may be left unassigned. Each one is checked for null on its own.
        /// </summary>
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
            //calculate score
            CalculateScore();

            taskManager.TaskCompleted(currentScore, totalScore);
        }
        /// <summary>
        /// Because this is a memory game, the score doesnt get calculated per item answered, but is instead calculated at the end. 
        /// </summary>
        private void CalculateScore()
        {
            // The task only ends when every pair is matched, so the score is always the full
            // totalCorrectPoints, no matter how many wrong tries were made.
            currentScore = settings.totalCorrectPoints;
        }

        public override TaskGenericType ReturnUsedDataSet()
        {
            return usedDataSet;
        }

        /// <summary>
        /// After the task is completed, and the close button has been hit, the UI module removes itself.
        /// </summary>
        public override void ShowPanel(bool enable)
        {
            gameObject.SetActive(enable);
        }
        /// <summary>
        /// Upon construct, we check for any unassigned references and try to find them.
        /// </summary>
        private void CheckReferences()
        {
            //make sure all references are filled in
            if (memoryButtons == null || (memoryButtons != null && !memoryButtons.Any()))
                memoryButtons = answerParent.GetComponentsInChildren<MemoryButton>().ToList();

        }

        public class Factory : PlaceholderFactory<TaskMemoryUI> { }

        [System.Serializable]
        public class Settings
        {
            public int totalCorrectPoints;
            public string defaultQuestionTxtLocaleKey;
            public bool shuffleItems;
            public float showMatchDelay;
            public float endTaskDelay;
            public Sprite memoryButtonClosed;
            public Sprite memoryButtonOpen;
            public Sprite memoryButtonCheck;
            public Sprite memoryButtonWrong;
            public AnswerFeedbackSettings answerFeedbackSettings = new AnswerFeedbackSettings();

            /// <summary>
            /// Indexed by matchId, so one entry is needed per answer. A missing entry gives a null
            /// correct sprite.
            /// </summary>
            public List<MemoryButtonSet> memoryButtonCorrectSets = new List<MemoryButtonSet>();

        }

        public Sprite ReturnMemoryButtonSprite(MemoryButtonState memoryButtonState, int matchId)
        {
            switch (memoryButtonState)
            {
                case MemoryButtonState.wrong:
                    return settings.memoryButtonWrong;
                case MemoryButtonState.open:
                    return settings.memoryButtonOpen;
                case MemoryButtonState.closed:
                    return settings.memoryButtonClosed;
                case MemoryButtonState.correct:
                    return ReturnMemoryButtonCorrectSet(matchId);
            }
            // States not handled above return no sprite.
            return null;
        }
        public Sprite ReturnMemoryButtonCorrectSet(int index)
        {
            MemoryButtonSet memoryButtonSet = null;

            // An index past the end of the list returns null instead of throwing.
            if (index < settings.memoryButtonCorrectSets.Count)
                memoryButtonSet = settings.memoryButtonCorrectSets[index];

            if (memoryButtonSet == null)
                return null;

            return memoryButtonSet.correctSprite;

        }
    }

    [System.Serializable]
    public class MemoryButtonSet
    {
        public string name;
        public Sprite correctSprite;
    }

    [System.Serializable]
    public class AnswerFeedbackSettings
    {
        public float startDelay;
        /// <summary>
        /// These defaults apply unless they are overridden in serialized data.
        /// </summary>
        public int flashTimes = 6;
        public float flashInterval = 0.2f;
        public float endDelay = 0.5f;
        public List<GameState> activeGameStates = new List<GameState> { GameState.inGame };
    }
}
