/*
 * The panel shows the task's intro text. Closing it hides the panel and tells PlayManager to start
 * the task's timer, so the time spent reading the intro is not counted.
 */
using TMPro;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>A task's intro text. The task's timer starts when the player closes it.</summary>
    public class IntroTaskPanel : MonoBehaviour
    {
        public TextMeshProUGUI introTxt;

        private PlayManager playManager;

        [Inject]
        public void Construct(PlayManager playManager)
        {
            this.playManager = playManager;
        }

        public void UpdateIntroTxt(string txt)
        {
            introTxt.text = txt;
        }

        public void ShowPanel(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public void CloseButtonClicked()
        {
            // The timer starts only here, when the panel is closed through this button. Hiding it
            // with ShowPanel(false) does not start the timer.
            ShowPanel(false);
            playManager.StartTimer();
        }
    }
}
