/*
 * Settings asset, made from the Installers menu, that binds its two serialized settings objects as
 * instances so GameInstaller can inject them and read their nested Settings.
 */
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    [CreateAssetMenu(fileName = "GameSettingsInstaller", menuName = "Installers/PelroNor/GameSettingsInstaller")]
    public class GameSettingsInstaller : ScriptableObjectInstaller<GameSettingsInstaller>
    {
        public HelpersSettings helpersSettings;
        public GameSettings gameSettings;

        public override void InstallBindings()
        {
            Container.BindInstance(helpersSettings);
            Container.BindInstance(gameSettings);
        }
    }
}
