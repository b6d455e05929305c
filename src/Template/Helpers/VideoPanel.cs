/*
 * Plays video in a UI panel through a VideoPlayer, from a VideoClip asset or a URL string, and
 * switches the panel between its inspector layout and a full-screen layout by rewriting
 * RectTransform size, anchors and positions. Media buttons route to whichever of the two button
 * bars matches the current mode, a click on the panel toggles pause, and UnityEvents report clip
 * end and preparation. Init records the default layout and must run before the first Show or
 * full-screen toggle; settings come from the inspector or SetSettings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Zenject;
namespace Template.Helpers
{
    [RequireComponent(typeof(VideoPlayer))]
    public class VideoPanel : MonoBehaviour, IPointerDownHandler
    {
        [Header("Setup")]
        [SerializeField] private VideoPlayer videoPlayer;

        [Header("UI"), SerializeField] private VideoProgressBar progressBar;
        [SerializeField] private VideoButtonBar UIWindow;
        [SerializeField] private VideoButtonBar UIFullscreen;
        [SerializeField] private RectTransform videoTexture;
        [SerializeField] private RectTransform closeButton;
        [SerializeField] private GameObject fullscreenCover;
        [SerializeField] private VideoStatusIcon statusIcon;
        [SerializeField] private List<Transform> captionParents;
        [Header("Events")]
        public UnityEngine.Events.UnityEvent onVideoEnd;
        public UnityEngine.Events.UnityEvent onVideoPrepare;
        public UnityEngine.Events.UnityEvent clickSfx;

        /// <summary>
        /// Changed only by EnterFullScreen, and decides which button bar receives controls.
        /// </summary>
        public bool IsFullScreen { get; private set; }
        public bool IsPlaying => videoPlayer.isPlaying;

        private RectTransform panelTransform;
        /// <summary>
        /// Captured by Init and written back when leaving full screen.
        /// </summary>
        private Dimensions defaultPanelDimensions, defaultVideoTextureDimensions;
        private Vector2 defaultPanelPosition, defaultVideoTexturePosition, defaultCloseButtonPosition;
        [Header("Init from InstallerSettings")]
        public Settings settings;

        [Serializable]
        public class Settings : BaseSettings
        {
            [Header("Fullscreen options")]
            public bool startInFullScreen;
            public bool keepAspectRatio;
            public float autoHideButtonsDelay;
        }

        public void Init()
        {
            CheckReferences();
            if (!videoPlayer)
                Debug.LogWarning("VideoPlayer component missing");
            // Records the layout as it is now, so it must run while the panel still has its
            // windowed values.
            SetDefaultRectDimensions();
        }

        public void SetSettings(Settings settings)
        {
            this.settings = settings;
        }

        private void OnEnable()
        {
            AddHandlers();
        }

        private void OnDisable()
        {
            RemoveHandlers();
        }

        public void Show(bool enable)
        {
            // The mode is reset to startInFullScreen on every call, including Show(false), before
            // the object is activated or deactivated.
            EnterFullScreen(settings.startInFullScreen);
            gameObject.SetActive(enable);
        }

        public void ShowButtonBar()
        {
            // Exactly one bar is visible at a time.
            if (IsFullScreen)
            {
                UIFullscreen.ShowPanel(true, true);
                UIWindow.ShowPanel(false, false);
            }
            else
            {
                UIWindow.ShowPanel(true, true);
                UIFullscreen.ShowPanel(false, false);
            }

        }

        public void ActivateMediaControl(ControlType controlType)
        {
            if (IsFullScreen)
            {
                UIFullscreen.ActivateMediaControl(controlType);
            }
            else
            {
                UIWindow.ActivateMediaControl(controlType);
            }
        }

        public void PlayClip(object clipName)
        {
            // ResetFrame runs first, so the previous picture is cleared even when the call is
            // rejected; an argument that is neither a VideoClip nor a string makes
            // ReturnVideoSource throw after the player has already stopped.
            ResetFrame();
            if (clipName == null)
            {
                Debug.LogWarning("Missing video clip");
                return;
            }
            switch (ReturnVideoSource(clipName))
            {
                case VideoSource.VideoClip:
                    videoPlayer.source = VideoSource.VideoClip;
                    videoPlayer.clip = clipName as VideoClip;
                    break;
                case VideoSource.Url:
                    videoPlayer.source = VideoSource.Url;
                    videoPlayer.url = clipName as string;
                    break;
                default:
                    Debug.LogWarning("Invalid video source");
                    break;
            }
            // Showing an inactive panel also applies the start full-screen setting.
            if (!gameObject.activeInHierarchy)
                Show(true);
            videoPlayer.Play();
            ShowButtonBar();
            ActivateMediaControl(ControlType.pause);
        }

        // Media Control
        public void OnPlayPressed()
        {
            clickSfx?.Invoke();
            if (!IsClipLoaded())
            {
                Debug.Log("No videoclip loaded");
                return;
            }
            // A play press on a video that is already running only restarts the auto-hide timer.
            if (!videoPlayer.isPlaying && IsClipLoaded())
            {
                videoPlayer.Play();
                UIFullscreen.FocusPanel(false);
                ActivateMediaControl(ControlType.pause);
            }
            UIFullscreen.ResetAutohideTimer();
            if (settings.debugOn)
                Debug.Log("Video playing at frame :" + videoPlayer.frame);
        }

        public void OnStopPressed()
        {
            clickSfx?.Invoke();
            if (HasActiveVideo())
            {
                videoPlayer.Stop();
                ResetFrame();
            }
            UIFullscreen.ResetAutohideTimer();
        }

        public void OnPausedPressed()
        {
            clickSfx?.Invoke();
            if (videoPlayer.isPlaying)
            {
                videoPlayer.Pause();
                UIFullscreen.FocusPanel(true);
                ActivateMediaControl(ControlType.play);
            }
            UIFullscreen.ResetAutohideTimer();
            if (settings.debugOn)
                Debug.Log("Video paused at frame :" + videoPlayer.frame);
        }

        public void OnReplayPressed()
        {
            // Stop rewinds to the start and clears isPlaying, so the play check that follows
            // passes and playback begins again from the first frame.
            videoPlayer.Stop();
            OnPlayPressed();
            UIFullscreen.ResetAutohideTimer();
        }

        public void OnMutePressed()
        {
            clickSfx?.Invoke();
            // Toggles track 0 only; these calls act in the Direct audio output mode.
            bool currentAudioMuted = videoPlayer.GetDirectAudioMute(0);
            videoPlayer.SetDirectAudioMute(0, !currentAudioMuted);
            UIFullscreen.ResetAutohideTimer();
        }

        public void OnFullScreenPressed()
        {
            clickSfx?.Invoke();
            EnterFullScreen(!IsFullScreen);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (IsFullScreen)
                ShowButtonBar();
            if (videoPlayer.isPlaying)
                OnPausedPressed();
            else if (videoPlayer.isPaused)
                OnPlayPressed();

            // The icon index follows the state after the toggle: a click while playing pauses and
            // shows index 0, a click while paused resumes and shows index 1, and with nothing
            // started neither branch runs and index 0 is shown.
            statusIcon.Show(true, videoPlayer.isPlaying ? 1 : 0);
        }

        public void OnClosedClicked()
        {
            clickSfx?.Invoke();
            // Listeners of onVideoEnd also hear about a video closed before it ends.
            if (HasActiveVideo())
            {
                onVideoEnd?.Invoke();
            }
            Show(false);
        }

        public void ResetFrame()
        {
            // Discards and releases the player's target texture, stops playback and clears the
            // current render target to black; targetTexture must be set.
            videoPlayer.targetTexture.DiscardContents();
            videoPlayer.targetTexture.Release();
            videoPlayer.Stop();
            GL.Clear(true, true, Color.black);
        }

        public bool HasActiveVideo()
        {
            return videoPlayer.isPlaying || videoPlayer.isPaused;
        }

        private void SetDefaultRectDimensions()
        {
            var panelRect = GetComponent<RectTransform>();
            defaultPanelDimensions = new Dimensions(panelRect.sizeDelta, panelRect.anchorMin, panelRect.anchorMax);
            defaultVideoTextureDimensions = new Dimensions(videoTexture.sizeDelta, videoTexture.anchorMin, videoTexture.anchorMax);
            defaultPanelPosition = gameObject.transform.position;
            defaultVideoTexturePosition = videoTexture.anchoredPosition;
            defaultCloseButtonPosition = closeButton.anchoredPosition;
        }


        private void EnterFullScreen(bool enable)
        {
            IsFullScreen = enable;
            var panelRect = GetComponent<RectTransform>();
            // Zero size with anchors at 0 and 1 stretches a rect to fill its parent exactly.
            var fullScreenDimensions = new Dimensions(Vector2.zero, Vector2.zero, Vector2.one);
            if (enable)
            {
                SetRectDimensions(panelRect, fullScreenDimensions);
                if (settings.keepAspectRatio)
                    videoTexture.gameObject.GetComponent<RawImage>().SizeToParent(0);
                else
                    SetRectDimensions(videoTexture, fullScreenDimensions);
                // The default argument places both rects at world position zero.
                SetRectPosition(panelRect);
                SetRectPosition(videoTexture);
                closeButton.anchoredPosition = new Vector2(0, 0);
            }
            else
            {
                SetRectDimensions(panelRect, defaultPanelDimensions);
                SetRectDimensions(videoTexture, defaultVideoTextureDimensions);
                // The panel position was stored in world space, so it is restored through
                // position.
                SetRectPosition(panelRect, defaultPanelPosition);
                // The stored anchored position is restored as an anchored position.
                SetRectAnchoredPosition(videoTexture, defaultVideoTexturePosition);
                closeButton.anchoredPosition = defaultCloseButtonPosition;
                // Leaving full screen brings back the windowed button bar.
                ShowButtonBar();
            }
            // The cover is active exactly while in full screen.
            fullscreenCover.SetActive(enable);
        }

        /// <summary>
        /// Size holds sizeDelta, which with stretched anchors is an offset from the parent's size
        /// rather than an absolute size.
        /// </summary>
        public class Dimensions
        {
            public Vector2 Size;
            public Vector2 AnchorMin;
            public Vector2 AnchorMax;

            public Dimensions(Vector2 size = new Vector2(), Vector2 minAnchor = new Vector2(), Vector2 maxAnchor = new Vector2())
            {
                Size = size;
                AnchorMin = minAnchor;
                AnchorMax = maxAnchor;
            }
        }

        private void SetRectDimensions(RectTransform targetTransform, Dimensions dimensions)
        {
            targetTransform.sizeDelta = dimensions.Size;
            targetTransform.anchorMin = dimensions.AnchorMin;
            targetTransform.anchorMax = dimensions.AnchorMax;

        }

        private void SetRectPosition(RectTransform targetTransform, Vector3 position = new Vector3())
        {
            targetTransform.position = position;
        }

        private void SetRectAnchoredPosition(RectTransform targetTransform, Vector3 position = new Vector3())
        {
            targetTransform.anchoredPosition = position;
        }

        private void AddHandlers()
        {
            // Subscribes only when the matching UnityEvent exists; OnEnable and OnDisable pair
            // these calls so handlers are not added twice across re-enables.
            if (onVideoEnd != null)
                videoPlayer.loopPointReached += VideoEnd;
            if (onVideoPrepare != null)
                videoPlayer.prepareCompleted += VideoReady;
        }

        private void RemoveHandlers()
        {
            if (onVideoEnd != null)
                videoPlayer.loopPointReached -= VideoEnd;
            if (onVideoPrepare != null)
                videoPlayer.prepareCompleted -= VideoReady;
        }

        private void VideoEnd(VideoPlayer source)
        {
            // loopPointReached fires when playback reaches the end; the bar then offers replay
            // and, in full screen, reappears.
            ActivateMediaControl(ControlType.replay);
            if (IsFullScreen)
                ShowButtonBar();
            onVideoEnd?.Invoke();
        }

        private void VideoReady(VideoPlayer source)
        {
            onVideoPrepare?.Invoke();
        }

        private bool IsClipLoaded()
        {
            return videoPlayer.clip != null || !Tools.IsNullOrEmpty(videoPlayer.url);
        }

        public VideoSource ReturnVideoSource(object clipName)
        {
            // A string is always read as a URL; anything that is neither a string nor a VideoClip
            // throws ArgumentException.
            if (clipName is string)
                return VideoSource.Url;
            else
              if (clipName is VideoClip)
                return VideoSource.VideoClip;

            throw new ArgumentException("Invalid VideoSource type");
        }

        private void CheckReferences()
        {
            // Uses the VideoPlayer required on this object when the field is empty.
            if (!videoPlayer)
                videoPlayer = GetComponent<VideoPlayer>();
        }
    }

}
