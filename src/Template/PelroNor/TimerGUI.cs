/*
 * Shows a countdown while a game is in progress by copying the injected timer's value into a text
 * field every frame; Construct must supply the timer and state manager before Update runs.
 */
using Template.Helpers;
using TMPro;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    public class TimerGUI : MonoBehaviour
    {
        public TextMeshProUGUI timerTitle;
        public TextMeshProUGUI timerValue;
        public bool showValueTxt;

        private float remainingTime;
        private int totalMilliSecs;

        private Timer timer;
        private StateManager stateManager;

        [Inject]
        public void Construct(Timer timer, StateManager stateManager)
        {
            this.timer = timer;
            this.stateManager = stateManager;
        }

        public void Init(int totalSecs)
        {
            // Converts seconds to milliseconds, so 30 becomes 30000.
            totalMilliSecs = totalSecs * 1000;
            timerValue.gameObject.SetActive(showValueTxt);
        }

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);
        }

        void Update()
        {

            // With no value text assigned, the frame is skipped instead of throwing.
            if (timerValue == null) return;

            // Outside play or while the timer is stopped, the last shown value stays on screen.
            if (stateManager.InGame() && timer.running)
            {
                // The timer's remaining whole seconds, as its own text counts them down.
                remainingTime = timer.ReturnTimer();
                timerValue.text = remainingTime.ToString();
            }
        }
    }
}
