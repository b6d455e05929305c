/*
 * Runs one task on screen. CreateSelectedTask looks up the task for currentTaskSavedData, updates
 * the level GUI, sets up the timer from the task's time limit and builds the task UI before
 * showing the play panel. Player actions and the end of a task are passed to SceneStateManager as
 * named events, and TimeUp records the timeout in the game session. currentTaskSavedData must be
 * set before CreateSelectedTask is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Template.Helpers;
using Newtonsoft.Json;
using System;

namespace Template.PelroNor
{
    public class PlayManager : MonoBehaviour
    {
        [Serializable]
        public class Settings : BaseSettings
        {
        }

        private int timerDuration;

        public Settings settings = new Settings();

        [HideInInspector]
        public Unit currentUnit; //UI
        [HideInInspector]
        public LessonProgress currentTaskSavedData;
        public GameObject playPanel;
        public Image interactionBlocker;
        public Transform timerParticleTarget;

        [HideInInspector] 
        public GameManager gameManager;
        private HelpersSettings helpersSettings;
        private TaskManager taskManager;
        private SceneStateManager sceneStateManager;
        private Timer timer;
        private LevelGUI levelGUI;
        private ContentManager contentManager;
        private AvatarManager avatarManager;
        private FinalResultPanel finalResultPanel;

        [Inject]
        public void Construct(Settings settings, TaskManager taskManager, SceneStateManager sceneStateManager, GameManager gameManager, HelpersSettings helpersSettings, Timer timer, LevelGUI levelGUI, ContentManager contentManager, AvatarManager avatarManager, FinalResultPanel finalResultPanel)
        {
            this.settings = settings;
            this.taskManager = taskManager;
            this.sceneStateManager = sceneStateManager;
            this.gameManager = gameManager;
            this.helpersSettings = helpersSettings;
            this.timer = timer;
            this.levelGUI = levelGUI;
            this.contentManager = contentManager;
            this.avatarManager = avatarManager;
            this.finalResultPanel = finalResultPanel;
        }

        public void CreateSelectedTask() 
        {
            // Looks up by lessonId; an unknown id logs a warning and leaves the panel as it was.
            TaskGenericType selectedTask = contentManager.ReturnTaskByTaskId(currentTaskSavedData.lessonId);
            if (selectedTask == null)
            {
                Debug.LogWarning("Missing task with lessonId: " + currentTaskSavedData.lessonId);
                return;
            }

            if (settings.debugOn) Debug.Log("Loaded task:\n" + JsonConvert.SerializeObject(selectedTask, Formatting.Indented));
            levelGUI.UpdatePlayerAvatar(avatarManager.ReturnCurrentAvatarSprite());
            levelGUI.UpdateTexts(selectedTask);
            // The timer is reset here but not started; StartTimer does that.
            SetTimer(selectedTask.timeLimit);
            taskManager.CreateTaskUI(selectedTask);
            ShowPlayPanel(true);
        }

        public void ShowPlayPanel(bool enable)
        {
            playPanel.gameObject.SetActive(enable);
        }

        public void SetInteraction(bool enable)
        {
            // The blocker is active when interaction is off, so SetInteraction(false) covers the
            // UI.
            interactionBlocker.gameObject.SetActive(!enable);
        }

        public void SetTimer(int timerVal)
        {
            timerDuration = timerVal;
            // A 30 second limit becomes 30000.
            timer.totalTime = timerDuration * 1000; //countdown timer; time in miliseconds
            ResetTimer();
        }

    public void ResetTimer()
        {
            timer.Reset();
            // The timer is active only if timers are on in the helper settings.
            timer.Activate(helpersSettings.timerSettings.timerOn);
       
            levelGUI.InitTimer(timerDuration);
        }

        public void StartTimer()
        {
            timer.StartTimer();
            // Starting the timer also clears the animating flag in GameManager.
            gameManager.isAnimating = false;
        }

        public void PauseTimer(bool paused)
        {
            timer.Pause(paused);
        }

        public void StopTimer()
        {
            timer.Stop();
        }

        public void SelectAnswer(AnswerItem answerItem)
        {
            sceneStateManager.PlayerEvent("SelectAnswer", answerItem);
        }

        public void AnswerFeedbackCompleted(AnswerItem answerItem)
        {
            sceneStateManager.PlayerEvent("AnswerFeedbackCompleted", answerItem);
        }

        public void TaskEnded(UnitStatus unitStatus)
        {
            // Marks the next run as a new game before the state machine handles the end.
            gameManager.gameSession.newGame = true;
            // Event names are matched as strings by the scene state manager.
            sceneStateManager.PlayerEvent("taskEnded", unitStatus);
        }

        public void TimeUp()
        {
            if (settings.debugOn) Debug.Log("Time up");
            gameManager.gameSession.timeUp = true;
            // A timeout rules out a perfect level for this session.
            gameManager.gameSession.perfectLevel = false;
            taskManager.timeUpPanel.gameObject.SetActive(true);
        }

    public void ReturnToMenu()
        {
            // The current task is cleared before the state changes to login.
            taskManager.ClearCurrentTask();
            sceneStateManager.ChangeState(SceneStateType.login);
        }
    }
}
