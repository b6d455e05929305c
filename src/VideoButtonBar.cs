/*
 * Shows, hides and recolours a video control bar and picks which media button is visible, reading
 * state from a VideoPanel. Hiding is mostly delayed through the AutohidePanel coroutine, which
 * waits the configured delay and hides the bar only if the video is still playing. Most entry
 * points that change visibility cancel any pending hide first, so only the latest timer counts.
 */
using System.Collections;
using Template.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VideoButtonBar : MonoBehaviour, IPointerExitHandler
{
    [Header("Setup")]
    [SerializeField]
    private GameObject ElementsPanel;
    [Tooltip("Located inside video texture Game Object")]
    [SerializeField]
    private GameObject focusBlocker;
    [SerializeField]
    private VideoPanel videoPanel;

    [Header("Button Bar")]
    [SerializeField]
    private Image elementsBackground;
    [SerializeField]
    private Color pausedColor = new Color();
    [SerializeField]
    private Color playColor = new Color();

    [Header("Buttons")]
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private Button pauseButton;
    [SerializeField]
    private Button replayButton;
    [SerializeField]
    private Button stopButton;

    void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Every call cancels a pending hide. Enabling shows the bar and, in fullscreen, schedules a
    /// hide. Disabling with useAutohide hides the bar only after the delay, and only if the video
    /// is still playing.
    /// </summary>
    public void ShowPanel(bool enable, bool useAutohide = true)
    {
        StopAllCoroutines();

        if (enable)
        {
            gameObject.SetActive(enable);
            if (videoPanel.IsFullScreen)
            {
                StartCoroutine(AutohidePanel());
            }
        }
        else
        {
            if (useAutohide)
            {
                StartCoroutine(AutohidePanel());
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void FocusPanel(bool focus)
    {
        // Outside fullscreen, the bar keeps its colour and the blocker stays as it is.
        if (!videoPanel.IsFullScreen)
            return;

        var panelColor = new Color();
        if (focus)
        {
            panelColor = pausedColor;
        }
        else
        {
            panelColor = playColor;

        }

        elementsBackground.color = panelColor;

        focusBlocker.SetActive(focus);
    }

    public void ActivateMediaControl(ControlType controlType)
    {
        // Shows only the button matching controlType and hides the other three.
        playButton?.gameObject.SetActive(controlType == ControlType.play);
        pauseButton?.gameObject.SetActive(controlType == ControlType.pause);
        replayButton?.gameObject.SetActive(controlType == ControlType.replay);
        stopButton?.gameObject.SetActive(controlType == ControlType.stop);
    }

    private IEnumerator AutohidePanel()
    {
        // For example, a delay of 3 hides the bar 3 seconds after the last reset; if playback is
        // paused by then, the bar stays visible.
        yield return new WaitForSeconds(videoPanel.settings.autoHideButtonsDelay);
        if (videoPanel.IsPlaying)
            gameObject.SetActive(false);
    }

    public void ResetAutohideTimer()
    {
        StopAllCoroutines();
        StartCoroutine(AutohidePanel());
    }

    public void OnPointerEnter()
    {
        StopAllCoroutines();
        if (videoPanel.IsFullScreen)
        {
            gameObject.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        if (videoPanel.IsFullScreen && videoPanel.IsPlaying)
            StartCoroutine(AutohidePanel());
    }
}
