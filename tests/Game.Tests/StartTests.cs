/*
 * Drives the start of the game through a built scene, with one xUnit fact per job: the logo and
 * login screens, keyboard navigation, wrong passwords, stored logins, the user list, language
 * choice, options, help, logout, exit and the music for each state. Most facts call Start and
 * Login first. They then act through clicks, typed text and key presses, and check the scene
 * state, which panels are shown, visible texts and the JSON in the save folder. Files written to
 * saveFolder before the scene starts let a fact seed saved settings or a user record.
 */
using Example;
using Template.Helpers;
using LoginManager = Template.PelroNor.LoginManager;
using Template.PelroNor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The offline jobs of the start: login, menu, options, help, logout, exit, language, content, sound.</summary>
    public class StartTests : SceneTest
    {
        [Fact]
        public void StartShowsTheLogoThenLoginAndRestoresSavedSoundSettings()
        {
            // The settings file is written before the scene is built so the start can read it:
            // music at 0.3 and effects off, the values the asserts below look for.
            System.IO.Directory.CreateDirectory(saveFolder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(saveFolder, "settings"),
                "{\"settingsFloat\":{\"music-volume\":0.3,\"sfx-volume\":0.6},\"settingsBool\":{\"music-on\":true,\"sfx-on\":false}}");
            // The scene is built here instead of through Start() so the logo can be checked before
            // any waiting.
            scene = GameScene.Build().Start();
            Assert.True(Shown("LogoScene"));
            Assert.False(Shown("LoginOnlinePanel"));
            // Two seconds of waiting are enough for the logo to give way to the login panel.
            Wait(2f);
            Assert.False(Shown("LogoScene"));
            Assert.True(Shown("LoginOnlinePanel"));
            // The third argument is a precision: both values are rounded to 3 decimal places, so
            // 0.3 read back as a float matches.
            Assert.Equal(0.3f, scene.Get<AudioManager>().musicSource.volume, 3);
            Assert.False(scene.helpersSettings.soundSettings.effectsOn);
            // The seed was written with no space after each colon, so finding "music-volume": 0.3
            // with a space shows the file was saved again.
            Assert.Contains("\"music-volume\": 0.3", SaveFile("settings"));
        }

        [Fact]
        public void OfflineLoginGoesToTheMenuWithThePlayersName()
        {
            Start();
            // With no arguments, Login() is expected to sign in as demo, the name the menu then
            // shows.
            Login();
            Assert.Equal(SceneStateType.menu, State);
            Assert.Equal("demo", Text("MainMenuPanel/userName"));
        }

        /// <summary>
        /// Presses the keys together, then advances the engine one step so the input is handled
        /// before the next assert reads the state.
        /// </summary>
        static void Press(params KeyCode[] keys) { Input.Press(keys); Engine.Step(); }

        [Fact]
        public void EnterLogsInOnceBothFieldsAreFilled()
        {
            Start();
            Type("LoginOnlinePanel/playerNameInputField", "demo");
            // With only the name filled, Return must leave the state at login.
            Press(KeyCode.Return);
            Assert.Equal(SceneStateType.login, State);
            // Once the password is filled too, the same key logs in.
            Type("LoginOnlinePanel/playerPasswordInputField", "demo123");
            Press(KeyCode.Return);
            Assert.Equal(SceneStateType.menu, State);
        }

        [Fact]
        public void TabAndShiftTabMoveTheSelectionThroughTheLoginScreenInItsOrder()
        {
            Start();
            // Reads the name of whatever object the event system has selected at that moment.
            string Selected() => UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
            // The first entry is the selection right after start, which the expected list puts on
            // the name field.
            var seen = new List<string> { Selected() };
            // Four Tab presses give five names in all, the starting one plus one per press: name,
            // password, login, language, exit.
            for (int i = 0; i < 4; i++) { Press(KeyCode.Tab); seen.Add(Selected()); }
            Assert.Equal(new[] { "playerNameInputField", "playerPasswordInputField", "loginButton", "languageButton", "exitButton" }, seen);
            // Shift+Tab from exitButton steps back one, to languageButton.
            Press(KeyCode.LeftShift, KeyCode.Tab);
            Assert.Equal("languageButton", Selected());
            // A button made after the start, outside the login panel, is selected directly; the
            // check after it expects Shift+Tab to keep that selection and not move back into the
            // login controls.
            new GameObject("lateButton").AddComponent<UnityEngine.UI.Button>().Select();
            Press(KeyCode.LeftShift, KeyCode.Tab);
            Assert.Equal("lateButton", Selected());
        }

        [Fact]
        public void WrongPasswordIsShownUntilAFieldIsSelectedAgain()
        {
            Start();
            // A wrong password keeps the state at login and shows its message inside
            // loginProgressGO.
            Login(password: "wrong");
            Assert.Equal(SceneStateType.login, State);
            Assert.Equal("Wrong username or password", Text("LoginOnlinePanel/loginProgressGO/infoTxt"));
            Assert.True(Shown("LoginOnlinePanel/loginProgressGO"));
            // Typing into the name field is what hides the message again.
            Type("LoginOnlinePanel/playerNameInputField", "demo");
            Assert.False(Shown("LoginOnlinePanel/loginProgressGO"));
        }

        [Fact]
        public void AStoredLoginSkipsTheLoginPanel()
        {
            Start();
            Login();
            // Going back to the menu after a login must not bring the login panel back;
            // Engine.Step lets the change take effect before the checks.
            scene.Get<PlayManager>().ReturnToMenu();
            Engine.Step();
            Assert.Equal(SceneStateType.menu, State);
            Assert.False(Shown("LoginOnlinePanel"));
        }

        [Fact]
        public void UserListLoginLogsInTheListedUser()
        {
            System.IO.Directory.CreateDirectory(saveFolder);
            // A save record named Default is seeded with avatarId 2 and an empty node list for the
            // user list login to load.
            System.IO.File.WriteAllText(System.IO.Path.Combine(saveFolder, "Default"), "{\"userCustomData\":{\"avatarId\":2,\"gameStatus\":\"incomplete\"},\"progressData\":{\"nodes\":[]}}");
            // Start takes an action on the scene settings before starting; here it turns on the
            // user list.
            Start(s => s.gameSettings.loginManagerSettings.useUserList = true);
            Login();
            Assert.Equal(SceneStateType.menu, State);
            Assert.Equal("Default", Text("MainMenuPanel/userName"));
            Assert.Contains("\"Default\"", SaveFile("userList"));
            // avatarId 2 matches the seed, which shows the Default record was read into the active
            // user data.
            Assert.Equal(2, scene.Resolve<LoginManager>().activeUserData.userCustomData.avatarId);
        }

        [Fact]
        public void ChosenLanguageChangesTheTextsAndTheContent()
        {
            Start();
            Click("LoginOnlinePanel/languageButton");
            Assert.True(Shown("LanguagePanel"));
            // Picking Deutsch returns to the login panel. Its effect shows later: the score label
            // reads Punkte, the language setting is de, and a multiple choice intro starts with
            // Lies.
            Click("LanguagePanel/itemParent/Deutsch");
            Assert.True(Shown("LoginOnlinePanel"));
            Login();
            EnterMap();
            Assert.Equal("Punkte: 0", Text("LevelSelectionPanel/PlayerGUI/scoreTxt"));
            Assert.Equal("de", scene.helpersSettings.dataSettings.language);
            Assert.Contains(scene.Resolve<ContentManager>().allTasks, task => task is MultipleChoiceSet mc && mc.introText.StartsWith("Lies"));
        }

        [Fact]
        public void OptionsSaveTheSoundSettingsAndResumeToTheMenu()
        {
            Start();
            Login();
            Click("MainMenuPanel/optionsButton");
            Assert.Equal(SceneStateType.options, State);
            // Opening the options pauses the game by setting timeScale to 0.
            Assert.Equal(0f, Time.timeScale);
            Click("OptionsPanel/musicToggle");
            // The sfx slider gets 0.25, the value the saved file is then checked for.
            Type("OptionsPanel/sfxSlider", "0.25");
            Click("OptionsPanel/resumeButton");
            Assert.Equal(SceneStateType.menu, State);
            var saved = SaveFile("settings");
            // One click on musicToggle is expected to leave music off in the saved settings.
            Assert.Contains("\"music-on\": false", saved);
            Assert.Contains("\"sfx-volume\": 0.25", saved);
        }

        [Fact]
        public void LeavingARunningTaskFromOptionsAsksFirstThenReturnsToTheMapWithoutRecordingIt()
        {
            // Lesson 0 of unit 101 is opened without a Start or Login call in this fact.
            OpenTask(101, 0);
            Click("PlayManager/playPanel/optionsButton");
            Click("OptionsPanel/exitButton");
            // Cancel leaves the options panel open, so the exit needs a second try before it goes
            // through.
            Click("ConfirmPanel/cancelButton");
            Assert.True(Shown("OptionsPanel"));
            Click("OptionsPanel/exitButton");
            Click("ConfirmPanel/confirmButton");
            Assert.Equal(SceneStateType.levelSelection, State);
            Assert.False(Shown("PlayManager/playPanel"));
            // The lesson stays at unlock, so leaving did not record it as completed.
            Assert.Equal("unlock", scene.Resolve<LoginManager>().activeUserData.progressData.ReturnNodeById(101).lessons[0].gameState);
        }

        [Fact]
        public void HelpOpensAndCloses()
        {
            Start();
            Login();
            Click("MainMenuPanel/helpButton");
            Assert.True(Shown("HelpPanel"));
            Click("HelpPanel/closeButton");
            Assert.False(Shown("HelpPanel"));
        }

        [Fact]
        public void LogoutAfterConfirmShowsTheLoginPanel()
        {
            Start();
            Login();
            Click("MainMenuPanel/logoutButton");
            // The confirm text is checked to be sure it is the logout question.
            Assert.Equal("Log out?", Text("ConfirmPanel/confirmTxt"));
            Click("ConfirmPanel/confirmButton");
            Assert.Equal(SceneStateType.login, State);
            Assert.True(Shown("LoginOnlinePanel"));
        }

        [Fact]
        public void ExitAsksFirstThenQuits()
        {
            Start();
            Login();
            Click("MainMenuPanel/exitButton");
            Click("ConfirmPanel/cancelButton");
            // Cancel must leave Engine.quitRequested false; only confirm sets it.
            Assert.False(Engine.quitRequested);
            Click("MainMenuPanel/exitButton");
            Click("ConfirmPanel/confirmButton");
            Assert.True(Engine.quitRequested);
        }

        [Fact]
        public void EachStatePlaysItsMusicAndTaskClicksSound()
        {
            Start();
            var audio = scene.Get<AudioManager>();
            // Before login the start plays the menu music.
            Assert.Equal("music-menu", audio.musicSource.clip.name);
            Login();
            EnterMap();
            Assert.Equal("music-map", audio.musicSource.clip.name);
            // After three seconds the map music must still be playing.
            Wait(3f);
            Assert.True(audio.musicSource.isPlaying);
            // Clicking a unit on the map plays the click clip as a one shot through the UI source.
            Click("LevelSelectionPanel/LevelManager/Unit101/button");
            Assert.Equal("click", audio.uiSource.lastOneShot.name);
            while (Shown("DialogueUI")) Click("DialogueUI/nextButton");
            // Any dialogue has been clicked through with nextButton first; starting task 0 then
            // switches to the game music.
            Click("TaskSelectionUI/taskButton0");
            Assert.Equal("music-game", audio.musicSource.clip.name);
        }
    }
}
