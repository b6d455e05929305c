/*
 * A closable help panel: CloseButtonClicked raises onClosePressed and then deactivates this
 * object. The injected localization is kept in a protected field.
 */
using UnityEngine;
using Zenject;
using UnityEngine.Events;

namespace Template.Helpers
{
    public class HelpPanel : MonoBehaviour
    {
        public UnityEvent onClosePressed;
        public UnityEvent clickSfx;
        protected Localization localization;
        
        [Zenject.Inject]
        public void Construct(Localization localization)
        {
            this.localization = localization;
        }
        
        public void Show(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public void CloseButtonClicked()
        {
            onClosePressed?.Invoke();
            Show(false);
        }

        [System.Serializable]
        public class Settings : BaseSettings
        {
        }
    }
}
