using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    ///     Sets the GameObject inactive. 
    /// </summary>
    public class WakeInactive : MonoBehaviour, IInitializable
    {
        public bool wakeInactive;

        // Bind and enable in ProjectMonoInstaller
        [Inject]
        public void Initialize()
        {
            // Deactivating is idempotent, so a second call changes nothing.
            if (wakeInactive)
                gameObject.SetActive(false);
        }
    }
}
