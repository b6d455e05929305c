/*
 * Builds, in code, the object tree a scene file would describe, then plays it. Build resets the
 * engine, creates the prefabs, and loads the three installer assets with a lookup into those
 * prefabs. Only then does BuildScene run, because it reads the loaded event strings and hands the
 * installers to the contexts. Each scene component goes through Scene<T>, which fills its empty UI
 * fields with child objects and records it in components. Commands, Get and the ZenjectBinding
 * created last all read that list. Start() then activates the scene and runs one engine step.
 */
using System.Reflection;
using Template;
using Template.Helpers;
using Template.PelroNor;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;
using Timer = Template.Helpers.Timer;

namespace Example
{
    /// <summary>
    /// The scene as a Unity scene file would hold it, built in code: one GameObject per scene
    /// component the game injects, with its UI children, the prefabs the factories and settings
    /// name, the panels' events wired to GameEvents with the settings' event strings, and the project
    /// and scene contexts with their installers. Start() plays it: the contexts install and inject,
    /// then the scene's objects wake and frames run.
    /// </summary>
    public class GameScene
    {
        /// <summary>
        /// Filled by NewPrefab under the prefab's name; the JSON loader looks names up here, so
        /// every name the installer files use must be built first.
        /// </summary>
        public readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// Each component made by Scene&lt;T&gt;, in creation order. The ZenjectBinding copies it
        /// at the end of BuildScene.
        /// </summary>
        public readonly List<Component> components = new List<Component>();
        public GameSettingsInstaller gameSettingsInstaller;
        public SceneStateSettingsInstaller sceneStateSettingsInstaller;
        public ProjectSettingsInstaller projectSettingsInstaller;
        public SceneContext sceneContext;
        /// <summary>
        /// Read when a PlayerEvent listener fires, not when it is added, so listeners made before
        /// it is set still reach it.
        /// </summary>
        GameEvents gameEvents;

        public GameSettings gameSettings => gameSettingsInstaller.gameSettings;
        public HelpersSettings helpersSettings => gameSettingsInstaller.helpersSettings;
        public CommManager.Settings commSettings => projectSettingsInstaller.commManagerSettings;

        /// <summary>Builds the scene; a test may change the loaded settings before Start().</summary>
        public static GameScene Build()
        {
            // The engine is reset before any object is created, so objects from an earlier build
            // are not carried into this one.
            Engine.Reset();
            // The project's player settings.
            Application.productName = "PelroNor";
            Application.version = "1.0";
            var scene = new GameScene();
            // Prefabs must exist before the installers load, because ReferenceConverter throws on
            // a prefab name this lookup cannot answer.
            scene.BuildPrefabs();
            // Returns null for an unknown name, which the converter turns into an error naming the
            // prefab.
            GameObject Prefab(string name) => scene.prefabs.TryGetValue(name, out var p) ? p : null;
            scene.gameSettingsInstaller = Assets.Load<GameSettingsInstaller>("GameSettingsInstaller", Prefab);
            scene.sceneStateSettingsInstaller = Assets.Load<SceneStateSettingsInstaller>("SceneStateSettingsInstaller", Prefab);
            scene.projectSettingsInstaller = Assets.Load<ProjectSettingsInstaller>("ProjectSettingsInstaller", Prefab);
            scene.BuildScene();
            return scene;
        }

        public GameScene Start()
        {
            Engine.ActivateScene();
            // One step after activation lets the scene run its first frame before control returns.
            // The instance is returned so Build().Start() can be chained.
            Engine.Step();
            return this;
        }

        /// <summary>
        /// Registered scene components come first; otherwise any loaded object of that type,
        /// inactive ones included, is searched.
        /// </summary>
        public T Get<T>() where T : Component => components.OfType<T>().FirstOrDefault() ?? Object.FindObjectsOfType<T>(true).FirstOrDefault();

        /// <summary>
        /// The container belongs to the scene context made at the end of BuildScene.
        /// </summary>
        public T Resolve<T>() => sceneContext.Container.Resolve<T>();

