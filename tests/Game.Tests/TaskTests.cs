/*
 * Plays each task type from the map and checks its score against the results screen. Each fact
 * opens a lesson with OpenTask(unit, lesson), answers through the shared helpers, and ends with
 * AssertCompleted. The true/false and multiple choice facts find the right answers in the content
 * manager by matching the question shown on screen. The decision tree fact also checks the save
 * file and the map after the save panel.
 */
using Example;
using Newtonsoft.Json.Linq;
using Template.PelroNor;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Each task type played from the map, scored by its screen's own rule, ending in the results.</summary>
    public class TaskTests : SceneTest
    {
        /// <summary>
        /// Read through the scene each time it is used, never cached.
        /// </summary>
        TaskManager taskManager => scene.Get<TaskManager>();

        /// <summary>The first two answers of a screen clicked one after the other: only the second stays on.</summary>
        static void AssertOneAnswerOnAtATime(string screen)
        {
            // Answers 1 and 2 here are the first two toggles that Take(2) reads back.
            ClickAnswer(screen, 1);
            ClickAnswer(screen, 2);
            Assert.Equal(new[] { false, true }, Answers(screen).Take(2).Select(t => t.toggle.isOn));
        }

        /// <summary>
        /// Checks the end of a task: the results state, the earned points from the task manager,
        /// the total from the current screen, and the earned number shown in the results panel.
        /// </summary>
        void AssertCompleted(int earned, int total)
        {
            Assert.Equal(SceneStateType.results, State);
            Assert.Equal(earned, taskManager.currentTaskScore);
            Assert.Equal(total, taskManager.currentTaskUI.totalScore);
            // Index 1 is the result row that shows the earned points.
            Assert.Equal(earned.ToString(), Commands.Find("ResultPanel/itemParent").GetComponentsInChildren<ResultItem>()[1].valueTxt.text);
        }

        [Fact]
        public void TrueFalseCountsTheCorrectAnswersPoints()
        {
            OpenTask(101, 0);
            // Lesson 0 of unit 101 is the true/false set with task id 1.
            var questions = ((TrueFalseSet)scene.Resolve<ContentManager>().ReturnTaskByTaskId(1)).questions;
            for (int i = 0; i < 3; i++)
            {
                // The question is found by its text on screen, so the order the questions appear
                // in does not matter.
                var question = questions.First(q => q.questionText == Text(TaskParent + "TrueFalseTask(Clone)/questionTxt"));
                // Only the second question (i == 1) is answered wrongly: with 3 questions at 10
                // points each, that gives 20 of 30.
                bool answerRight = i != 1;
                // The button is True when the statement's truth equals the wanted rightness; a
                // false statement answered wrongly, for example, gets True.
                AnswerWith("TrueFalseTask(Clone)", question.isCorrect == answerRight ? "True" : "False");
            }
            AssertCompleted(20, 30);
        }

        [Fact]
        public void MultipleChoiceCountsTheCorrectAnswersPointsAfterItsFeedback()
        {
            OpenTask(101, 1);
            var questions = ((MultipleChoiceSet)scene.Resolve<ContentManager>().ReturnTaskByTaskId(2)).questions;
            // The toggle check runs before any answer is scored; the 20 of 20 at the end shows
            // those clicks did not count.
            AssertOneAnswerOnAtATime("MultipleChoiceTask(Clone)");
            for (int i = 0; i < 2; i++)
            {
                var question = questions.First(q => q.questionText == Text(TaskParent + "MultipleChoiceTask(Clone)/questionTxt"));
                AnswerWith("MultipleChoiceTask(Clone)", question.answers.First(a => a.isCorrect).answerText);
            }
            // With all answers right the feedback reads Well done!, and the task only ends through
            // endTaskButton.
            Assert.Equal("Well done!", Text(TaskParent + "MultipleChoiceTask(Clone)/feedbackTxt"));
            Click(TaskParent + "MultipleChoiceTask(Clone)/endTaskButton");
            AssertCompleted(20, 20);
        }

        [Fact]
        public void DecisionTreeFollowsEachAnswersTargetScoresTheLastAnswerAndSavesItForTheMap()
        {
            OpenTask(101, 2);
            AssertOneAnswerOnAtATime("DecisionTreeTask(Clone)");
            // Each answer leads to the question its target names, so the path is checked by the
            // text that comes next.
            AnswerWith("DecisionTreeTask(Clone)", "Ask a colleague");
            Assert.Equal("Your colleague finds it in storage. You…", Text(TaskParent + "DecisionTreeTask(Clone)/questionTxt"));
            AnswerWith("DecisionTreeTask(Clone)", "Leave it there");
            Assert.Equal("The visitor waits in vain.", Text(TaskParent + "DecisionTreeTask(Clone)/questionTxt"));
            Click(TaskParent + "DecisionTreeTask(Clone)/endTaskButton");
            // Only the last answer scores: "Leave it there" is worth 2 of a possible 10.
            AssertCompleted(2, 10);
            Assert.Equal("Progress saved", Text("SavePanel/messageTxt"));
            // The demo save holds the third lesson as completed, with stars equal to the score of
            // 2.
            var lesson = JObject.Parse(SaveFile("demo"))["progressData"]["nodes"][0]["lessons"][2];
            Assert.Equal(("completed", 2f), ((string)lesson["gameState"], (float)lesson["stars"]));
            Click("SavePanel/continueButton");
            Assert.Equal(SceneStateType.levelSelection, State);
            // Back on the map, the third task button reads done and the score label shows 2.
            Assert.Equal("Task 3 (done)", Text("TaskSelectionUI/taskButton2/Text"));
            Assert.Equal("Score: 2", Text("LevelSelectionPanel/PlayerGUI/scoreTxt"));
            Assert.False(Shown("PlayManager/playPanel"));
        }

        [Fact]
        public void MemoryClosesAWrongPairAndCompletesWhenEveryPairMatches()
        {
            OpenTask(102, 0);
            // The memory screen has no continueButton child.
            Assert.Null(Commands.Find(TaskParent + "MemoryTask(Clone)").transform.Find("continueButton"));
            var buttons = Commands.Find(TaskParent + "MemoryTask(Clone)/answerParent").GetComponentsInChildren<MemoryButton>();
            string Path(MemoryButton b) => TaskParent + "MemoryTask(Clone)/answerParent/" + b.name + "/button";
            var first = buttons[0];
            // A button whose matchId differs from the first one, so the two form a wrong pair.
            var wrong = buttons.First(b => b.matchId != first.matchId);
            Click(Path(first));
            Click(Path(wrong));
            // Right after the second click the wrong card is still open; after a one second wait
            // both are closed again.
            Assert.Equal(MemoryButtonState.open, wrong.memoryButtonState);
            Wait(1f);
            Assert.Equal(MemoryButtonState.closed, first.memoryButtonState);
            Assert.Equal(MemoryButtonState.closed, wrong.memoryButtonState);
            // Grouping by matchId gives each pair; with two buttons per id, First and Last are the
            // two halves.
            foreach (var pair in buttons.GroupBy(b => b.matchId))
            {
                Click(Path(pair.First()));
                Click(Path(pair.Last()));
                Wait(1f);
                Assert.All(pair, b => Assert.Equal(MemoryButtonState.correct, b.memoryButtonState));
            }
            Wait(1f);
            AssertCompleted(30, 30);
        }

        [Fact]
        public void DragSendsAnItemBackFromAnOccupiedZoneAndScoresTheMatchingZones()
        {
            OpenTask(102, 1);
            const string Screen = TaskParent + "DragTask(Clone)/";
            // The end button stays hidden while the drag task starts.
            Assert.False(Shown(Screen + "endTaskButton"));
            Assert.Null(Commands.Find(TaskParent + "DragTask(Clone)").transform.Find("continueButton"));
            Commands.Drag(Screen + "dragParent/2/2. Rome " + Screen + "dropZoneParent/1. France");
            var paris = Commands.Find(Screen + "dragParent/1/1. Paris");
            // Paris dropped on France is expected to go back to its slot, whose name is 1.
            Commands.Drag(Screen + "dragParent/1/1. Paris", Screen + "dropZoneParent/1. France");
            Assert.Equal("1", paris.transform.parent.name);
            // Paris on Italy does not match and Madrid on Spain does, so after the wait 10 of 30
            // points count.
            Commands.Drag(Screen + "dragParent/1/1. Paris", Screen + "dropZoneParent/2. Italy");
            Commands.Drag(Screen + "dragParent/3/3. Madrid", Screen + "dropZoneParent/3. Spain");
            Wait(1f);
            AssertCompleted(10, 30);
            var screen = (TaskDragUI)taskManager.currentTaskUI;
            // Asking the screen for its next question after the results shows the drag area again.
            screen.CreateNextQuestion();
            Assert.True(screen.dragParent.gameObject.activeSelf);
        }
    }
}
