/*
 * In-play panel that shows or hides its GameObject and turns options and help button clicks into
 * UnityEvents, logging each click when debugOn is set.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Template.Helpers
{
    public class PlayPanel : MonoBehaviour
    {
        /// <summary>
        /// Private but serialized, so it is set in the inspector rather than from other classes.
        /// </summary>
        [SerializeField]
        Settings settings;

        [Serializable]
        public class Settings : BaseSettings {}

        [Space(10)]
        public UnityEvent onOptionsClicked;
        public UnityEvent onHelpClicked;
    
        public void Show(bool enable)
        {
            this.gameObject.SetActive(enable);
        }

        public void OptionsButtonClicked()
        {
            if(settings.debugOn)
                Debug.Log("Options button clicked");
            onOptionsClicked?.Invoke();
        }

        public void HelpButtonClicked()
        {
            if(settings.debugOn)
                Debug.Log("Help button clicked");
            onHelpClicked?.Invoke();
        }
    }
}
