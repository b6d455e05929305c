/*
 * Binds ReportManager as one shared instance, resolvable by its own type and by its interfaces.
 */
using UnityEngine;
using Zenject;
using Template.Helpers;

namespace Template.PelroNor
{
    public class ProjectInstaller : MonoInstaller<ProjectInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<ReportManager>().AsSingle();
        }
    }
}
