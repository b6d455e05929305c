using Template.Helpers;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>The engine behaviour the jobs rest on, seen through the project's own components.</summary>
    public class EngineTests : Fresh
    {
        [Fact]
        public void StateManagerPauseStopsScaledTimeAndResumeRestoresIt()
        {
            var stateManager = new StateManager { debugOn = false };
            stateManager.SwitchState(GameState.paused);
            Assert.Equal(0f, Time.timeScale);
            var before = Time.time;
            Engine.Run(1f);
            Assert.Equal(before, Time.time);
            stateManager.SwitchState(GameState.inGame);
            Engine.Run(1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Time.time > before);
        }

        [Fact]
        public void UpdateRunsEachFrameUntilTheDelayedTargetIsActivated()
        {
            var target = new GameObject("target");
            target.SetActive(false);
            var activation = new GameObject("activation").AddComponent<DelayedGameObjectActivation>();
            activation.target = target;
            activation.activationTime = 1f;
            Engine.Run(0.9f);
            Assert.False(target.activeSelf);
            Engine.Run(0.2f);
            Assert.True(target.activeSelf);
        }

        [Fact]
        public void NamedCoroutineWaitsForSecondsThenDestroysTheFinishedEffect()
        {
            var effect = new GameObject("effect", typeof(ParticleSystem));
            var particles = effect.GetComponent<ParticleSystem>();
            particles.Play();
            effect.AddComponent<CFX_AutoDestructShuriken>();
            Engine.Run(2f);
            Assert.True(effect != null);
            particles.Stop();
            Engine.Run(0.3f);
            Assert.True(effect != null);
            Engine.Run(0.3f);
            Assert.True(effect == null);
        }

        [Fact]
        public void ProjectInstallerBindsCommManagerWithTheSettingsAsset()
        {
            var settingsInstaller = ScriptableObject.CreateInstance<ProjectSettingsInstaller>();
            settingsInstaller.commManagerSettings = new CommManager.Settings
            {
                selectedServerSet = "local",
                serverSets = { new ServerSet { description = "local", baseUrl = "http://127.0.0.1:1" } },
                webCalls = new WebCalls()
            };
            var context = new GameObject("ProjectContext").AddComponent<ProjectContext>();
            context.Installers.Add(context.gameObject.AddComponent<ProjectInstaller>());
            context.ScriptableObjectInstallers.Add(settingsInstaller);
            context.EnsureInstalled();

            var commManager = context.Container.Resolve<CommManager>();
            Assert.Same(settingsInstaller.commManagerSettings, commManager.settings);
            Assert.Same(commManager, context.Container.Resolve<CommManager>());
            Assert.NotNull(commManager.callManager);
        }
    }
}
