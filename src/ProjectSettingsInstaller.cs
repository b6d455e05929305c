/*
 * Asset-based installer that binds the CommManager settings set in the inspector as an instance,
 * so classes that need them get them by injection.
 */
using Template.Helpers;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "ProjectSettingsInstaller", menuName = "Installers/ProjectSettingsInstaller")]
public class ProjectSettingsInstaller : ScriptableObjectInstaller<ProjectSettingsInstaller> {
    public CommManager.Settings commManagerSettings;

    public override void InstallBindings() {
        Container.BindInstance(commManagerSettings);
    }
}
