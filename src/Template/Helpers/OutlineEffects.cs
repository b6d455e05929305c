/*
 * Pulses the alpha of an Outline's colour while the component is enabled and both active and isOn
 * are set, driven by accumulated time. resetAlphaOnEnable restarts the pulse on each enable;
 * otherwise it resumes where it stopped.
 */
using Template;
using UnityEngine;
using UnityEngine.UI;


namespace Template.Helpers
{
    public class OutlineEffects : MonoBehaviour
    {
        public Outline outline;

        public bool active;

        public bool isOn;
        public bool resetAlphaOnEnable;

        [System.Serializable]
        public class Settings
        {
            public float minAlpha;
            public float fadeSpeed = 1;
            public float maxAlpha = 1;
        }

        float timeCounter = 0;

        public Settings settings;


        public void OnEnable()
        {
            if (outline == null)
            {
                // Falls back to the first Outline on this object or its children when none is
                // assigned.
                outline = GetComponentInChildren<Outline>();
            }
            isOn = true;
            
            if (resetAlphaOnEnable)
                timeCounter = 0;
        }


        public void Update()
        {
            if (gameObject.activeSelf && active && isOn)
            {
                timeCounter += Time.deltaTime;
                // Example: min 0.2, max 1, fadeSpeed 1; after 1 second PingPong(1, 0.8) is 0.6, so
                // alpha is 0.8.
                UpdateOutlineAlpha(timeCounter * settings.fadeSpeed);
            }
        }

        void UpdateOutlineAlpha(float value)
        {
            // The alpha ranges from the clamped minAlpha up to maxAlpha; with min 0.2 and max 1 it
            // swings between 0.2 and 1.
            float alpha = Mathf.Clamp(settings.minAlpha, 0, 1) + Mathf.PingPong(value, settings.maxAlpha - Mathf.Clamp(settings.minAlpha, 0, 1));

            if (outline != null)
            {
                // Only alpha changes; the outline's RGB is kept.
                outline.effectColor = new Color(outline.effectColor.r, outline.effectColor.g, outline.effectColor.b, alpha);
            }
        }


        public void OnDisable()
        {
            isOn = false;
        }
    }
}
