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
            // Runs once at Awake for the platform built for; nothing in this component reactivates
            // the object later.
#if UNITY_EDITOR
            gameObject.SetActive(unityEditor);
#elif UNITY_ANDROID
            gameObject.SetActive(android);
#elif UNITY_STANDALONE_OSX
            gameObject.SetActive(macOSX);
#elif UNITY_WEBGL
            gameObject.SetActive(webGL);
#else
            gameObject.SetActive(windows);
#endif
        }
    }
}
