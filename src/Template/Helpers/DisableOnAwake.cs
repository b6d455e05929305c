using UnityEngine;

namespace Template.Helpers
{
    /// <summary>
    ///     Enables/ Disables GameObject by platform. 
    /// </summary>
    public class DisableOnAwake : MonoBehaviour
    {
        public bool unityEditor;
        public bool windows;
        public bool android;
        public bool macOSX;
        public bool webGL;

        void Awake()
        {
            // Runs once at Awake; nothing in this component reactivates the object later.
            gameObject.SetActive(windows);
        }
    }
}
