/*
 * Binds one shared CommManager instance under its own type and its interfaces in the project
 * container.
 */
using Template.Helpers;
using Zenject;

public class ProjectInstaller : MonoInstaller<ProjectInstaller> {
    public override void InstallBindings() {
        Container.BindInterfacesAndSelfTo<CommManager>().AsSingle();
    }
}
