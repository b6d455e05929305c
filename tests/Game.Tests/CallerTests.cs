/*
 * Drives the scene through its states and panels to check two things: how a web reply the game
 * cannot parse is handled, and how a new user's name is checked. Each test starts the scene and
 * acts through clicks, typing or direct calls, then reads which panels are shown and what their
 * texts say.
 */
using Template.Helpers;
using Template.PelroNor;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests
{
    /// <summary>Reply checking and name checking as the states and panels use them.</summary>
    public class CallerTests : SceneTest
    {
        [Fact]
        public void AReplyThatIsNotJsonOpensTheConnectingPanelWithTheDataError()
        {
            Start();
            Login();
            Click("MainMenuPanel/leaderboardButton");
            Assert.True(Shown("LeaderboardPanel"));
            Click("LeaderboardPanel/closeButton");
            // A reply marked as a success but holding HTML instead of JSON must bring up the
            // connecting panel with the data error, while the leaderboard closed just before stays
            // hidden.
            scene.Resolve<SceneStateMenu>().WebCallResult(new WebCallResult(UnityWebRequest.Result.Success, "<html>gateway</html>", null));
            Assert.True(Shown("ConnectingPanel"));
            Assert.Contains("The server sent data the game cannot read.", Text("ConnectingPanel/messageTxt"));
            Assert.False(Shown("LeaderboardPanel"));
            // The errors logged while this reply is handled are expected here, so they are
            // dropped.
            ForgetLoggedErrors();
        }

        [Fact]
        public void NewUserPanelRefusesANameThatCannotBeAFileName()
        {
            Start();
            var panel = scene.Get<NewUserPanel>();
            panel.Init(new List<string> { "Ann" });
            panel.Show(true);
            // A slash cannot appear in a file name, so the OK button stays disabled while this
            // text stands.
            Type("NewUserPanel/inputFieldParent/usernameInputField", "bad/name");
            Assert.False(panel.okButton.interactable);
            Assert.Equal("bad/name cannot be a name", Text("NewUserPanel/feedbackTxt"));
            // Ann is already in the list given to Init, yet the button is enabled while typing;
            // the clash is only reported once editing ends.
            Type("NewUserPanel/inputFieldParent/usernameInputField", "Ann");
            Assert.True(panel.okButton.interactable);
            panel.OnEndEdit();
            Assert.Equal("The name Ann is taken", Text("NewUserPanel/feedbackTxt"));
            Type("NewUserPanel/inputFieldParent/usernameInputField", "Bea");
            Click("NewUserPanel/okButton");
            Assert.Equal("Bea", panel.ReturnNewUsername());
        }
    }
}
