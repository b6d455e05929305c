using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Template.Helpers
{
    public class BlinkEffect : MonoBehaviour
    {
        public BlinkSettings blinkSettings = new BlinkSettings();
        
        private void OnEnable() {
        }

        private void Update() {
        }

        private void OnDisable() {
        }
    }

    /// <summary>
    /// Timing for a blink sequence: delay before the first blink, then a number of blinks spaced by
    /// an equal delay.
    /// </summary>
    [Serializable]
    public class BlinkSettings
    {
        public bool  loop;
        public float blinkStartDelay;
        public int   blinkTimes;
        public float blinkInterDelay;

        private float totalDuration;
        /// <summary>
        /// The getter always recomputes, so a value set here is overwritten on the next read.
        /// </summary>
        public float TotalDuration {
            get { return CalculateTotalDuration(); }
            set => totalDuration = value;
        }

        /// <summary>
        /// Example: 0.5 s start delay plus 3 blinks of 0.2 s gives 1.1 s.
        /// </summary>
        private float CalculateTotalDuration() {
            totalDuration = blinkStartDelay + blinkTimes * blinkInterDelay;
            return totalDuration;
        }
    }
}
