using Example;
using Template.PelroNor;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Plays the scene the start builds, through the same code, in its own save folder; a test
    /// drives it as a player would and fails on any error the game logged.
    /// </summary>
    public abstract class SceneTest : System.IDisposable
    {
        protected readonly string saveFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        protected GameScene scene;
        protected readonly List<string> log = new List<string>();

        protected SceneTest()
        {
            Application.persistentDataPath = saveFolder;
            Debug.printToConsole = false;
            Application.logMessageReceived += Record;
        }

        void Record(string text, string stack, LogType type) => log.Add(type + ": " + text);

        protected GameScene Start(System.Action<GameScene> configure = null)
        {
            scene = GameScene.Build();
            configure?.Invoke(scene);
            scene.Start();
            Wait(2f);
            return scene;
        }

        protected static void Wait(float seconds) => Engine.Run(seconds);
        protected static void Click(string path) { Commands.Click(path); Engine.Step(); }
        protected static void Type(string path, string text) { Commands.Type(path, text); Engine.Step(); }
        protected static bool Shown(string path) => Commands.Find(path).activeInHierarchy;
        protected static string Text(string path) => Commands.Find(path).GetComponent<TMP_Text>().text;
        protected SceneStateType State => scene.Resolve<SceneStateManager>().CurrentState;
        protected string SaveFile(string name) => System.IO.File.ReadAllText(System.IO.Path.Combine(saveFolder, name));

        protected void Login(string user = "demo", string password = "demo123")
        {
            Type("LoginOnlinePanel/playerNameInputField", user);
            Type("LoginOnlinePanel/playerPasswordInputField", password);
            Click("LoginOnlinePanel/loginButton");
        }

        /// <summary>A new player's way from the menu to the map: avatar, intro dialogue, mentor.</summary>
        protected void EnterMap(int avatar = 1, int mentor = 1)
        {
            Click("MainMenuPanel/playButton");
            if (Shown("AvatarPanel"))
            {
                Click("AvatarPanel/itemParent/AvatarItem(Clone)#" + avatar);
                Click("AvatarPanel/OKButton");
            }
            while (Shown("DialogueUI")) Click("DialogueUI/nextButton");
            if (Shown("MentorSelectUI")) Click("MentorSelectUI/itemParent/MentorSelectItem(Clone)#" + mentor);
        }

        /// <summary>A unit opened from the map, its dialogue read: its task list shows.</summary>
        protected static void OpenUnit(int unitId)
        {
            Click("LevelSelectionPanel/LevelManager/Unit" + unitId + "/button");
            while (Shown("DialogueUI")) Click("DialogueUI/nextButton");
        }

        /// <summary>A new player's way from the start to a task of a unit, its dialogue and intro closed.</summary>
        protected void OpenTask(int unitId, int taskButton, System.Action<GameScene> configure = null)
        {
            Start(configure);
            Login();
            EnterMap();
            OpenUnit(unitId);
            Click("TaskSelectionUI/taskButton" + taskButton);
            if (Shown("IntroTaskPanel")) Click("IntroTaskPanel/closeButton");
        }

        protected const string TaskParent = "PlayManager/playPanel/taskParent/";

        /// <summary>The answer toggles shown on a task screen, in order.</summary>
        protected static AnswerToggle[] Answers(string screen) => Commands.Find(TaskParent + screen + "/answerParent").GetComponentsInChildren<AnswerToggle>();

        /// <summary>A click on the answer toggle with this number (from 1) on a task screen.</summary>
        protected static void ClickAnswer(string screen, int number) => Click(TaskParent + screen + "/answerParent/" + Answers(screen)[0].name + "#" + number);

        /// <summary>The answer with this text picked on a task screen, then continue, and the next question's delay.</summary>
        protected static void AnswerWith(string screen, string answerText)
        {
            ClickAnswer(screen, System.Array.FindIndex(Answers(screen), t => t.buttonTxt.text == answerText) + 1);
            Click(TaskParent + screen + "/continueButton");
            Wait(1f);
        }

        /// <summary>The errors a test provoked on purpose and has checked.</summary>
        protected void ForgetLoggedErrors() => log.RemoveAll(l => l.StartsWith("Error") || l.StartsWith("Exception"));

        public virtual void Dispose()
        {
            Application.logMessageReceived -= Record;
            if (System.IO.Directory.Exists(saveFolder)) System.IO.Directory.Delete(saveFolder, true);
            var errors = Engine.errors.Select(e => e.ToString()).Concat(log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception"))).ToList();
            Engine.Reset();
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }
    }
}