        #region Building blocks
        public static GameObject Child(GameObject parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            // Passing false keeps the child's local position, rotation and scale instead of
            // preserving its world placement.
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        public static T Child<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

        /// <summary>Gives every empty UI field of the component a child object holding it.</summary>
        public static T Fill<T>(T component) where T : Component
        {
            // Plain data fields are filled first; the loop below then gives engine-typed fields a
            // child object.
            Assets.FillDefaults(component, 0);
            foreach (var f in Engine.SerializedFields(component.GetType()))
            {
                var t = f.FieldType;
                // The Unity null check also skips fields that already hold a live object, so
                // anything assigned before Fill is kept.
                if (f.GetValue(component) is Object existing && existing != null) continue;
                // Only GameObject and component types from the same assembly as GameObject
                // qualify, and abstract ones are skipped because they cannot be added.
                bool engineType = t.Assembly == typeof(GameObject).Assembly && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t));
                if (!engineType || t.IsAbstract) continue;
                var child = Child(component.gameObject, f.Name);
                // A Transform or RectTransform field gets the child's own transform, which every
                // GameObject already has, rather than a second one added.
                f.SetValue(component, t == typeof(GameObject) ? child : t == typeof(Transform) || t == typeof(RectTransform) ? child.transform : child.AddComponent(t));
                if (t == typeof(TMP_InputField)) ((TMP_InputField)f.GetValue(component)).textComponent = Child<TextMeshProUGUI>(child, "Text");
                // The button label is the field name minus "Button", so loginButton gets a child
                // Text reading "login".
                if (t == typeof(Button)) Child<TextMeshProUGUI>(child, "Text").text = f.Name.Replace("Button", "");
            }
            return component;
        }

        static ClearChildren ClearChildrenOf(Transform parent)
        {
            // The ClearChildren object is created under the item parent's parent, so the given
            // transform must have a parent.
            var clear = Child<ClearChildren>(parent.parent.gameObject, "clearChildren");
            clear.parentTransform = parent;
            return clear;
        }

        /// <summary>
        /// Used for fields set by name. First throws when no serialized field has that name.
        /// </summary>
        public static void SetField(object target, string name, object value) =>
            Engine.SerializedFields(target.GetType()).First(f => f.Name == name).SetValue(target, value);

        public static object GetField(object target, string name) =>
            Engine.SerializedFields(target.GetType()).First(f => f.Name == name).GetValue(target);

        static Button Button(GameObject parent, string name, UnityAction onClick)
        {
            var button = Child<Button>(parent, name);
            // Named and labelled like the buttons Fill makes, so paths and labels follow the same
            // pattern.
            Child<TextMeshProUGUI>(button.gameObject, "Text").text = name.Replace("Button", "");
            button.onClick.AddListener(onClick);
            return button;
        }

        T Scene<T>(string name, bool active, GameObject parent = null) where T : Component
        {
            // With no parent the object becomes a scene root. The active flag is set before the
            // component is added and filled.
            var go = parent == null ? new GameObject(name) : Child(parent, name);
            go.SetActive(active);
            var component = Fill(go.AddComponent<T>());
            components.Add(component);
            return component;
        }

        GameObject NewPrefab(string name)
        {
            // Adding a name that is already present replaces the earlier entry.
            var go = Engine.MakePrefab(new GameObject(name));
            prefabs[name] = go;
            return go;
        }

        /// <summary>
        /// Passes the description string from the settings to GameEvents each time the event is
        /// invoked.
        /// </summary>
        void PlayerEvent(UnityEvent unityEvent, string description) => unityEvent.AddListener(() => gameEvents.PlayerEvent(description));
        #endregion

