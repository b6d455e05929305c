using UnityEngine;

namespace Template.Helpers
{
    /// <summary>
    ///     Opens url link in browser. 
    /// </summary>
    public class UrlLink : MonoBehaviour
    {
        public string url;

        /// <summary>
        /// url is passed unchanged to the platform opener.
        /// </summary>
        public void OpenLink() => Application.OpenURL(url);
    }
}
