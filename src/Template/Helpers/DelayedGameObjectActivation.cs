/*
 * Turns target on once activationTime seconds have been counted since this component was enabled,
 * counting only frames in which target is inactive.
 */
using UnityEngine;

namespace Template.Helpers
{
    public class DelayedGameObjectActivation : MonoBehaviour
    {
        public GameObject target;
        public float activationTime;

        private float timeCounter;
        private bool hasTriggered;

        private void OnEnable()
        {
            // Each enable rearms the delay, so disabling and re-enabling starts the count over.
            hasTriggered = false;
            timeCounter = 0f;
        }

        private void Update()
        {
            // While target is already active the timer pauses; with 2 s, if target is active from
            // 1 s to 3 s, activation waits until 4 s.
            if (!hasTriggered && target != null && !target.activeSelf)
            {
                timeCounter += Time.deltaTime;
                if (timeCounter >= activationTime)
                {
                    target.SetActive(true);
                    hasTriggered = true;
                }
            }
        }
    }
}
