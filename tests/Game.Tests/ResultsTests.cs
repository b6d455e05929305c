/*
 * Checks the end of the course with a save that marks every unit completed. StartFinished writes
 * that save as the "demo" user's file before the scene starts, so logging in loads it and play
 * opens the map. The tests read the final results and their badges, reset the course through the
 * confirm panel, and read the offline leaderboard.
 */
using Example;
using Newtonsoft.Json.Linq;
using Template.PelroNor;
using LoginManager = Template.PelroNor.LoginManager;
using Xunit;

namespace Game.Tests
{
    /// <summary>A task's results and their saving, the final results, the reset and the leaderboard.</summary>
    public class ResultsTests : SceneTest
    {
        /// <summary>
        /// A finished course: three completed units whose lesson stars add up to 35, 50 and 40, and
        /// an empty gameResult.
        /// </summary>
        const string FinishedCourse = @"{""userCustomData"":{""score"":0,""finalScore"":0,""gameStatus"":""completed"",""gameResult"":"""",""showIntro"":false,""mentor"":""anna"",""avatarId"":1},
          ""progressData"":{""currentNodeId"":201,""nodes"":[
            {""nodeId"":101,""level"":1,""categoryId"":1,""nodeState"":""completed"",""bonusType"":""silver"",""lessons"":[{""lessonId"":1,""gameState"":""completed"",""stars"":10},{""lessonId"":2,""gameState"":""completed"",""stars"":20},{""lessonId"":3,""gameState"":""completed"",""stars"":5}]},
            {""nodeId"":102,""level"":1,""categoryId"":2,""nodeState"":""completed"",""bonusType"":""gold"",""lessons"":[{""lessonId"":4,""gameState"":""completed"",""stars"":30},{""lessonId"":5,""gameState"":""completed"",""stars"":20}]},
            {""nodeId"":201,""level"":2,""categoryId"":9,""nodeState"":""completed"",""bonusType"":"""",""lessons"":[{""lessonId"":6,""gameState"":""completed"",""stars"":40}]}]}}";

        /// <summary>
        /// The save must exist before Start, so that the login reads it in place of creating a new
        /// user's data.
        /// </summary>
        void StartFinished()
        {
            System.IO.Directory.CreateDirectory(saveFolder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(saveFolder, "demo"), FinishedCourse);
            Start();
            Login();
            Click("MainMenuPanel/playButton");
        }

        [Fact]
        public void FinalResultsListOneRowPerUnitWithItsBadge()
        {
            StartFinished();
            Assert.True(Shown("LevelSelectionPanel/finalResultsButton"));
            Click("LevelSelectionPanel/finalResultsButton");
            Assert.True(Shown("FinalResultPanel"));
            var rows = Commands.Find("FinalResultPanel/restultItemParent").GetComponentsInChildren<FinalResultItem>();
            // Each row shows one unit's star sum: 10+20+5=35 for the first, 30+20=50 for the
            // second, 40 for the last.
            Assert.Equal(new[] { "Library: 35", "Garden: 50", "Tower: 40" }, rows.Select(r => r.resultTxt.text));
            // rows[1] is the gold unit, so its badge sprite is the gold one.
            Assert.Equal("badge-gold", rows[1].badgeImage.sprite.name);
            // The empty gameResult in the save becomes "pass" once the final results are shown.
            Assert.Equal("pass", scene.Resolve<LoginManager>().activeUserData.userCustomData.gameResult);
        }

        [Fact]
        public void ResettingFromTheFinalResultsStartsTheCourseAgain()
        {
            StartFinished();
            Click("LevelSelectionPanel/finalResultsButton");
            Click("FinalResultPanel/resetButton");
            Assert.Equal("Reset all your progress?", Text("ConfirmPanel/confirmTxt"));
            Click("ConfirmPanel/confirmButton");
            Assert.Equal(SceneStateType.menu, State);
            Assert.False(Shown("FinalResultPanel"));
            var save = JObject.Parse(SaveFile("demo"));
            Assert.Equal("incomplete", (string)save["userCustomData"]["gameStatus"]);
            // After the reset, the saved file has the course incomplete again and its first unit
            // open.
            Assert.Equal("unlock", (string)save["progressData"]["nodes"][0]["nodeState"]);
        }

        [Fact]
        public void TheLeaderboardShowsEveryUserOfTheOfflineFile()
        {
            Start();
            Login();
            Click("MainMenuPanel/leaderboardButton");
            var rows = Commands.Find("LeaderboardPanel/itemParent").GetComponentsInChildren<LeaderboardItem>();
            // Every user of the offline file is listed, highest score first.
            Assert.Equal(new[] { "Ann 180", "Ben 150", "Cleo 95" }, rows.Select(r => r.usernameTxt.text + " " + r.scoreTxt.text));
            Assert.Equal("avatar-2", rows[0].avatarImage.sprite.name);
            Click("LeaderboardPanel/closeButton");
            Assert.False(Shown("LeaderboardPanel"));
            Assert.True(Shown("MainMenuPanel"));
        }
    }
}
