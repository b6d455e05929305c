/*
 * Shows a VideoPlayer's playback progress as a fill bar with a handle and seeks when the bar is
 * clicked or dragged; both follow the frame position, and all work is skipped while no video is
 * playing or paused.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
namespace Template.Helpers
{
    public class VideoProgressBar : MonoBehaviour, IDragHandler, IPointerDownHandler
    {
        [Header("Setup")]
        [SerializeField] private VideoPlayer videoPlayer;
        [SerializeField] private RectTransform fillParent;
        [SerializeField] private RectTransform fillRect;
        [SerializeField] private RectTransform handleRect;

        private void Update()
        {
            if (HasActiveVideo())
            {
                UpdateProgressBar();
                Show(HasActiveVideo());
            }
        }

        public void Show(bool enable)
        {
            // Toggles the children rather than this object, so Update keeps running while the bar
            // is hidden.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(enable);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (HasActiveVideo())
                Skip(eventData, fillParent);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (HasActiveVideo())
                Skip(eventData, fillParent);
        }

        public void Skip(PointerEventData eventData, RectTransform progressBar)
        {
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
                progressBar,
                eventData.position,
                Camera.main,
                out var localCursor))
            {
                // InverseLerp clamps to 0..1, so presses past either end seek to the start or the
                // end; for example 40 percent across a 300-frame clip seeks to frame 120.
                var mappedCursorPosition = Mathf.InverseLerp(progressBar.rect.xMin, progressBar.rect.xMax, localCursor.x);
                var newFrame = videoPlayer.frameCount * mappedCursorPosition;
                videoPlayer.frame = (long)newFrame;
            }
        }

        public float ProgressBarFill()
        {
            // The check avoids dividing by zero before a clip reports its frame count.
            if (videoPlayer.frameCount > 0)
                return (float)videoPlayer.frame / videoPlayer.frameCount;
            return 0;
        }

        private void UpdateProgressBar()
        {
            Vector2 anchorMin = new Vector2(ProgressBarFill(), 0);
            Vector2 anchorMax = new Vector2(ProgressBarFill(), 1);

            // The handle becomes a zero-width column at the fill fraction, and the fill rect ends
            // at the same point.
            handleRect.anchorMin = anchorMin;
            fillRect.anchorMax = handleRect.anchorMax = anchorMax;
        }

        private bool HasActiveVideo()
        {
            return videoPlayer.isPlaying || videoPlayer.isPaused;
        }
    }
}
