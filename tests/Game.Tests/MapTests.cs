/*
 * Checks the level map, a unit's task list, and the play screen with its timer, all driven through
 * clicks on a freshly started scene. Most tests reach the map through Login and EnterMap. OpenTask
 * goes further, into a task with any intro closed. Some tests change the user's progress in memory
 * and refresh the map to see the result. The timer tests run scene frames with Wait, then read the
 * timer's fields and its displayed text.
 */
using Example;
using Template.Helpers;
using Template.PelroNor;
using UnityEngine;
using Xunit;
using LoginManager = Template.PelroNor.LoginManager;
using Timer = Template.Helpers.Timer;

namespace Game.Tests
{
    /// <summary>The level map, the task list and the play HUD with its timer.</summary>
    public class MapTests : SceneTest
    {
        [Fact]
        public void TheMapShowsUnitsLockedOrOpenAsTheProgressSays()
        {
            Start();
            Login();
            EnterMap();
            // For a new player the first unit, 101, is clickable and the final unit, 201, is not.
            Assert.True(Commands.Find("LevelSelectionPanel/LevelManager/Unit101/button").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(Commands.Find("LevelSelectionPanel/LevelManager/Unit201/button").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.Equal("Score: 0", Text("LevelSelectionPanel/PlayerGUI/scoreTxt"));
            // The progress is changed in memory only; the map's buttons change once the refresh
            // below runs.
            scene.Resolve<LoginManager>().activeUserData.progressData.ReturnNodeById(201).nodeState = "unlock";
            scene.Resolve<SceneStateLevelSelection>().UpdateLevelSelectionSceneStatus();
            Assert.True(Commands.Find("LevelSelectionPanel/LevelManager/Unit201/button").GetComponent<UnityEngine.UI.Button>().interactable);
        }

        [Fact]
        public void ClickingAnOpenUnitListsItsTasksWithTheirState()
        {
            Start();
            Login();
            EnterMap();
            OpenUnit(102);
            Assert.True(Shown("TaskSelectionUI"));
            Assert.Equal("Garden", Text("TaskSelectionUI/unitNameTxt"));
            // Task buttons are numbered from 0, so taskButton0 is the first task, and its label
            // carries the lesson's state in brackets.
            Assert.Equal("Task 1 (open)", Text("TaskSelectionUI/taskButton0/Text"));
            // The third button slot exists in the panel but stays hidden for this unit.
            Assert.False(Shown("TaskSelectionUI/taskButton2"));
        }

        [Fact]
        public void ChoosingATaskEntersPlayWithTheHudAndTheTimerRunning()
        {
            // OpenTask closes a task intro if one shows, so the timer is already running here.
            OpenTask(101, 0);
            Assert.Equal(SceneStateType.play, State);
            Assert.Equal("Level 1", Text("PlayManager/playPanel/LevelGUI/levelTxt"));
            Assert.Equal("Task 1", Text("PlayManager/playPanel/LevelGUI/taskTxt"));
            var timer = scene.Get<Timer>();
            // The total of 60000 fits the display below: after 2.1 seconds of frames 57.9 seconds
            // remain, and the text shows 00:58.
            Assert.Equal(60000, timer.totalTime);
            Assert.True(timer.running);
            Wait(2.1f);
            Assert.Equal("00:58", Text("PlayManager/playPanel/LevelGUI/timerGameObject/timerTxt"));
        }

        [Fact]
        public void ATaskWithIntroTextStartsItsTimerWhenTheIntroCloses()
        {
            Start();
            Login();
            EnterMap();
            OpenUnit(101);
            // The second task of unit 101 has intro text, so the intro panel shows before play
            // starts.
            Click("TaskSelectionUI/taskButton1");
            Assert.True(Shown("IntroTaskPanel"));
            Assert.Equal("Read each question carefully before you answer.", Text("IntroTaskPanel/introTxt"));
            // While the intro is open the timer is held; closing the intro is what starts it.
            Assert.False(scene.Get<Timer>().running);
            Click("IntroTaskPanel/closeButton");
            Assert.False(Shown("IntroTaskPanel"));
            Assert.True(scene.Get<Timer>().running);
        }

        [Fact]
        public void ATaskWhoseTimeRunsOutEndsIncomplete()
        {
            OpenTask(101, 0);
            // 62 seconds outlasts the 60-second total by two seconds, so the time-up panel has
            // shown.
            Wait(62f);
            Assert.True(Shown("TaskManager/timeUpPanel"));
            Click("TaskManager/timeUpPanel/okButton");
            Assert.Equal(SceneStateType.levelSelection, State);
            Assert.False(Shown("TaskManager/timeUpPanel"));
            // The task manager's current task is cleared when the player returns to the map after
            // time ran out.
            Assert.Null(scene.Get<TaskManager>().currentTask);
            // Lesson 1 of unit 101 is the task behind button 0; any state but "completed" passes.
            Assert.NotEqual("completed", scene.Resolve<LoginManager>().activeUserData.progressData.ReturnNodeById(101).ReturnLessonById(1).gameState);
        }

        [Fact]
        public void BackLeavesTheMapForTheMenu()
        {
            Start();
            Login();
            EnterMap();
            // The map's back button returns to the menu state and swaps the panels.
            Click("LevelSelectionPanel/backButton");
            Assert.Equal(SceneStateType.menu, State);
            Assert.True(Shown("MainMenuPanel"));
            Assert.False(Shown("LevelSelectionPanel"));
        }
    }
}
