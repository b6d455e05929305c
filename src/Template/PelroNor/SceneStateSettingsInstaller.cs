/*
 * Asset installer that holds one Settings object for the scene state manager and one for each of
 * six scene states. It binds each as an instance of its own type, so those classes can inject it.
 */
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    [CreateAssetMenu(fileName = "SceneStateSettingsInstaller", menuName = "Installers/PelroNor/SceneStateSettingsInstaller")]
    public class SceneStateSettingsInstaller : ScriptableObjectInstaller<SceneStateSettingsInstaller>
    {
        public SceneStateManager.Settings sceneStateManagerSettings;
        public SceneStateLogin.Settings sceneStateLoginSettings;
        public SceneStateMenu.Settings sceneStateMenuSettings;
        public SceneStateLevelSelection.Settings sceneStateLevelSelectionSettings;
        public SceneStatePlay.Settings sceneStatePlaySettings;
        public SceneStateOptions.Settings sceneStateOptionsSettings;
        public SceneStateResults.Settings sceneStateResultsSettings;


        /// <summary>
        /// BindInstance keys each binding on the field's type, and all seven types differ, so none
        /// clash. SceneStateInit has no settings field here.
        /// </summary>
        public override void InstallBindings()
        {
            Container.BindInstance(sceneStateManagerSettings);
            Container.BindInstance(sceneStateLoginSettings);
            Container.BindInstance(sceneStateMenuSettings);
            Container.BindInstance(sceneStateLevelSelectionSettings);
            Container.BindInstance(sceneStatePlaySettings);
            Container.BindInstance(sceneStateOptionsSettings);
            Container.BindInstance(sceneStateResultsSettings);
        }
    }
}
