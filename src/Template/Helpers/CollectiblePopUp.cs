/*
 * Shows a floating, fading pop-up for a collected item. A factory creates it, Init fills its icon
 * and text, and Start fixes a world-space target point distanceY above where it starts, then fades
 * it in. Each FixedUpdate, while the game state reports in-game, it moves toward that point and
 * starts the fade-out once only fadeDuration is left of floatDuration. When floatDuration has
 * passed it destroys itself. Settings must be assigned before Start, which reads distanceY and
 * fadeDuration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

namespace Template.Helpers
{
    public class CollectiblePopUp : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public string prefix;
            public string suffix;

            /// <summary>
            /// With distanceY 3, a pop-up that starts at y 10 floats toward y 13.
            /// </summary>
            public float distanceY = 3;
            /// <summary>
            /// This is the whole lifetime in seconds, counted from Start; the fade-out fills its
            /// last fadeDuration. With the defaults the fade-out begins 1.5 s after Start.
            /// </summary>
            public float floatDuration = 2.0f;
            public float floatSpeed = 1.5f;
            public float fadeDuration = 0.5f;
        }

        public class Factory : PlaceholderFactory<CollectiblePopUp> { }

        public Image back;
        public Image icon;
        public TextMeshProUGUI textMesh;

        public Settings settings;

        /// <summary>
        /// ready keeps FixedUpdate idle until Start has set startTime and targetPoint; fadeOut
        /// makes the fade-out trigger only once.
        /// </summary>
        private bool ready = false;
        private bool fadeOut = false;

        private float startTime;
        private Vector2 targetPoint;

        private StateManager stateManager;

        [Inject]
        public void Construct(StateManager stateManager)
        {
            this.stateManager = stateManager;
        }

        public void UpdateSettings(Settings settings)
        {
            this.settings = settings;
        }

        public void Init(string txt, Sprite sprite)
        {
            Tools.UpdateSprite(icon, sprite);
            Tools.UpdateText(textMesh, txt);
        }

        public void UpdatePanelColor(Color color)
        {
            if (back != null)
                back.color = color;
        }

        void Start()
        {
            // The target is computed once, in world space, from the position at Start.
            targetPoint = new Vector2(transform.position.x, transform.position.y + settings.distanceY);

            startTime = Time.time;
            ready = true;

            Fade(true, settings.fadeDuration);
        }

        void FixedUpdate()
        {
            if (ready && gameObject.activeSelf && stateManager.InGame())
            {
                // Age is measured from Start with Time.time, so fixed steps skipped by the InGame
                // check still count toward the lifetime.
                if (Time.time < startTime + settings.floatDuration)
                {
                    KeepMoving();

                    // With floatDuration 2 and fadeDuration 0.5, the fade-out is triggered on the
                    // first fixed step after 1.5 s.
                    if (!fadeOut && Time.time > (startTime + settings.floatDuration - settings.fadeDuration))
                    {
                        Fade(false, settings.fadeDuration);
                        fadeOut = true;
                    }
                }
                else
                {
                    ready = false;
                    Destroy(gameObject);
                }
            }
        }

        private void KeepMoving()
        {
            // The pop-up moves at most floatSpeed units per second and stops exactly at the target
            // instead of overshooting it.
            transform.position = Vector2.MoveTowards(transform.position, targetPoint, Time.deltaTime * settings.floatSpeed);
        }

        /// <summary>
        /// Every assigned part among back, icon and text gets the same target alpha: 1 for fade-in
        /// and 0 for fade-out.
        /// </summary>
        public void Fade(bool fadeIn, float duration)
        {
            if (back != null)
                back.CrossFadeAlphaFixed(fadeIn ? 1.0f : 0.0f, duration, false);

            if (icon != null)
                icon.CrossFadeAlphaFixed(fadeIn ? 1.0f : 0.0f, duration, false);

            if (textMesh != null)
                textMesh.CrossFadeAlphaFixed(fadeIn ? 1.0f : 0.0f, duration, false);
        }

    }
}
