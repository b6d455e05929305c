/*
 * Fades an Image's alpha in or out over durations taken from Settings and raises a UnityEvent when
 * each fade ends. ShowImageFaded activates the object and image before a fade-in, starts the alpha
 * cross-fade and schedules two calls for when the fade's duration has passed. One call sets the
 * image's active state and the other raises the matching event. For a fade-out, the image object
 * is deactivated only after its alpha has reached zero.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEvent = UnityEngine.Events.UnityEvent;

namespace Template.Helpers
{
    public class FadeImage : MonoBehaviour
    {
        [Header("Setup")]
        public Image     image;
        public UnityEvent onFadeInCompleted;
        public UnityEvent onFadeOutCompleted;
        public Settings  settings;

        private void Awake() {
            CheckReferences();
        }

        public void InitSettings(Settings settings) {
            this.settings = settings;
        }

        public void UpdateSprite(Sprite sprite) {
            image.sprite = sprite;
        }

        public void ShowImageFaded(bool enable, bool reversed = false) {
            // The delayed calls of an earlier fade are dropped, so they cannot end this one.
            StopAllCoroutines();
            if (enable) {
                // This object is activated first so that its delayed calls can run.
                gameObject.SetActive(true);
                ActivateImage(true);
            }

            image.CrossFadeAlphaFixed(enable ? 1 : 0, enable ? settings.fadeInDuration : settings.fadeOutDuration,
                                      false);

            // After a fade-in this call only repeats the activation; after a fade-out it hides the
            // image object.
            this.InvokeDelayed(() => { ActivateImage(enable); },
                               enable ? settings.fadeInDuration : settings.fadeOutDuration);
            this.InvokeDelayed(() => { OnFadeCompletedEvent(enable); },
                               enable ? settings.fadeInDuration : settings.fadeOutDuration);
        }

        public void ActivateImage(bool enable) {
            image?.gameObject.SetActive(enable);
        }

        public void OnFadeCompletedEvent(bool fadeIn) {
            if (fadeIn)
                onFadeInCompleted?.Invoke();
            else
                onFadeOutCompleted?.Invoke();
        }

        private void Update() {
            // Only logs alpha strictly between 0 and 1, that is, while a fade is in progress.
            if (settings.updateDebug) {
                float alpha = image.canvasRenderer.GetColor().a;
                if (alpha > 0 && alpha < 1)
                    Debug.Log(gameObject.name + " - a: " + alpha);
            }
        }

        private void CheckReferences() {
            // Falls back to the first Image on this object or its children.
            if (image == null)
                image = GetComponentInChildren<Image>();
        }

        [Serializable]
        public class Settings : BaseSettings
        {
            public bool  updateDebug;
            public float fadeInDuration;
            public float fadeOutDuration;

            public Settings() { }

            public Settings(float fadeInDuration, float fadeOutDuration) {
                this.fadeInDuration  = fadeInDuration;
                this.fadeOutDuration = fadeOutDuration;
            }
        }
    }
}
