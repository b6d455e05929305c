/*
 * Drives a freshly built scene from login through the menu's play button and checks the first-run
 * flow. Each test asserts what the screen shows by hierarchy path, and what the "demo" save file
 * holds. The tests cover the avatar choice, the intro dialogue followed by mentor selection, a
 * unit's intro on its first opening, and the final room's two-speaker dialogue before its task
 * starts.
 */
using Example;
using Newtonsoft.Json.Linq;
using Template.PelroNor;
using LoginManager = Template.PelroNor.LoginManager;
using Xunit;

namespace Game.Tests
{
    /// <summary>Avatar, intro dialogue, mentor choice and the units' and final room's dialogues.</summary>
    public class DialogueTests : SceneTest
    {
        /// <summary>
        /// Parses the save that Login's default user name writes into the test's own save folder;
        /// it is read again on every call, so each assertion sees the latest write.
        /// </summary>
        JObject Save() => JObject.Parse(SaveFile("demo"));

        [Fact]
        public void ANewUserChoosesAnAvatarThatIsSaved()
        {
            Start();
            Login();
            Click("MainMenuPanel/playButton");
            Assert.True(Shown("AvatarPanel"));
            // Before an avatar is picked, the OK button must be hidden or not interactable; the &&
            // means the button component is only looked at while the button is shown.
            Assert.False(Shown("AvatarPanel/OKButton") && Commands.Find("AvatarPanel/OKButton").GetComponent<UnityEngine.UI.Button>().interactable);
            // The "#3" suffix picks the third cloned avatar item, which is why the saved avatarId
            // below is 3.
            Click("AvatarPanel/itemParent/AvatarItem(Clone)#3");
            Click("AvatarPanel/OKButton");
            Assert.Equal(3, (int)Save()["userCustomData"]["avatarId"]);
            Assert.False(Shown("AvatarPanel"));
        }

        [Fact]
        public void TheIntroPlaysOnceThenTheChosenMentorIsSaved()
        {
            Start();
            Login();
            Click("MainMenuPanel/playButton");
            // Without a "#" suffix the path picks the first avatar item.
            Click("AvatarPanel/itemParent/AvatarItem(Clone)");
            Click("AvatarPanel/OKButton");
            Assert.Equal("Welcome! Three rooms hold the tasks of this course.", Text("DialogueUI/itemParent/DialogueItem(Clone)/lineTxt"));
            // Each click advances one line; after the second line the dialogue closes and mentor
            // selection opens in its place.
            Click("DialogueUI/nextButton");
            Assert.Equal("Choose a mentor to guide you.", Text("DialogueUI/itemParent/DialogueItem(Clone)/lineTxt"));
            Click("DialogueUI/nextButton");
            Assert.False(Shown("DialogueUI"));
            Assert.True(Shown("MentorSelectUI"));
            // The second mentor item is saved as "leo" and shown as "Leo" on the map.
            Click("MentorSelectUI/itemParent/MentorSelectItem(Clone)#2");
            Assert.Equal("leo", (string)Save()["userCustomData"]["mentor"]);
            Assert.False((bool)Save()["userCustomData"]["showIntro"]);
            Assert.Equal("Leo", Text("LevelSelectionPanel/PlayerGUI/mentorNameTxt"));
            // Going back to the menu and pressing play again checks that the saved showIntro false
            // holds: neither the dialogue nor mentor selection comes back.
            Click("LevelSelectionPanel/backButton");
            Click("MainMenuPanel/playButton");
            Assert.False(Shown("DialogueUI"));
            Assert.False(Shown("MentorSelectUI"));
        }

        [Fact]
        public void OpeningAnUnlockedUnitPlaysItsIntroAndMarksItStarted()
        {
            Start();
            Login();
            // Mentor 1 is the one whose lines carry the "Anna:" prefix asserted below.
            EnterMap(mentor: 1);
            Click("LevelSelectionPanel/LevelManager/Unit102/button");
            Assert.Equal("Anna: In the garden you match pairs.", Text("DialogueUI/itemParent/DialogueItem(Clone)/lineTxt"));
            // nodes[1] is the second unit of the saved progress; it already reads "incomplete"
            // while the intro is still on screen, so the unit is marked started when it is opened,
            // not when the dialogue closes.
            Assert.Equal("incomplete", (string)Save()["progressData"]["nodes"][1]["nodeState"]);
            Click("DialogueUI/nextButton");
            Click("TaskSelectionUI/closeButton");
            // A second opening of the same unit must go straight past the dialogue.
            Click("LevelSelectionPanel/LevelManager/Unit102/button");
            Assert.False(Shown("DialogueUI"));
        }

        [Fact]
        public void TheFinalRoomPlaysTheMentorsThenTheBosssIntroBeforeItsTask()
        {
            Start();
            Login();
            EnterMap();
            // Unit 201 is locked for a new player, so its node is unlocked directly in the
            // logged-in user's progress instead of playing through the earlier units.
            var progress = scene.Resolve<LoginManager>().activeUserData.progressData;
            progress.ReturnNodeById(201).nodeState = "unlock";
            // The map buttons keep the state they read on entry until this refresh, so without it
            // Unit201 would stay not clickable.
            scene.Resolve<SceneStateLevelSelection>().UpdateLevelSelectionSceneStatus();
            Click("LevelSelectionPanel/LevelManager/Unit201/button");
            Assert.Equal("Anna: The tower is the last room. Good luck!", Text("DialogueUI/itemParent/DialogueItem(Clone)/lineTxt"));
            // The mentor's portrait is shown for the mentor's line and hidden for the next
            // speaker's line.
            Assert.True(Shown("DialogueUI/mentorImage"));
            Click("DialogueUI/nextButton");
            Assert.Equal("Answer my questions, if you can.", Text("DialogueUI/itemParent/DialogueItem(Clone)/lineTxt"));
            Assert.False(Shown("DialogueUI/mentorImage"));
            Click("DialogueUI/nextButton");
            // The last line leads straight into play on task 6, with no task list in between.
            Assert.Equal(SceneStateType.play, State);
            Assert.Equal("Task 6", Text("PlayManager/playPanel/LevelGUI/taskTxt"));
        }
    }
}
