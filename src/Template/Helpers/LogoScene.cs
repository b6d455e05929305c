/*
 * Plays a logo intro: it waits, fades and optionally zooms the logo in, waits, optionally fades
 * and zooms it out, then raises events and optionally loads a scene. Enabling the GameObject
 * starts the LogoSeq coroutine. Each phase loops one frame at a time until its duration ends or
 * the object goes inactive. After the endDelay wait, LogoSeq loads mainSettings.loadScene if one
 * is set and deactivates the object through Show(false). All timing comes from the three settings
 * objects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    ///     Handles loading scene and splash screen sequences. 
    /// </summary>
    public class LogoScene : MonoBehaviour
    {
        public FadeSettings fadeInSettings = new FadeSettings();
        public FadeSettings fadeOutSettings = new FadeSettings();
        public MainSettings mainSettings = new MainSettings();

        #region Variant
        public Image logo;
        /// <summary>
        /// Elapsed seconds in the current fade loop, reset at the start of each phase.
        /// </summary>
        float timeCounter;
        /// <summary>
        /// Scale the zoom moves toward, computed again at the start of each phase from the logo's
        /// current scale.
        /// </summary>
        Vector2 targetZoomScale;

        public UnityEvent OnFadeInComplete;
        public UnityEvent OnFadeOutComplete;
        #endregion

        public void Show(bool enable)
        {
            if (mainSettings.debugOn)
                Debug.Log($"LogoScene Show: {enable}, at: {Time.time}");

            // Deactivating stops the running coroutine. Reactivating restarts the whole sequence
            // through OnEnable.
            gameObject.SetActive(enable);
        }

        #region Variant
        /// <summary>
        /// The logo is hidden first, so it stays invisible during the startDelay wait.
        /// </summary>
        void OnEnable()
        {
            logo.gameObject.SetActive(false);
            StartCoroutine("LogoSeq");
        }

        IEnumerator LogoSeq()
        {
            if (mainSettings.debugOn)
                Debug.Log($"LogoScene Sequence started at: { Time.time}");

            // Delay in seconds before the logo appears.
            yield return new WaitForSeconds(mainSettings.startDelay);

            if (mainSettings.debugOn)
                Debug.Log($"LogoScene Fade In started at: { Time.time}");

            logo.gameObject.SetActive(true);
            logo.raycastTarget = true;

            // With fade-in off, the logo shows at full alpha at once and the fade-in block,
            // including OnFadeInComplete and fadeDelay, is skipped.
            if (fadeInSettings.useFade == false)
                logo.CrossFadeAlphaFixed(1f, 0f, true);

            if (fadeInSettings.useFade)
            {
                timeCounter = 0;
                logo.CrossFadeAlphaFixed(1, fadeInSettings.fadeDuration, true);

                // Example: a scale of (1, 1) with zoomMagnitude 1.5 targets (1.5, 1.5).
                if (fadeInSettings.useZoom)
                    targetZoomScale = logo.transform.localScale * fadeInSettings.zoomMagnitude;

                // The zoom ends when the fade duration ends, whether or not the target scale was
                // reached. The loop also ends early if the object is deactivated.
                while (gameObject.activeInHierarchy && timeCounter < fadeInSettings.fadeDuration)
                {
                    timeCounter += Time.deltaTime;

                    // Moves at most zoomSpeed units per second. Movement stops once the scale is
                    // within zoomScaleThreshold of the target.
                    if (fadeInSettings.useZoom && Vector2.Distance(logo.transform.localScale, targetZoomScale) > fadeInSettings.zoomScaleThreshold)
                        logo.transform.localScale = Vector2.MoveTowards(logo.transform.localScale, targetZoomScale, fadeInSettings.zoomSpeed * Time.deltaTime);

                    yield return null;
                }

                if (mainSettings.debugOn)
                    Debug.Log($"LogoScene Fade In completed at: { Time.time}");

                if (OnFadeInComplete != null)
                {
                    if (mainSettings.debugOn)
                        Debug.Log($"LogoScene OnFadeInComplete Event at: {Time.time}");

                    OnFadeInComplete.Invoke();
                }

                // Pause in seconds between the end of fade-in and the start of fade-out.
                yield return new WaitForSeconds(fadeInSettings.fadeDelay);
            }

            // Fade-out is independent of fade-in. With fade-in off and fade-out on, the logo drops
            // from full alpha to 0.
            if (fadeOutSettings.useFade)
            {
                if (mainSettings.debugOn)
                    Debug.Log($"LogoScene Fade OUT started at: { Time.time}");

                timeCounter = 0;
                logo.CrossFadeAlphaFixed(0, fadeOutSettings.fadeDuration, true);

                // Zoom-out starts from wherever zoom-in left the scale, so a magnitude of 1.5
                // compounds on the earlier zoom.
                if (fadeOutSettings.useZoom)
                    targetZoomScale = logo.transform.localScale * fadeOutSettings.zoomMagnitude;

                while (gameObject.activeInHierarchy && timeCounter < fadeOutSettings.fadeDuration)
                {
                    timeCounter += Time.deltaTime;

                    if (fadeOutSettings.useZoom && Vector2.Distance(logo.transform.localScale, targetZoomScale) > fadeOutSettings.zoomScaleThreshold)
                        logo.transform.localScale = Vector2.MoveTowards(logo.transform.localScale, targetZoomScale, fadeOutSettings.zoomSpeed * Time.deltaTime);

                    yield return null;
                }

                if (mainSettings.debugOn)
                    Debug.Log($"LogoScene Fade OUT completed at: { Time.time}");

                yield return new WaitForSeconds(fadeOutSettings.fadeDelay);
            }

            if (mainSettings.debugOn)
                Debug.Log($"LogoScene Fade OUT Event called at: {Time.time}");

            // Raised whether or not fade-out was used.
            if (OnFadeOutComplete != null)
            {
                if (mainSettings.debugOn)
                    Debug.Log($"LogoScene OnFadeOutComplete Event at: {Time.time}");

                OnFadeOutComplete.Invoke();
            }

            yield return new WaitForSeconds(mainSettings.endDelay);

            // Stops the logo from blocking pointer input once the sequence ends.
            logo.raycastTarget = false;

            if (Tools.IsNullOrEmpty(mainSettings.loadScene) == false)
            {
                if (mainSettings.debugOn)
                    Debug.Log($"LogoScene Load Scene: {mainSettings.loadScene}, at: {Time.time}");

                LoadNextScene();
            }

            // Runs whether or not a scene load was requested.
            Show(false);
        }

        void LoadNextScene()
        {
            // Checks that the scene is in the build settings before loading it. Otherwise it only
            // logs a warning.
            if (Application.CanStreamedLevelBeLoaded(mainSettings.loadScene))
                SceneManager.LoadScene(mainSettings.loadScene);
            else
                Debug.LogWarning($"{mainSettings.loadScene} scene not exists in build settings");
        }
        #endregion

        /// <summary>
        /// Adds the debugOn flag from BaseSettings, which gates every log in this class.
        /// </summary>
        [System.Serializable]
        public class MainSettings : BaseSettings
        {
            public float startDelay;
            public float endDelay;
            public string loadScene;
        }

        /// <summary>
        /// Settings for one phase. The fade-in and fade-out phases each have their own instance.
        /// </summary>
        [System.Serializable]
        public class FadeSettings
        {
            public bool useFade;
            public float fadeDuration;
            public float fadeDelay;
            public bool useZoom;
            public float zoomSpeed;
            public float zoomMagnitude;
            public float zoomScaleThreshold;
        }
    }
}
