/*
 * Checks the progress rules on a small three-unit progress that is read from JSON into the
 * logged-in user's data or handed to the progress manager. The first test completes lessons
 * through the login manager. It checks how a unit, then a level, then the whole game become
 * completed, and what bonus each unit gets. The second test scores lessons with stars and checks
 * that the better score is kept and the next lesson or unit opens.
 */
using Newtonsoft.Json;
using Template.Helpers;
using Template.PelroNor;
using Xunit;
using LoginManager = Template.PelroNor.LoginManager;

namespace Game.Tests
{
    /// <summary>The progress rules: lessons, units and levels completing, the new user's save, the star-based update.</summary>
    public class ProgressTests : SceneTest
    {
        /// <summary>
        /// Three units: unit 1 of level 1 with two open lessons, unit 2 of level 1 already
        /// completed with gold and 40 stars, and unit 3 of level 2, locked, with one lesson.
        /// </summary>
        const string SmallProgress = @"{""userCustomData"":{""score"":0,""gameStatus"":""incomplete"",""avatarId"":1,""mentor"":""anna""},
          ""progressData"":{""currentNodeId"":1,""nodes"":[
            {""nodeId"":1,""level"":1,""categoryId"":1,""nodeState"":""unlock"",""lessons"":[{""lessonId"":11,""gameState"":""unlock""},{""lessonId"":12,""gameState"":""unlock""}]},
            {""nodeId"":2,""level"":1,""categoryId"":2,""nodeState"":""completed"",""bonusType"":""gold"",""lessons"":[{""lessonId"":21,""gameState"":""completed"",""stars"":40}]},
            {""nodeId"":3,""level"":2,""categoryId"":9,""nodeState"":""locked"",""lessons"":[{""lessonId"":31,""gameState"":""unlock""}]}]}}";

        /// <summary>
        /// Logs in, then replaces the user's data in memory with the small progress; nothing is
        /// read from the save file.
        /// </summary>
        LoginManager Manager()
        {
            Start();
            Login();
            var manager = scene.Resolve<LoginManager>();
            manager.activeUserData = JsonConvert.DeserializeObject<UserSavedData>(SmallProgress);
            return manager;
        }

        [Fact]
        public void ALessonThenItsUnitThenItsLevelComplete()
        {
            var manager = Manager();
            var unit = manager.activeUserData.progressData.ReturnNodeById(1);
            manager.UpdateUserDataLevels(1, 11, 15, UnitStatus.completed);
            Assert.Equal("completed", unit.ReturnLessonById(11).gameState);
            Assert.Equal(15, unit.ReturnLessonById(11).stars);
            // With lesson 12 still open the unit stays "unlock", and level 2's unit stays locked.
            Assert.Equal("unlock", unit.nodeState);
            Assert.Equal("locked", manager.activeUserData.progressData.ReturnNodeById(3).nodeState);

            manager.UpdateUserDataLevels(1, 12, 10, UnitStatus.completed);
            // With both lessons done (15 and 10 stars) unit 1 completes with silver; both level-1
            // units are now complete, so unit 3 opens, while the game stays incomplete.
            Assert.Equal("completed", unit.nodeState);
            Assert.Equal("silver", unit.bonusType);
            Assert.Equal("unlock", manager.activeUserData.progressData.ReturnNodeById(3).nodeState);
            Assert.Equal("incomplete", manager.activeUserData.userCustomData.gameStatus);

            manager.UpdateUserDataLevels(3, 31, 20, UnitStatus.completed);
            // Unit 3, of category 9, gets no bonus type (null and empty both pass); completing it
            // completes the game.
            Assert.Equal("", manager.activeUserData.progressData.ReturnNodeById(3).bonusType ?? "");
            Assert.Equal("completed", manager.activeUserData.userCustomData.gameStatus);

            // Replaying lesson 11 with fewer stars leaves the later unit completed, and the node
            // list keeps its three units in order.
            manager.UpdateUserDataLevels(1, 11, 5, UnitStatus.completed);
            Assert.Equal("completed", manager.activeUserData.progressData.ReturnNodeById(3).nodeState);
            Assert.Equal(new[] { 1, 2, 3 }, manager.activeUserData.progressData.nodes.Select(n => n.nodeId));
        }

        [Fact]
        public void StarProgressKeepsTheBetterScoreAndOpensWhatComesNext()
        {
            // No login is needed; the progress manager works on the progress it is given.
            Start();
            var progress = JsonConvert.DeserializeObject<UserSavedData>(SmallProgress).progressData;
            // lessons[1] is lesson 12, locked so the test can see it open after lesson 11 is
            // scored.
            progress.ReturnNodeById(1).lessons[1].gameState = "locked";
            var manager = scene.Resolve<ProgressManager>();
            manager.LoadProgressData(progress);
            manager.UpdateProgressFromScore(1, 11, 3, null);
            // Scoring 3 stars and then 1 star keeps the 3.
            manager.UpdateProgressFromScore(1, 11, 1, null);
            var unit = progress.ReturnNodeById(1);
            Assert.Equal(3, unit.ReturnLessonById(11).stars);
            Assert.Equal("completed", unit.ReturnLessonById(11).gameState);
            Assert.Equal("unlock", unit.ReturnLessonById(12).gameState);
            Assert.Equal("unlock", unit.nodeState);
            manager.UpdateProgressFromScore(1, 12, 2, null);
            Assert.Equal("completed", unit.nodeState);
            // With unit 2 completed, the call reports that the next unit was made available, opens
            // unit 3, and moves the current unit id to 3.
            Assert.True(progress.MakeNextNodeAvailable(progress.ReturnNodeById(2), true, true));
            Assert.Equal(("unlock", 3), (progress.ReturnNodeById(3).nodeState, progress.currentNodeId));
        }
    }
}
