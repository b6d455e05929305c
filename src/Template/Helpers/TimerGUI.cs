/*
 * Draws a countdown from a shared Timer as a shrinking Image fill, with optional text and an
 * optional color blend; Init sets the total, and Update redraws only while StateManager reports a
 * game in progress and the timer runs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace Template.Helpers
{
    public class TimerGUI : MonoBehaviour
    {
        public Image timerBar;
        public TextMeshProUGUI timerTitle, timerValue;
        public bool showValueTxt, changeBarColor;
        public Color fullColor, emptyColor;

        float timerBarValue;
        int totalMilliSecs;

        Timer timer;
        StateManager stateManager;

        [Inject]
        public void Construct(Timer timer, StateManager stateManager)
        {
            this.timer = timer;
            this.stateManager = stateManager;
        }


        /// <summary>
        /// Init must run before the first redraw, because the fill divides by totalMilliSecs; for
        /// example 60 seconds gives 60000.
        /// </summary>
        public void Init(int totalSecs)
        {
            totalMilliSecs = totalSecs * 1000;
            timerBar.fillAmount = 1f;
            timerValue.gameObject.SetActive(showValueTxt);
        }

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);
        }

        private void Update()
        {
            if (timerValue == null || !stateManager.InGame() || !timer.running)
                return;
            UpdateTimerAmount();
            UpdateTimerTxt();
            if (changeBarColor)
                UpdateColor();
        }

        private void UpdateTimerAmount()
        {
            // TimePassed is used in the same milliseconds: with 60000 total and 15000 passed, the
            // fill is 45000 / 60000 = 0.75.
            timerBarValue = ((float)totalMilliSecs - timer.TimePassed(false)) / totalMilliSecs;
            timerBar.fillAmount = timerBarValue;
        }

        private void UpdateColor()
        {
            // The blend weight is the fraction used up, so a 0.75 fill sits 25 percent of the way
            // from fullColor toward emptyColor.
            timerBar.color = Color.Lerp(fullColor, emptyColor, 1 - timerBarValue);
        }

        private void UpdateTimerTxt()
        {
            if (timerValue != null)
                timerValue.text = timer.ReturnTimer().ToString();

        }

        /// <summary>
        /// Reads back the number last written by UpdateTimerTxt; int.Parse throws if that text is
        /// not an integer.
        /// </summary>
        public int ReturnRemainingTime()
        {
            return int.Parse(timerValue.text);
        }
    }
}
