/*
 * Runs the game against a GameServer started inside the test process on a loopback port.
 * StartOnline turns the scene to online mode and points its first server set at that port. Because
 * replies take wall-clock time, WaitFor steps frames until a condition holds instead of running a
 * fixed amount of scene time. The tests cover login, a ping with no reply, creating and reloading
 * user data, the leaderboard, saving and resetting progress, and retrying after the server stops.
 * Dispose stops the server before the base class checks for logged errors.
 */
using Example;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using Template.PelroNor;
using UnityEngine;
using Xunit;
using LoginManager = Template.PelroNor.LoginManager;

namespace Game.Tests
{
    /// <summary>The online jobs against the server stand-in, started in-process on a free loopback port.</summary>
    public class OnlineTests : SceneTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own port; a restarted
        /// server reuses it, so the scene's base URL stays valid.
        /// </summary>
        readonly int port = GameServer.FreePort();
        GameServer server;

        /// <summary>
        /// The field keeps the started server so Dispose, or a test, can stop it; users.json is
        /// read from the test binaries' folder.
        /// </summary>
        GameServer StartServer(string store = null) => server = new GameServer(port, System.IO.Path.Combine(System.AppContext.BaseDirectory, "users.json"), store).Start();

        /// <summary>
        /// Builds and starts a scene set to talk to this test's server; configure runs last, so it
        /// can override these settings.
        /// </summary>
        void StartOnline(System.Action<GameScene> configure = null)
        {
            Start(s =>
            {
                // Frames follow the wall clock so that server replies arrive within the frames the
                // test steps.
                Engine.realTime = true;
                s.commSettings.offlineMode = false;
                s.commSettings.localSaveData = false;
                // Only the first server set is pointed at the loopback port.
                s.commSettings.serverSets[0].baseUrl = "http://127.0.0.1:" + port;
                configure?.Invoke(s);
            });
        }

