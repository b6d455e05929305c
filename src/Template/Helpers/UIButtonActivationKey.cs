/*
 * Presses a UI Button from the keyboard: after activationTime has passed since enabling, the first
 * press of any listed key invokes onClick, at most once per enable, and can lock the button
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace Template.Helpers
{
    public class UIButtonActivationKey : MonoBehaviour
    {
        public bool debugOn;
        public KeyCode[] keyCodes;
        public Button button;
        public bool interactableOnEnable, notInteractableAfterUse;
        public bool hasTriggered;
        public float activationTime;
        public UpdateMethod updateMethod;
        float timeCounter;


        void OnEnable()
        {
            if (button == null)
                return;

            // Re-enabling restarts both the delay and the one-shot guard.
            timeCounter = 0;
            hasTriggered = false;

            if (interactableOnEnable)
                button.interactable = true;
        }

        // Update is called once per frame
        void Update()
        {
            if (updateMethod == UpdateMethod.update)
                CheckButtonActivation();
        }

        private void FixedUpdate()
        {
            if (updateMethod == UpdateMethod.fixedUpdate)
                CheckButtonActivation();
        }

        private void CheckButtonActivation()
        {
            if (button == null)
                return;

            // Inside FixedUpdate Unity returns the fixed step here, so the delay counts correctly
            // in either update mode; for example activationTime 0.5 at 60 frames per second passes
            // after about 30 frames.
            timeCounter += Time.deltaTime;

            if (timeCounter < activationTime)
                return;

            // Restores interaction after the delay unless the button is meant to stay locked after
            // use.
            if (!button.interactable && notInteractableAfterUse == false)
                button.interactable = true;

            if (!hasTriggered && button.gameObject.activeSelf && button.interactable)
            {
                if (Tools.AnyKeyCodeDown(keyCodes, debugOn))
                {
                    button.onClick.Invoke();
                    hasTriggered = true;
                    if (notInteractableAfterUse)
                        button.interactable = false;
                }
            }
        }
    }

}
