/*
 * Hides or shows its whole GameObject; on close it optionally logs, hides itself, then raises
 * onCloseButtonPressed for listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;


namespace Template.Helpers{
	public class Panel : MonoBehaviour {

        public UnityEvent onCloseButtonPressed;

        public Settings settings;

        public virtual void Show (bool enable) {
            gameObject.SetActive (enable);
        }

		public virtual void CloseButtonPressed() {
            if (settings.debugOn)
                Debug.Log ("Close button pressed");

            // The panel is hidden before the event fires, so listeners already see it inactive.
            Show (false);
            onCloseButtonPressed?.Invoke(); 
		}
	}

}
