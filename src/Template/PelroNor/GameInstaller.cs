/*
 * Wires the game's objects into the Zenject container. Helper services and game managers become
 * single shared instances, and the nested objects of the two injected settings classes are bound
 * under their own types. UI item factories are bound to prefabs read from those same settings. The
 * settings and factory steps read the injected fields directly while bindings are declared, so
 * both fields must be filled before InstallBindings runs. Each manager or panel can then inject
 * just its own Settings object and create items through its Factory.
 */
using Template.Helpers;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    public class GameInstaller : MonoInstaller<GameInstaller>
    {
        /// <summary>
        /// Zenject fills these before InstallBindings runs. Both instances come from the
        /// BindInstance calls in GameSettingsInstaller, so those bindings must be visible to this
        /// container or the injection fails.
        /// </summary>
        [Inject]
        GameSettings gameSettings;
        [Inject]
        HelpersSettings helpersSettings;

        public override void InstallBindings()
        {
            // This grouping is only for reading, because Zenject builds single instances when they
            // are resolved, not in this call order. The prefab lookups in the two factory steps,
            // however, run right now, during InstallBindings.
            InstallHelpers();
            InstallManagers();
            InstallSettings();
            InstallHelperFactories();
            InstallFactories();
        }

        private void InstallHelpers()
        {
            // BindInterfacesAndSelfTo with AsSingle gives one shared instance per container. It
            // can be resolved by its concrete type and by each interface it implements, which is
            // how Zenject picks up lifecycle interfaces such as IInitializable.
            Container.BindInterfacesAndSelfTo<StateManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DataManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SaveUtility>().AsSingle();
            // These two are created as components on a new GameObject rather than as plain
            // objects, so they live in the scene hierarchy.
            Container.BindInterfacesAndSelfTo<GameSavedSettings>().FromNewComponentOnNewGameObject().AsSingle();
            Container.BindInterfacesAndSelfTo<Localization>().FromNewComponentOnNewGameObject().AsSingle(); // languageManager
            Container.BindInterfacesAndSelfTo<GameInfo>().AsSingle();
            Container.BindInterfacesAndSelfTo<PopUpManager>().AsSingle();

            // Each FromInstance binding exposes one nested HelpersSettings object under its own
            // type, so a class can ask for only its Settings. Every injectee receives the same
            // object from the asset.
            Container.Bind<TimerSettings>().FromInstance(helpersSettings.timerSettings);
            Container.Bind<SoundSettings>().FromInstance(helpersSettings.soundSettings);
            Container.Bind<DataManager.Settings>().FromInstance(helpersSettings.dataSettings);
            Container.Bind<SaveUtility.Settings>().FromInstance(helpersSettings.saveUtilitySettings);
            Container.Bind<Localization.Settings>().FromInstance(helpersSettings.localizationSettings);
            Container.Bind<MenuManager.Settings>().FromInstance(helpersSettings.menuSettings);
            Container.Bind<UISelectorInstaller.Settings>().FromInstance(helpersSettings.uISelectorSettings);
            Container.Bind<GameInfo.Settings>().FromInstance(helpersSettings.gameInfoSettings);

            Container.Bind<FxManager.Settings>().FromInstance(helpersSettings.fxManagerSettings);
            Container.Bind<PopUpManager.Settings>().FromInstance(helpersSettings.popupManagerSettings);

            Container.Bind<LanguagePanel.Settings>().FromInstance(helpersSettings.languagePanelSettings);
            Container.Bind<LoginPanel.Settings>().FromInstance(helpersSettings.loginPanelSettings);
            Container.Bind<LoginOnlinePanel.Settings>().FromInstance(helpersSettings.loginOnlinePanelSettings);
            Container.Bind<AvatarPanel.Settings>().FromInstance(helpersSettings.avatarPanelSettings);
        }

        private void InstallManagers()
        {
            // Game-specific managers, each a single shared instance bound to itself and its
            // interfaces; their Settings come from InstallSettings.
            Container.BindInterfacesAndSelfTo<ContentManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<GameManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<LoginManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DialogueManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MentorManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AvatarManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ProgressManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<UserDataManager>().AsSingle();
        }
        private void InstallSettings()
        {
            // Binds each GameSettings field by its type. A Settings type must be bound only once
            // across the helper and game groups, because two bindings for one type make a
            // single-value injection ambiguous.
            Container.Bind<ContentManager.Settings>().FromInstance(gameSettings.contentManagerSettings);
            Container.Bind<GameManager.Settings>().FromInstance(gameSettings.gameManagerSettings);
            Container.Bind<LoginManager.Settings>().FromInstance(gameSettings.loginManagerSettings);
            Container.Bind<PlayManager.Settings>().FromInstance(gameSettings.playManagerSettings);
            Container.Bind<TaskManager.Settings>().FromInstance(gameSettings.taskManagerSettings);
            Container.Bind<LevelGUI.Settings>().FromInstance(gameSettings.levelGUISettings);
            Container.Bind<LevelManager.Settings>().FromInstance(gameSettings.levelManagerSettings);
            Container.Bind<TaskSelectionUI.Settings>().FromInstance(gameSettings.taskSelectionUISettings);
            Container.Bind<DialogueManager.Settings>().FromInstance(gameSettings.dialogueManagerSettings);
            Container.Bind<DialogueUI.Settings>().FromInstance(gameSettings.dialogueUISettings);
            Container.Bind<MentorManager.Settings>().FromInstance(gameSettings.mentorManagerSettings);
            Container.Bind<MentorSelectUI.Settings>().FromInstance(gameSettings.mentorSelectUISettings);

            Container.Bind<NewUserPanel.Settings>().FromInstance(gameSettings.newUserPanelSettings);
            Container.Bind<AvatarManager.Settings>().FromInstance(gameSettings.avatarManagerSettings);
            Container.Bind<SavePanel.Settings>().FromInstance(gameSettings.savePanelSettings);
            Container.Bind<ResultPanel.Settings>().FromInstance(gameSettings.resultPanelSettings);
            Container.Bind<FinalResultPanel.Settings>().FromInstance(gameSettings.finalResultPanelSettings);
            Container.Bind<LeaderboardPanel.Settings>().FromInstance(gameSettings.leaderboardPanelSettings);
            Container.Bind<ProgressManager.Settings>().FromInstance(gameSettings.progressManagerSettings);
            Container.Bind<UserDataManager.Settings>().FromInstance(gameSettings.userDataManagerSettings);
        }

        private void InstallHelperFactories()
        {
            // Each Factory.Create instantiates a new copy of the prefab and returns its component
            // of the bound type, injected by the container. The prefabs come from the same
            // settings objects bound in InstallHelpers.
            Container.BindFactory<FxItem, FxItem.Factory>().FromComponentInNewPrefab(helpersSettings.fxManagerSettings.fxPrefab);
            Container.BindFactory<CollectiblePopUp, CollectiblePopUp.Factory>().FromComponentInNewPrefab(helpersSettings.popupManagerSettings.popUpPrefab);
            Container.BindFactory<LanguageItem, LanguageItem.Factory>().FromComponentInNewPrefab(helpersSettings.languagePanelSettings.itemPrefab);
            Container.BindFactory<AvatarItem, AvatarItem.Factory>().FromComponentInNewPrefab(helpersSettings.avatarPanelSettings.avatarItemPrefab);
        }

        /// <summary>
        /// One factory per task UI. ReturnTaskPrefab is called with keys equal to the task set
        /// class names (TrueFalseSet, MultipleChoiceSet, DecisionTreeSet, MemorySet, DragSet), and
        /// the prefab is its result's gameObject.
        /// </summary>
        private void InstallFactories()
        {
            // Factories
            Container.BindFactory<TaskTrueFalseUI, TaskTrueFalseUI.Factory>()
                .FromComponentInNewPrefab(gameSettings.taskManagerSettings.ReturnTaskPrefab("TrueFalseSet").gameObject);
            Container.BindFactory<TaskMultipleChoiceUI, TaskMultipleChoiceUI.Factory>()
                .FromComponentInNewPrefab(gameSettings.taskManagerSettings.ReturnTaskPrefab("MultipleChoiceSet").gameObject);
            Container.BindFactory<TaskDecisionTreeUI, TaskDecisionTreeUI.Factory>()
                .FromComponentInNewPrefab(gameSettings.taskManagerSettings.ReturnTaskPrefab("DecisionTreeSet").gameObject);
            Container.BindFactory<TaskMemoryUI, TaskMemoryUI.Factory>()
                .FromComponentInNewPrefab(gameSettings.taskManagerSettings.ReturnTaskPrefab("MemorySet").gameObject);
            Container.BindFactory<TaskDragUI, TaskDragUI.Factory>()
                .FromComponentInNewPrefab(gameSettings.taskManagerSettings.ReturnTaskPrefab("DragSet").gameObject);
            // The drag task's parts come from taskDragUISettings nested inside the task manager
            // settings, not from a top-level field.
            Container.BindFactory<DragItem, DragItem.Factory>()
                .FromComponentInNewPrefab(gameSettings.taskManagerSettings.taskDragUISettings.dragItemPrefab);
            Container.BindFactory<DropZoneItem, DropZoneItem.Factory>()
                .FromComponentInNewPrefab(gameSettings.taskManagerSettings.taskDragUISettings.dropZoneItemPrefab);
            Container.BindFactory<DragPoint, DragPoint.Factory>()
                .FromComponentInNewPrefab(gameSettings.taskManagerSettings.taskDragUISettings.dragPointPrefab);
            Container.BindFactory<DialogueItem, DialogueItem.Factory>()
                .FromComponentInNewPrefab(gameSettings.dialogueUISettings.dialogueItemPrefab);
            Container.BindFactory<MentorSelectItem, MentorSelectItem.Factory>()
                .FromComponentInNewPrefab(gameSettings.mentorSelectUISettings.mentorSelectItemPrefab);
            // ResultItem and FinalResultItem each use a field named resultItemPrefab, but from
            // different panel settings, so they can have different prefabs.
            Container.BindFactory<ResultItem, ResultItem.Factory>()
                .FromComponentInNewPrefab(gameSettings.resultPanelSettings.resultItemPrefab);
            Container.BindFactory<FinalResultItem, FinalResultItem.Factory>()
                .FromComponentInNewPrefab(gameSettings.finalResultPanelSettings.resultItemPrefab);
            Container.BindFactory<LeaderboardItem, LeaderboardItem.Factory>()
                .FromComponentInNewPrefab(gameSettings.leaderboardPanelSettings.itemPrefab);
        }
    }
}
