/*
 * Runs an on-screen countdown or count-up in steps of timerInterval seconds. A coroutine waits
 * while paused, updates the TextMeshPro label, fires IntervalEvents each step and, when the count
 * drops below zero, pauses and fires TimeUpEvents. Zenject's Construct sets the total from
 * TimerSettings.timerDuration and calls Init to show the starting value; StartTimer then launches
 * the loop and unpauses it. Near the end it can play a pulse clip each step, spawn a time-up
 * prefab and blink the text colour. AdjustTimer shifts the remaining seconds and records the shift
 * so TimePassed can subtract it.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using System;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    public class Timer : MonoBehaviour
    {
        public TextMeshProUGUI timerTxt;
        public GameObject timerGameObject;
        public bool countDown = true;
        public bool onlySeconds;
        public int secondToPlay;
        public int changeColorSecond;
        public Color endColor = Color.red;
        public AudioClip endTimerPulseClip;
        public Color normalColor;
        public bool miliseconds;

        /// <summary>
        /// Overwritten in Construct as timerDuration * 1000, so 60 seconds becomes 60000.
        /// </summary>
        [HideInInspector]
        public int totalTime = 60000; // miliseconds

        [HideInInspector]
        public bool timerOn;
        [HideInInspector]
        public bool running;
        [HideInInspector]
        public float startTimestamp;
        public bool timeUpEnd = true;

        public UnityEvent TimeUpEvents, IntervalEvents;
        public GameObject timeUpPrefab;

        /// <summary>
        /// Holds default values until Construct replaces it with the injected settings.
        /// </summary>
        private TimerSettings timerSettings = new TimerSettings();

        private GameObject timeUpInstance;

        // timer control
        private float totalSecs, initTimestamp, adjustedTime;

        private AudioManager audioManager;

        [Inject]
        void Construct(TimerSettings timerSettings, AudioManager audioManager)
        {
            this.timerSettings = timerSettings;
            this.audioManager = audioManager;

            totalTime = this.timerSettings.timerDuration * 1000;

            CheckReferences();

            Init();
        }

        void Awake()
        {
            if (timerTxt == null)
                return;

            // The text starts hidden; Init shows it only when timerOn is set.
            normalColor = timerTxt.color;

            timerTxt.enabled = false;
        }

        public void Init()
        {
            totalSecs = GetTime();
            if (timerTxt == null)
                return;

            timerTxt.enabled = timerOn;

            timerTxt.color = normalColor;
            ShowTimer(GetMins((int)totalSecs), GetSecs((int)totalSecs));

            // Set only once, so TimePassed(true) measures from the first Init until
            // StartTimeStampReset clears it.
            if (startTimestamp == 0)
                startTimestamp = Time.time;
        }

        public void ClearTimerText()
        {
            if (timerTxt == null)
                return;

            timerTxt.text = "";
        }

        public void StartTimer()
        {
            if (running)
            {
                if (timeUpInstance != null)
                    Destroy(timeUpInstance);

                // Coroutines are started and stopped by name, because StopCoroutine with a string
                // only stops coroutines started with that same string; a restart begins again from
                // the full time.
                StopCoroutine("InitSeq");
                StartCoroutine("InitSeq"); // so the next iteration is at the right completion time
            }
            else
            {
                StartCoroutine("InitSeq");
                // The coroutine has already run to its first yield, found running false and waits
                // a frame; once unpaused it draws the first value.
                Pause(false);
            }
        }

        public void Stop()
        {
            if (timeUpInstance != null)
                Destroy(timeUpInstance);

            StopCoroutine("InitSeq");
            StopCoroutine("ColorChangeSeq");

            Pause(true);
        }

        public void Reset()
        {
            Stop();
            Init();
        }

        public void Pause(bool enable)
        {
            running = !enable;

            if (timerSettings.debugOn)
                Debug.Log("Timer " + (running ? "UNPAUSED" : "PAUSED"));
        }

        IEnumerator InitSeq()
        {
            initTimestamp = Time.time;
            totalSecs = GetTime();
            adjustedTime = 0;

            // repeat every timer interval
            while (totalSecs >= 0)
            {
                while (!running)
                {
                    yield return null;
                }

                // With onlySeconds, 90 seconds shows as "90" rather than "01:30".
                ShowTimer(GetMins((int)totalSecs), onlySeconds ? (int)totalSecs : GetSecs((int)totalSecs));

                yield return new WaitForSeconds(timerSettings.timerInterval);

                // count down : count up
                totalSecs += countDown ? -timerSettings.timerInterval : timerSettings.timerInterval;

                // The pulse plays on every step at or below changeColorSecond: with 10 and
                // interval 1 it plays at 10, 9, … down to the final step at -1.
                if (timerOn && endTimerPulseClip != null && totalSecs <= changeColorSecond)
                {
                    audioManager.PlayEffectDelayed(0, endTimerPulseClip);
                }

                // The count must equal secondToPlay exactly, which needs whole-second steps from a
                // whole start. The prefab needs an AudioSource with a clip, and the instance is
                // destroyed after that clip's length.
                if (timeUpPrefab != null && timerOn && (totalSecs == secondToPlay))
                {
                    timeUpInstance = Instantiate(timeUpPrefab, Vector3.zero, Quaternion.identity);
                    Destroy(timeUpInstance, timeUpInstance.GetComponent<AudioSource>().clip.length);
                }

                // The blink coroutine starts once, on the step that equals changeColorSecond
                // exactly.
                if (changeColorSecond > 0 && totalSecs == changeColorSecond)
                {
                    StartCoroutine("ColorChangeSeq");
                }

                IntervalEvents.Invoke();
            }

            // With a duration of 3 and interval 1, the label shows 3, 2, 1, 0, and one interval
            // later the loop exits here.
            Pause(true);

            if (timerOn)
            {
                TimeUpEvents.Invoke();
            }
        }

        #region add(remove) Time
        public void AdjustTimer(int timeInSeconds, bool debugOn)
        {
            // Only the part that fits is recorded: with 50 of 60 seconds left, +20 records +10 and
            // totalSecs becomes 60; -70 records -50 and totalSecs becomes 0.
            adjustedTime += Mathf.Clamp(timeInSeconds, -totalSecs, totalTime / 1000 - totalSecs);
            totalSecs = Mathf.Clamp(totalSecs + timeInSeconds, 0, totalTime / 1000);

            if (debugOn)
                Debug.Log("AdjustTime: " + timeInSeconds + ", totalTime: " + totalSecs);

            // At zero the label is redrawn now, because the loop only redraws after its current
            // wait ends.
            if (totalSecs == 0)
                ShowTimer(GetMins((int)totalSecs), onlySeconds ? (int)totalSecs : GetSecs((int)totalSecs));
        }

        public int ReturnTimer()
        {
            return (int)totalSecs;
        }
        #endregion

        public void Activate(bool enable)
        {
            // This only toggles when timerOn is set.
            if (timerOn && timerGameObject != null)
                timerGameObject.SetActive(enable);
        }

        #region private functions
        // show the timer text
        void ShowTimer(int mins, int secs)
        {
            if (timerTxt != null && timerTxt.enabled)
            {
                timerTxt.text = onlySeconds ? secs.ToString() : FormatTimerText(mins, secs);
            }
        }

        IEnumerator ColorChangeSeq()
        {
            // Blinks every half second, waits while the timer is paused, and ends when totalSecs
            // drops below zero or Stop is called.
            bool toggle = false;

            while (totalSecs >= 0)
            {
                while (!running)
                {
                    yield return null;
                }

                if (timerTxt != null)
                {
                    timerTxt.color = toggle ? normalColor : endColor;
                }

                yield return new WaitForSeconds(0.5f);

                toggle = !toggle;
            }
        }

        public string TimePassedString(int timeAdj)
        {
            // allow the timepassed to go over the total time
            float timePassed = countDown ? GetTime() - totalSecs - timeAdj : totalSecs - GetTime();

            // Counting down from 60 with 45 left and timeAdj 5 gives 60 - 45 - 5 = 10, shown as
            // "00:10".
            return FormatTimerText(GetMins((int)timePassed), GetSecs((int)timePassed));
        }

        public string FormatTimerText(int mins, int secs)
        {
            return string.Format("{0:00}:{1:00}", mins, secs);
        }

        // returns time passed in miliseconds from the start or from the initTimestamp
        public int TimePassed(bool fromStart)
        {
            // Scaled time since the stamp, minus adjustments: 30 s after InitSeq with adjustedTime
            // 10 gives 20000.
            int value = (int)((Time.time - (fromStart ? startTimestamp : initTimestamp)) * 1000 - adjustedTime * 1000);

            // Only a countdown is held within 0 to totalTime.
            if (countDown)
                value = Mathf.Clamp(value, 0, totalTime);

            return value;
        }

        // return total time in seconds
        int GetTime()
        {
            // totalTime is in milliseconds, so 60000 gives 60, the same total that AdjustTimer and
            // TimePassed use.
            return totalTime / 1000;
        }

        static int GetMins(int secs)
        {
            // 125 seconds gives 2 here and 5 from GetSecs.
            return secs / 60;
        }

        static int GetSecs(int secs)
        {
            return secs % 60;
        }

        public void StartTimeStampReset()
        {
            startTimestamp = 0;
        }
        #endregion

        #region checks
        void CheckReferences()
        {
            if (timerTxt == null)
            {
                timerTxt = GetComponentInChildren<TextMeshProUGUI>();
            }
        }
        #endregion
    }

    /// <summary>
    /// Injected by Zenject: timerDuration is in whole seconds, timerInterval is seconds per step,
    /// and debugOn enables the pause log.
    /// </summary>
    [Serializable]
    public class TimerSettings
    {
        public bool debugOn;
        public bool timerOn = true;
        public int timerDuration = 60;
        public float timerInterval = 1;
    }
}
