/*
 * Makes this GameObject's UI graphics blink on a timer. Each frame, Update advances a clock, wraps
 * it when looping is on, and decides whether the graphics should show. Over one sequence the
 * graphics show during the start delay, blink a set number of times, and then stay shown. The
 * graphics are gathered when the component is enabled and shown again when it is disabled, so they
 * are never left hidden.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Template.Helpers
{
    public class BlinkEffect : MonoBehaviour
    {
        public BlinkSettings blinkSettings = new BlinkSettings();

        private Graphic[] graphics;
        private float     elapsed;

        private void OnEnable() {
            // Only Graphic components on this same GameObject are gathered, not those on children.
            // Enabling always runs before Update, so the array is set before it is read.
            graphics = GetComponents<Graphic>();
            elapsed  = 0f;
        }

        /// <summary>
        /// Example with delay 1, times 3 and interval 0.5: at 1.1 s the offset is 0.1, which is
        /// below 0.25, so the graphics hide; at 1.3 s they show; from 2.5 s on they stay shown.
        /// With an interval or a count of zero the graphics stay shown once the delay has passed.
        /// </summary>
        private void Update() {
            elapsed += Time.deltaTime;
            // With loop on, the sequence starts over, start delay included, after its total duration.
            if (blinkSettings.loop && elapsed >= blinkSettings.TotalDuration)
                elapsed -= blinkSettings.TotalDuration;

            // Each blink hides this object's graphics for the first half of its interval.
            var blinkTime = elapsed - blinkSettings.blinkStartDelay;
            Show(blinkTime < 0 || blinkTime >= blinkSettings.blinkTimes * blinkSettings.blinkInterDelay ||
                 blinkTime % blinkSettings.blinkInterDelay >= blinkSettings.blinkInterDelay / 2);
        }

        private void OnDisable() {
            Show(true);
        }

        private void Show(bool visible) {
            foreach (var graphic in graphics)
                graphic.enabled = visible;
        }
    }

    [Serializable]
    public class BlinkSettings
    {
        public bool  loop;
        public float blinkStartDelay;
        public int   blinkTimes;
        public float blinkInterDelay;

        private float totalDuration;
        /// <summary>
        /// The getter recomputes the value from the three fields on every read, so it follows any
        /// changes made to them.
        /// </summary>
        public float TotalDuration {
            get { return CalculateTotalDuration(); }
            set => totalDuration = value;
        }

        private float CalculateTotalDuration() {
            totalDuration = blinkStartDelay + blinkTimes * blinkInterDelay;
            return totalDuration;
        }
    }
}
