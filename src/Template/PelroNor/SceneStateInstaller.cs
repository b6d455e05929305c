/*
 * Registers the scene state manager as one shared instance together with its interfaces. Each of
 * the seven scene state classes is registered as a single instance under its own type only.
 */
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    public class SceneStateInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            InstallManager();
            InstallStates();
        }

        private void InstallManager()
        {
            Container.BindInterfacesAndSelfTo<SceneStateManager>().AsSingle();
        }

        void InstallStates()
        {
            // These are bound only to their own type, so unlike BindInterfacesAndSelfTo above,
            // Zenject does not register any lifecycle interfaces the states implement.
            Container.Bind<SceneStateInit>().AsSingle();
            Container.Bind<SceneStateMenu>().AsSingle();
            Container.Bind<SceneStateLogin>().AsSingle();
            Container.Bind<SceneStateLevelSelection>().AsSingle();
            Container.Bind<SceneStatePlay>().AsSingle();
            Container.Bind<SceneStateOptions>().AsSingle();
            Container.Bind<SceneStateResults>().AsSingle();
        }
    }
}