        void BuildPrefabs()
        {
            // Answer toggles and task screens
            foreach (var name in new[] { "AnswerToggle", "DecisionTreeToggle" })
            {
                var go = NewPrefab(name);
                // The cast means DecisionTreeToggle must derive from AnswerToggle; both prefabs
                // are then set up alike.
                var answer = (AnswerToggle)go.AddComponent(name == "AnswerToggle" ? typeof(AnswerToggle) : typeof(DecisionTreeToggle));
                // The toggle sits on the prefab's own object, and setting it before Fill keeps
                // Fill from adding a child toggle.
                answer.toggle = go.AddComponent<Toggle>();
                Fill(answer);
            }

            var trueFalse = Fill(NewPrefab("TrueFalseTask").AddComponent<TaskTrueFalseUI>());
            trueFalse.continueButton.onClick.AddListener(trueFalse.ContinueButtonClicked);

            var multipleChoice = Fill(NewPrefab("MultipleChoiceTask").AddComponent<TaskMultipleChoiceUI>());
            // Three answer toggles.
            SetField(multipleChoice, "numberOfAnswerToggles", 3);
            multipleChoice.continueButton.onClick.AddListener(multipleChoice.ContinueButtonClicked);
            multipleChoice.endTaskButton.onClick.AddListener(multipleChoice.EndTaskButtonClicked);
            multipleChoice.endTaskButton.gameObject.SetActive(false);

            var decisionTree = Fill(NewPrefab("DecisionTreeTask").AddComponent<TaskDecisionTreeUI>());
            SetField(decisionTree, "numberOfAnswerToggles", 3);
            decisionTree.continueButton.onClick.AddListener(decisionTree.ContinueButtonClicked);
            decisionTree.endTaskButton.onClick.AddListener(decisionTree.EndTaskButtonClicked);

            var memoryGo = NewPrefab("MemoryTask");
            var memory = memoryGo.AddComponent<TaskMemoryUI>();
            // The answer parent is created first so each of the six buttons can be parented under
            // it. Fill(memory) later leaves this field as it is.
            memory.answerParent = Child(memoryGo, "answerParent").transform;
            for (int i = 0; i < 6; i++)
            {
                var button = Fill(Child<MemoryButton>(memory.answerParent.gameObject, "MemoryButton" + i));
                // The image is placed on the object of the button Fill created, not on the
                // MemoryButton's own object.
                button.buttonImage = button.button.gameObject.AddComponent<Image>();
                button.button.onClick.AddListener(button.ButtonClicked);
            }
            Fill(memory);
            memory.endTaskButton.onClick.AddListener(memory.EndTaskButtonClicked);
            memory.endTaskButton.gameObject.SetActive(false);
            // Fill created a continue button; the memory task drops it and clears the field.
            Object.Destroy(memory.continueButton.gameObject);
            memory.continueButton = null;

            var drag = Fill(NewPrefab("DragTask").AddComponent<TaskDragUI>());
            drag.endTaskButton.onClick.AddListener(drag.EndTaskButtonClicked);
            drag.endTaskButton.gameObject.SetActive(false);
            // The drag task likewise has no continue button.
            Object.Destroy(drag.continueButton.gameObject);
            drag.continueButton = null;
            var dragItem = NewPrefab("DragItem");
            dragItem.AddComponent<CanvasGroup>();
            // The field is pointed at the CanvasGroup on the prefab's root object.
            Fill(dragItem.AddComponent<DragItem>()).canvasGroup = dragItem.GetComponent<CanvasGroup>();
            Fill(NewPrefab("DropZoneItem").AddComponent<DropZoneItem>());
            NewPrefab("DragPoint").AddComponent<DragPoint>();

            // Items the panels make with their factories
            var languageItem = Fill(NewPrefab("LanguageItem").AddComponent<LanguageItem>());
            // The item is clicked through a Button on its own object that forwards to
            // ButtonClicked.
            languageItem.gameObject.AddComponent<Button>().onClick.AddListener(languageItem.ButtonClicked);
            var avatarItemGo = NewPrefab("AvatarItem");
            var avatarToggle = avatarItemGo.AddComponent<Toggle>();
            var avatarItem = Fill(avatarItemGo.AddComponent<AvatarItem>());
            // The toggle's new value is not passed on; OnValueChanged is called on every change.
            avatarToggle.onValueChanged.AddListener(on => avatarItem.OnValueChanged());
            Fill(NewPrefab("DialogueItem").AddComponent<DialogueItem>());
            var mentorItem = Fill(NewPrefab("MentorSelectItem").AddComponent<MentorSelectItem>());
            mentorItem.gameObject.AddComponent<Button>().onClick.AddListener(mentorItem.ButtonClicked);
            Fill(NewPrefab("ResultItem").AddComponent<ResultItem>());
            Fill(NewPrefab("FinalResultItem").AddComponent<FinalResultItem>());
            Fill(NewPrefab("LeaderboardItem").AddComponent<LeaderboardItem>());
            Fill(NewPrefab("FxItem").AddComponent<FxItem>());
            Fill(NewPrefab("CollectiblePopUp").AddComponent<CollectiblePopUp>());
        }