        /// <summary>Frames run in real time until the condition holds, as the server's replies take real time.</summary>
        static void WaitFor(System.Func<bool> condition, float seconds = 10f)
        {
            // The deadline is on the wall clock, matching the real-time frames.
            var deadline = System.DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && System.DateTime.UtcNow < deadline) Engine.Step();
            // The condition is checked once more, so a success on the last step passes and a
            // timeout fails with "timed out".
            Assert.True(condition(), "timed out");
        }

        void LoginOnline(string user = "demo", string password = "demo123")
        {
            Login(user, password);
            // The wait ends either on success, when the menu state is reached, or when the login
            // progress panel shows its message.
            WaitFor(() => State == SceneStateType.menu || Shown("LoginOnlinePanel/loginProgressGO"));
        }

        void EnterMapOnline(int avatar = 2)
        {
            Click("MainMenuPanel/playButton");
            // && binds tighter than ||, so this waits for the avatar panel, the dialogue, or the
            // map's player panel with no connecting panel over it.
            WaitFor(() => Shown("AvatarPanel") || Shown("DialogueUI") || Shown("LevelSelectionPanel/PlayerGUI") && !Shown("ConnectingPanel"));
            if (Shown("AvatarPanel"))
            {
                Click("AvatarPanel/itemParent/AvatarItem(Clone)#" + avatar);
                Click("AvatarPanel/OKButton");
                // After the avatar is chosen, the server's reply is awaited before the intro
                // dialogue shows.
                WaitFor(() => Shown("DialogueUI"));
            }
            while (Shown("DialogueUI")) Click("DialogueUI/nextButton");
            // The first mentor item is the one later read back as "anna".
            if (Shown("MentorSelectUI")) Click("MentorSelectUI/itemParent/MentorSelectItem(Clone)");
            WaitFor(() => !Shown("ConnectingPanel") && Shown("LevelSelectionPanel/PlayerGUI"));
        }

        [Fact]
        public void OnlineLoginGetsATokenAndTheUsersDetailsAndAWrongPasswordIsShown()
        {
            StartServer();
            StartOnline();
            LoginOnline(password: "nope");
            Assert.Equal("Wrong username or password", Text("LoginOnlinePanel/loginProgressGO/infoTxt"));
            Assert.Equal(SceneStateType.login, State);
            // The refused login logs an error; it is cleared here so Dispose does not fail the
            // test.
            ForgetLoggedErrors();
            // Only the password is typed again; the name entered before is reused by the login
            // button.
            Type("LoginOnlinePanel/playerPasswordInputField", "demo123");
            Click("LoginOnlinePanel/loginButton");
            WaitFor(() => State == SceneStateType.menu);
            Assert.Equal("Demo", Text("MainMenuPanel/userName"));
            Assert.False(string.IsNullOrEmpty(scene.Resolve<UserDataManager>().ReturnAccessToken()));
        }

        [Fact]
        public void APingThatGetsNoReplyKeepsTheLoginCallFromRunning()
        {
            StartServer();
            // The ip is pointed at a name under the reserved .invalid domain, which never
            // resolves, so the ping gets no reply.
            StartOnline(s => s.commSettings.serverSets[0].ip = "nohost.invalid");
            Login();
            // After 1.5 seconds the login call still has not run: the state is still login and the
            // connecting panel is still up.
            Wait(1.5f);
            Assert.Equal(SceneStateType.login, State);
            Assert.True(Shown("ConnectingPanel"));
        }

        [Fact]
        public void ANewUsersDataIsCreatedOnTheServerAndReadBackOnTheNextEntry()
        {
            StartServer();
            StartOnline();
            LoginOnline();
            EnterMapOnline();
            Assert.Equal("Score: 0", Text("LevelSelectionPanel/PlayerGUI/scoreTxt"));
            // A second scene started against the same running server stands for a fresh start; the
            // user's data must come from the server.
            StartOnline();
            LoginOnline();
            Click("MainMenuPanel/playButton");
            WaitFor(() => Shown("LevelSelectionPanel/PlayerGUI") && !Shown("ConnectingPanel"));
            Assert.False(Shown("AvatarPanel") || Shown("DialogueUI") || Shown("MentorSelectUI"));
            var data = scene.Resolve<LoginManager>().activeUserData;
            // Avatar 2 is EnterMapOnline's default, "anna" comes from the first mentor item, and 3
            // is the number of units created for the new user.
            Assert.Equal((2, "anna", 3), (data.userCustomData.avatarId, data.userCustomData.mentor, data.progressData.nodes.Count));
        }

        [Fact]
        public void TheLeaderboardComesFromTheServersStoredScores()
        {
            StartServer();
            StartOnline();
            LoginOnline();
            EnterMapOnline();
            Click("LevelSelectionPanel/backButton");
            Click("MainMenuPanel/leaderboardButton");
            WaitFor(() => Shown("LeaderboardPanel"));
            var rows = Commands.Find("LeaderboardPanel/itemParent").GetComponentsInChildren<LeaderboardItem>();
            // The single row "Demo 0" is the score the server stored when this user's data was
            // created above.
            Assert.Equal(new[] { "Demo 0" }, rows.Select(r => r.usernameTxt.text + " " + r.scoreTxt.text));
        }

        [Fact]
        public void AFinishedTasksProgressIsStoredOnTheServerAndResetClearsIt()
        {
            StartServer();
            StartOnline();
            LoginOnline();
            EnterMapOnline();
            Click("LevelSelectionPanel/LevelManager/Unit101/button");
            // Opening a unit goes through the server, so the test waits for the connecting panel
            // to close before reading the dialogue.
            WaitFor(() => !Shown("ConnectingPanel"));
            Click("DialogueUI/nextButton");
            // The third task is the decision-tree task, answered below and ended with its end
            // button.
            Click("TaskSelectionUI/taskButton2");
            AnswerWith("DecisionTreeTask(Clone)", "Say it does not exist");
            Click(TaskParent + "DecisionTreeTask(Clone)/endTaskButton");
            // The save panel's message confirms the server accepted the progress.
            WaitFor(() => Text("SavePanel/messageTxt") == "Progress saved");
            Click("SavePanel/continueButton");
            WaitFor(() => !Shown("ConnectingPanel") && Shown("TaskSelectionUI"));
            Assert.Equal("Task 3 (done)", Text("TaskSelectionUI/taskButton2/Text"));

            Click("TaskSelectionUI/closeButton");
            Click("LevelSelectionPanel/resetButton");
            // Confirming the reset returns to the menu once the server call finishes.
            Click("ConfirmPanel/confirmButton");
            WaitFor(() => State == SceneStateType.menu && !Shown("ConnectingPanel"));
            Wait(1f);
            EnterMapOnline(avatar: 3);
            Click("LevelSelectionPanel/LevelManager/Unit101/button");
            WaitFor(() => !Shown("ConnectingPanel"));
            Click("DialogueUI/nextButton");
            // After the reset, the task finished earlier reads as open again.
            Assert.Equal("Task 3 (open)", Text("TaskSelectionUI/taskButton2/Text"));
        }

        [Fact]
        public void AStoppedServerLeavesRetryAndLogoutAndRetrySucceedsOnceItRunsAgain()
        {
            // The server's store lives in the test's save folder, so it is deleted at the end and
            // kept when the server restarts.
            System.IO.Directory.CreateDirectory(saveFolder);
            var store = System.IO.Path.Combine(saveFolder, "server-store.json");
            StartServer(store);
            StartOnline();
            LoginOnline();
            // The server stops while the user is logged in, so the next call fails.
            server.Dispose();
            Click("MainMenuPanel/playButton");
            WaitFor(() => Shown("ConnectingPanel/retryCallButton"));
            Assert.True(Shown("ConnectingPanel/logoutCallButton"));
            // The failed call's errors are expected and cleared before the server comes back.
            ForgetLoggedErrors();
            StartServer(store);
            Click("ConnectingPanel/retryCallButton");
            // This user had never entered the map, so a successful retry leads to the avatar
            // panel.
            WaitFor(() => Shown("AvatarPanel") && !Shown("ConnectingPanel"));
        }

        public override void Dispose()
        {
            // The server is stopped before base.Dispose, whose assertion may throw.
            server?.Dispose();
            base.Dispose();
        }
    }
}
