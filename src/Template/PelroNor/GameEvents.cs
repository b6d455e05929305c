using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>
    /// The scene's bridge from UI to the states: panels' UnityEvents call these with the event
    /// string, and the current state receives it.
    /// </summary>
    public class GameEvents : MonoBehaviour
    {
        private SceneStateManager sceneStateManager;

        [Inject]
        public void Construct(SceneStateManager sceneStateManager)
        {
            this.sceneStateManager = sceneStateManager;
        }

        public void PlayerEvent(string description)
        {
            sceneStateManager.PlayerEvent(description);
        }

        public void GenericEvent(string description)
        {
            sceneStateManager.GenericEvent(description);
        }
    }
}