        void BuildScene()
        {
            // These settings objects hold the event strings that the PlayerEvent and GenericEvent
            // calls below send for each screen.
            var login = sceneStateSettingsInstaller.sceneStateLoginSettings;
            var menu = sceneStateSettingsInstaller.sceneStateMenuSettings;
            var levelSelection = sceneStateSettingsInstaller.sceneStateLevelSelectionSettings;
            var play = sceneStateSettingsInstaller.sceneStatePlaySettings;
            var options = sceneStateSettingsInstaller.sceneStateOptionsSettings;
            var results = sceneStateSettingsInstaller.sceneStateResultsSettings;

            // Created first so the gameEvents field is set before any listener below refers to it.
            gameEvents = Scene<GameEvents>("GameEvents", true);

            // Managers
            var audioManager = Scene<AudioManager>("AudioManager", true);
            // Music and ambient sources loop.
            audioManager.musicSource.loop = audioManager.ambientSource.loop = true;
            Scene<MenuManager>("MenuManager", true);
            Scene<AnimHelper>("AnimHelper", true);
            Scene<UITabNavigator>("UITabNavigator", true).keyCodes = new[] { KeyCode.Tab };
            var timer = Scene<Timer>("Timer", true);
            var timeUp = NewPrefab("TimeUp").AddComponent<AudioSource>();
            // The time-up sound comes from Resources; the prefab holds only an AudioSource.
            timeUp.clip = Resources.Load<AudioClip>("Game/Sounds/wrong");
            timer.timeUpPrefab = timeUp.gameObject;

            var logo = Scene<LogoScene>("LogoScene", false);
            logo.mainSettings.startDelay = 0.5f;
            logo.mainSettings.endDelay = 0.5f;
            // When the logo fades out, the login settings' logoCompleted string is sent as a
            // generic event.
            logo.OnFadeOutComplete.AddListener(() => gameEvents.GenericEvent(login.logoCompleted));

            // Login
            var loginPanel = Scene<LoginOnlinePanel>("LoginOnlinePanel", false);
            // The input fields are read by name. Their change and select events pass a string that
            // these listeners do not use.
            foreach (var field in new[] { "playerNameInputField", "playerPasswordInputField" })
            {
                ((TMP_InputField)GetField(loginPanel, field)).onValueChanged.AddListener(text => loginPanel.OnInputValueChanged());
                ((TMP_InputField)GetField(loginPanel, field)).onSelect.AddListener(text => loginPanel.OnInputSelected());
            }
            ((Button)GetField(loginPanel, "loginButton")).onClick.AddListener(loginPanel.LoginButtonClicked);
            var loginProgress = (GameObject)GetField(loginPanel, "loginProgressGO");
            ((Component)GetField(loginPanel, "infoTxt")).transform.SetParent(loginProgress.transform, false);
            loginProgress.SetActive(false);
            Button(loginPanel.gameObject, "languageButton", loginPanel.LanguageButtonClicked);
            Button(loginPanel.gameObject, "exitButton", loginPanel.ExitButtonClicked);
            // The screen's layout, top to bottom: name, password, login, then language and exit side by side.
            foreach (var (name, x, y) in new[] { ("playerNameInputField", 0, 300), ("playerPasswordInputField", 0, 200), ("loginButton", 0, 100), ("languageButton", -100, 0), ("exitButton", 100, 0) })
                loginPanel.transform.Find(name).localPosition = new Vector3(x, y, 0);
            PlayerEvent(loginPanel.onLoginButtonClicked, login.loginButton);
            PlayerEvent(loginPanel.onLanguageButtonClicked, login.languageButton);
            PlayerEvent(loginPanel.onExitButtonClicked, login.exitButton);

            var languagePanel = Scene<LanguagePanel>("LanguagePanel", false);
            // Each panel that rebuilds a list gets a ClearChildren aimed at its item parent.
            languagePanel.clearChildren = ClearChildrenOf(languagePanel.itemParent);
            PlayerEvent(languagePanel.languageSelected, login.languageSelected);

            var avatarPanel = Scene<AvatarPanel>("AvatarPanel", false);
            avatarPanel.clearChildren = ClearChildrenOf(avatarPanel.itemParent);
            ((Button)GetField(avatarPanel, "OKButton")).onClick.AddListener(avatarPanel.OkButtonClicked);
            PlayerEvent(avatarPanel.onOKButtonClicked, login.avatarSelected);

            var newUserPanel = Scene<NewUserPanel>("NewUserPanel", false);
            // The username field, created by Fill under the panel, is moved under the panel's
            // input field parent.
            newUserPanel.usernameInputField.transform.SetParent(newUserPanel.inputFieldParent, false);
            newUserPanel.usernameInputField.onValueChanged.AddListener(text => newUserPanel.OnInputValueChanged());
            newUserPanel.usernameInputField.onEndEdit.AddListener(text => newUserPanel.OnEndEdit());
            newUserPanel.usernameInputField.onSelect.AddListener(text => newUserPanel.OnInputSelected());
            newUserPanel.okButton.onClick.AddListener(newUserPanel.OkButtonClicked);
            newUserPanel.cancelButton.onClick.AddListener(newUserPanel.CancelButtonClicked);

            // Shared panels
            var confirmPanel = Scene<ConfirmPanel>("ConfirmPanel", false);
            confirmPanel.confirmButton.onClick.AddListener(confirmPanel.ConfirmButtonClicked);
            confirmPanel.cancelButton.onClick.AddListener(confirmPanel.CancelButtonClicked);
            var connectingPanel = Scene<ConnectingPanel>("ConnectingPanel", false);
            // Three seconds.
            connectingPanel.settings.retryButtonShowDelay = 3f;
            connectingPanel.retryCallButton.onClick.AddListener(connectingPanel.RetryCallButtonClicked);
            connectingPanel.logoutCallButton.onClick.AddListener(connectingPanel.LogoutCallButtonClicked);
            // These two events send the literal button names instead of strings from the settings.
            PlayerEvent(connectingPanel.retryButtonClicked, "retryCallButton");
            PlayerEvent(connectingPanel.logoutButtonClickd, "logoutCallButton");
            var helpPanel = Scene<HelpPanel>("HelpPanel", false);
            Button(helpPanel.gameObject, "closeButton", helpPanel.CloseButtonClicked);

            // Menu
            var mainMenu = Scene<MainMenuPanel>("MainMenuPanel", false);
            Button(mainMenu.gameObject, "playButton", mainMenu.PlayButtonClicked);
            Button(mainMenu.gameObject, "optionsButton", mainMenu.OptionsButtonClicked);
            Button(mainMenu.gameObject, "logoutButton", mainMenu.BackButtonClicked);
            Button(mainMenu.gameObject, "exitButton", mainMenu.ExitButtonClicked);
            // Help and leaderboard only send a player event; the other four call panel methods
            // whose events are wired just below.
            Button(mainMenu.gameObject, "helpButton", () => gameEvents.PlayerEvent(menu.helpButton));
            Button(mainMenu.gameObject, "leaderboardButton", () => gameEvents.PlayerEvent(menu.leaderboardButton));
            PlayerEvent(mainMenu.OnPlayButtonClicked, menu.playButton);
            PlayerEvent(mainMenu.OnOptionsButtonClicked, menu.optionsButton);
            // The logout button calls BackButtonClicked, and that event is reported with the
            // menu's logoutButton string.
            PlayerEvent(mainMenu.onBackButtonClicked, menu.logoutButton);
            PlayerEvent(mainMenu.OnExitButtonClicked, menu.exitButton);

            var leaderboard = Scene<LeaderboardPanel>("LeaderboardPanel", false);
            Button(leaderboard.gameObject, "closeButton", leaderboard.CloseButtonClicked);

            var optionsPanel = Scene<OptionsPanel>("OptionsPanel", false);
            optionsPanel.sfxToggle.onValueChanged.AddListener(on => optionsPanel.SfxToggleClicked());
            optionsPanel.musicToggle.onValueChanged.AddListener(on => optionsPanel.MusicToggleClicked());
            // Slider values are passed straight through as floats.
            optionsPanel.sfxSlider.onValueChanged.AddListener(optionsPanel.SfxSliderValueChanged);
            optionsPanel.musicSlider.onValueChanged.AddListener(optionsPanel.MusicSliderValueChanged);
            optionsPanel.resumeButton.onClick.AddListener(optionsPanel.CloseButtonClicked);
            // The exit button calls ExitButtonClicked with false.
            optionsPanel.exitButton.onClick.AddListener(() => optionsPanel.ExitButtonClicked(false));
            PlayerEvent(optionsPanel.onClosed, options.resumeButton);
            PlayerEvent(optionsPanel.onExit, options.exitButton);

            // Level selection
            var levelSelectionPanel = Scene<LevelSelectionPanel>("LevelSelectionPanel", false);
            PlayerEvent(levelSelectionPanel.backButton.onClick, levelSelection.backButton);
            PlayerEvent(levelSelectionPanel.finalResultsButton.onClick, levelSelection.finalResultButton);
            // This reset button has no action of its own; its click only sends the levelSelection
            // resetButton string.
            PlayerEvent(Button(levelSelectionPanel.gameObject, "resetButton", () => { }).onClick, levelSelection.resetButton);
            // The player GUI and level manager are children of the level selection panel, so they
            // are shown and hidden with it.
            Scene<Template.PelroNor.PlayerGUI>("PlayerGUI", true, levelSelectionPanel.gameObject);
            var levelManager = Scene<LevelManager>("LevelManager", true, levelSelectionPanel.gameObject);
            // Each tuple becomes one Unit's settings: (101, 1, 1) makes Unit101 with unitId 101,
            // categoryId 1 and level 1.
            foreach (var (id, category, level) in new[] { (101, 1, 1), (102, 2, 1), (201, 9, 2) })
            {
                var unit = Fill(Child<Unit>(levelManager.gameObject, "Unit" + id));
                unit.settings = new Unit.Settings { unitId = id, categoryId = category, level = level };
                unit.button.onClick.AddListener(unit.UnitClicked);
            }

            var taskSelection = Scene<TaskSelectionUI>("TaskSelectionUI", false);
            for (int i = 0; i < 3; i++)
            {
                // Each lambda captures its own copy of the index, because all would share the loop
                // variable i and see 3 when clicked.
                int index = i;
                taskSelection.taskButtons.Add(Button(taskSelection.gameObject, "taskButton" + i, () => taskSelection.TaskButtonClicked(index)));
            }
            Button(taskSelection.gameObject, "closeButton", () => taskSelection.ShowPanel(false));

            var dialogue = Scene<DialogueUI>("DialogueUI", false);
            Button(dialogue.gameObject, "nextButton", dialogue.NextLine);
            dialogue.skipButton.onClick.AddListener(dialogue.SkipButtonClicked);
            Scene<MentorSelectUI>("MentorSelectUI", false);

            var finalResults = Scene<FinalResultPanel>("FinalResultPanel", false);
            // The item parent field is used under its existing name, restultItemParent.
            finalResults.clearChildren = ClearChildrenOf(finalResults.restultItemParent);
            Button(finalResults.gameObject, "closeButton", finalResults.CloseButtonClicked);
            Button(finalResults.gameObject, "resetButton", finalResults.ResetButtonClicked);
            PlayerEvent(finalResults.onReset, levelSelection.resetUserData);

            // Play
            var playManager = Scene<PlayManager>("PlayManager", true);
            // The play panel and interaction blocker start hidden.
            playManager.playPanel.SetActive(false);
            playManager.interactionBlocker.gameObject.SetActive(false);
            PlayerEvent(Button(playManager.playPanel, "optionsButton", () => { }).onClick, play.optionsButton);
            var levelGUI = Scene<LevelGUI>("LevelGUI", true, playManager.playPanel);
            levelGUI.timerGUI = Fill(Child<Template.PelroNor.TimerGUI>(levelGUI.gameObject, "TimerGUI"));
            // The timer's display is moved under the level GUI, which sits inside the play panel,
            // so it appears only while that panel is shown.
            timer.timerGameObject.transform.SetParent(levelGUI.transform, false);
            timer.timerTxt.transform.SetParent(timer.timerGameObject.transform, false);
            var taskManager = Scene<TaskManager>("TaskManager", true);
            // Task screens are created under taskParent, which now sits inside the play panel.
            taskManager.taskParent.SetParent(playManager.playPanel.transform, false);
            taskManager.timeUpPanel.SetActive(false);
            Button(taskManager.timeUpPanel, "okButton", taskManager.TimeUpOkButtonClicked);
            // When the timer runs out, PlayManager.TimeUp is called.
            timer.TimeUpEvents.AddListener(playManager.TimeUp);
            var intro = Scene<IntroTaskPanel>("IntroTaskPanel", false);
            Button(intro.gameObject, "closeButton", intro.CloseButtonClicked);

            // Results
            Scene<ResultPanel>("ResultPanel", false);
            var savePanel = Scene<SavePanel>("SavePanel", false);
            PlayerEvent(savePanel.continueButton.onClick, results.continueButton);

            // Contexts
            var bindings = new GameObject("SceneBindings").AddComponent<ZenjectBinding>();
            // The array is copied here, so this must stay after the last Scene<T> call; components
            // registered later would not be bound.
            bindings.Components = components.ToArray();

            var projectGo = new GameObject("ProjectContext");
            var project = projectGo.AddComponent<ProjectContext>();
            // Two project installers are added: ProjectInstaller as resolved from the usings, then
            // Template.PelroNor.ProjectInstaller.
            project.Installers.Add(projectGo.AddComponent<ProjectInstaller>());
            project.Installers.Add(projectGo.AddComponent<Template.PelroNor.ProjectInstaller>());
            project.ScriptableObjectInstallers.Add(projectSettingsInstaller);
            // Alongside the loaded project settings, a fresh
            // Template.PelroNor.ProjectSettingsInstaller with its default values is added.
            project.ScriptableObjectInstallers.Add(ScriptableObject.CreateInstance<Template.PelroNor.ProjectSettingsInstaller>());
            // Set directly so the project context in use is the one built here.
            ProjectContext.Instance = project;

            var sceneGo = new GameObject("SceneContext");
            sceneContext = sceneGo.AddComponent<SceneContext>();
            // The scene context gets the two loaded settings installers and the three scene
            // installers, which Start() installs.
            sceneContext.ScriptableObjectInstallers.Add(gameSettingsInstaller);
            sceneContext.ScriptableObjectInstallers.Add(sceneStateSettingsInstaller);
            sceneContext.Installers.Add(sceneGo.AddComponent<GameInstaller>());
            sceneContext.Installers.Add(sceneGo.AddComponent<SceneStateInstaller>());
            sceneContext.Installers.Add(sceneGo.AddComponent<UISelectorInstaller>());
        }
    }
}
