/*
 * Runs one task at a time. CreateTaskUI picks a panel factory by the data set's exact runtime
 * type, places the panel under taskParent and calls Init, InitData and CreateNextQuestion in that
 * order. It then either shows the intro text or starts the timer. Panels report back through
 * PlayerAnswered, which waits and then asks for the next question, and through TaskCompleted or
 * TaskIncomplete, which record the unit status through LoginManager and notify PlayManager. The
 * class also gives panels shared services such as the click sound, stopping the timer and the
 * animating flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Template.Helpers;
using Zenject;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Template.PelroNor
{
    public class TaskManager : MonoBehaviour
    {
        public Settings settings = new Settings();

        [Header("Setup")]
        public Transform taskParent;
        public GameObject timeUpPanel;

        [Header("Runtime")]
        public int currentTaskScore;
        public TaskGenericUI currentTaskUI;
        public TaskGenericType currentTask;
        private bool currentQuestionResult;

        private Localization localization;
        private ContentManager contentManager;
        private PlayManager playManager;
        private GameManager gameManager;
        private AudioManager audioManager;
        private LevelGUI levelGUI;
        private LevelManager levelManager;
        private LoginManager loginManager;
        private IntroTaskPanel introTaskPanel;
        private TaskTrueFalseUI.Factory taskTrueFalseUIFactory;
        private TaskMultipleChoiceUI.Factory taskMultipleChoiceUIFactory;
        private TaskDecisionTreeUI.Factory taskDecisionTreeUIFactory;
        private TaskMemoryUI.Factory taskMemoryUIFactory; 
        private TaskDragUI.Factory taskDragUIFactory;

        [Inject]
        public void Construct(Settings settings, Localization localization, ContentManager contentManager, PlayManager playManager, GameManager gameManager, AudioManager audioManager,
            LevelGUI levelGUI, LevelManager levelManager, LoginManager loginManager, IntroTaskPanel introTaskPanel,
            TaskTrueFalseUI.Factory taskTrueFalseUIFactory, TaskMultipleChoiceUI.Factory taskMultipleChoiceUIFactory, 
            TaskDecisionTreeUI.Factory taskDecisionTreeUIFactory, TaskMemoryUI.Factory taskMemoryUIFactory, TaskDragUI.Factory taskDragUIFactory)
        {
            this.settings = settings;
            this.localization = localization;
            this.contentManager = contentManager;
            this.playManager = playManager;
            this.gameManager = gameManager;
            this.audioManager = audioManager;
            this.levelGUI = levelGUI;
            this.levelManager = levelManager;
            this.loginManager = loginManager;
            this.introTaskPanel = introTaskPanel;

            this.taskTrueFalseUIFactory = taskTrueFalseUIFactory;
            this.taskMultipleChoiceUIFactory = taskMultipleChoiceUIFactory;
            this.taskDecisionTreeUIFactory = taskDecisionTreeUIFactory;
            this.taskMemoryUIFactory = taskMemoryUIFactory;
            this.taskDragUIFactory = taskDragUIFactory;
        }

        public void ClearCurrentTask()
        {
            currentTask = null;
            currentQuestionResult = false;
            currentTaskScore = 0;

            // The timer is reset to 0 before the panel is destroyed with Erase.
            playManager.SetTimer(0);

            if (currentTaskUI != null)
            {
                currentTaskUI.Erase();
            }
        }

        public void CreateTaskUI(TaskGenericType taskGenericType)
        {
            currentQuestionResult = false;

            // currentTask is assigned inside the call, so it is already set when the switch runs
            // and when the lines below read it.
            CreateTaskSwitch(currentTask = taskGenericType);

            currentTaskUI.transform.SetParent(taskParent);
            // Scale and position are reset after reparenting so the panel fills the slot under
            // taskParent.
            currentTaskUI.transform.localScale = Vector3.one;
            currentTaskUI.transform.localPosition = Vector3.zero;
            currentTaskUI.Init(this, taskParent);
            currentTaskUI.InitData(currentTask);
            currentTaskUI.CreateNextQuestion();

            // When intro text exists, the timer is not started here and the intro panel is shown
            // instead.
            if (!currentTask.introText.IsNullOrEmpty())
            {
                ShowIntroTxt(currentTask.introText);
            }
            else
            {
                playManager.StartTimer();
            }
        }

        private void CreateTaskSwitch(TaskGenericType taskGenericType)
        {
            // Matches the exact runtime type, so a subclass of one of these sets falls through.
            // Any unmatched type keeps currentTaskUI unchanged.
            currentTaskUI = taskGenericType.GetType() switch
            {
                var type when type == typeof(TrueFalseSet) => taskTrueFalseUIFactory.Create(),
                var type when type == typeof(MultipleChoiceSet) => taskMultipleChoiceUIFactory.Create(),
                var type when type == typeof(DecisionTreeSet) => taskDecisionTreeUIFactory.Create(),
                var type when type == typeof(MemorySet) => taskMemoryUIFactory.Create(),
                var type when type == typeof(DragSet) => taskDragUIFactory.Create(),
                _ => currentTaskUI
            };
        }

        private void ShowIntroTxt(string txt)
        {
            introTaskPanel.UpdateIntroTxt(txt);
            introTaskPanel.ShowPanel(true);
        }

        public void PlayerAnswered(int currentScore, int totalScore, bool isCorrect = false)
        {
            currentQuestionResult = isCorrect;

            if (settings.debugOn)
            {
                Debug.Log((isCorrect ? "Correct" : "Wrong") + ", score: " + currentScore + "/" + totalScore);
            }

            if (settings.updateScorePoints)
            {
                // Only updates the on-screen score when settings.updateScorePoints is set; the
                // coroutine below starts either way.
                levelGUI.UpdateScore(currentScore, totalScore);
            }

            // The coroutine is started by name, using the string overload of StartCoroutine.
            StartCoroutine(nameof(NextQuestionSeq));
        }

        private IEnumerator NextQuestionSeq()
        {
            yield return new WaitForSeconds(settings.taskEffects.nextQuestionDelay);

            // Does nothing if the panel is gone or the session's time has run out.
            if (currentTaskUI != null && !gameManager.gameSession.timeUp)
            {
                currentTaskUI.CheckNextQuestion();
            }
        }

        public void TaskCompleted(int earnedScore, int totalScore)
        {
            // Must be stored before UpdateUnitStatus, which sends currentTaskScore along with
            // currentTask.taskId.
            currentTaskScore = earnedScore;

            if (settings.debugOn)
            {
                Debug.Log("TaskId: " + currentTask.taskId + " completed, earned points: " + currentTaskScore);
            }

            // The panel is only hidden here; unlike TaskIncomplete, this method does not call
            // ClearCurrentTask.
            currentTaskUI.ShowPanel(false);
            
            UpdateUnitStatus(UnitStatus.completed);
            playManager.TaskEnded(UnitStatus.completed);
        }

        public void TaskIncomplete()
        {
            // The status is recorded before ClearCurrentTask, because UpdateUnitStatus reads
            // currentTask.taskId and the clear step sets currentTask to null.
            UpdateUnitStatus(UnitStatus.incomplete);
            playManager.TaskEnded(UnitStatus.incomplete);
            ClearCurrentTask();
        }

        public void UpdateUnitStatus(UnitStatus newStatus)
        {
            // Needs both playManager.currentUnit and currentTask to be set.
            loginManager.UpdateUserDataLevels(playManager.currentUnit.settings.unitId, currentTask.taskId, currentTaskScore, newStatus, false);
            loginManager.UpdateScore(false);
        }

        public void StopTimer()
        {
            playManager.StopTimer();
        }

        public void TimeUpOkButtonClicked()
        {
            // Hides the time-up panel, then records the task as incomplete.
            timeUpPanel.gameObject.SetActive(false);
            TaskIncomplete();
        }

        public void PlayClickSfx()
        {
            // An empty clickSfx name skips the sound; otherwise the clip plays with 0 as the first
            // argument to PlayEffectClip.
            if (!settings.clickSfx.IsNullOrEmpty())
            {
                audioManager.PlayEffectClip(0, settings.clickSfx, true);
            }
        }

        public void SetAnimating(bool enable)
        {
            // Writes the flag on the game manager reached through playManager; TaskDragUI sets it
            // to true while its end sequence runs.
            playManager.gameManager.isAnimating = enable;
        }

        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
            public bool updateScorePoints;
            public int defaultTotalTaskScore;

            public string clickSfx;

            public TaskEffects taskEffects = new TaskEffects();

            public List<SettingGameObject> questionPrefabs = new List<SettingGameObject>();
            public List<SettingSprite> settingSprites = new List<SettingSprite>();

            public TaskTrueFalseUI.Settings taskTrueFalseUISettings = new TaskTrueFalseUI.Settings();
            public TaskMultipleChoiceUI.Settings taskMultipleChoiceSettings = new TaskMultipleChoiceUI.Settings();
            public TaskDecisionTreeUI.Settings taskDecisionTreeUISettings = new TaskDecisionTreeUI.Settings();
            public TaskMemoryUI.Settings taskMemoryUISettings = new TaskMemoryUI.Settings();
            public TaskDragUI.Settings taskDragUISettings = new TaskDragUI.Settings();

            /// <summary>
            /// Returns the first prefab entry whose description matches, or null if none does.
            /// </summary>
            public SettingGameObject ReturnTaskPrefab(string description)
            {
                return questionPrefabs.FirstOrDefault(item => item.description == description);
            }

            public SettingSprite ReturnSettingSprite(string description)
            {
                return settingSprites.FirstOrDefault(item => item.description == description);
            }

            [System.Serializable]
            public class TaskEffects
            {
                /// <summary>
                /// Seconds NextQuestionSeq waits before it calls CheckNextQuestion.
                /// </summary>
                public float nextQuestionDelay;
            }
        }

        [System.Serializable]
        public class SettingGameObject
        {
            public string description;
            public GameObject gameObject;
        }

        [System.Serializable]
        public class SettingSprite
        {
            public string description;
            public Sprite sprite;
        }
    }
}
