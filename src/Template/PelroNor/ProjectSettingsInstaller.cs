/*
 * Installer asset created from the Installers menu; its InstallBindings binds nothing into the
 * container.
 */
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    [CreateAssetMenu(fileName = "ProjectSettingsInstaller", menuName = "Installers/ProjectSettingsInstaller")]
    public class ProjectSettingsInstaller : ScriptableObjectInstaller<ProjectSettingsInstaller>
    {
        public override void InstallBindings()
        {
        }
    }
}
