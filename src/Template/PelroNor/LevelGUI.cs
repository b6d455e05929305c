/*
 * Updates the task HUD. Each of the settings holds a locale key whose localized text is a format
 * string. UpdateTexts fills the level and task labels and blanks the score until the first
 * UpdateScore call. InitTimer passes the time limit on to TimerGUI. The image and text updates go
 * through Tools, so a field that is not assigned is skipped, but timerGUI has no null check and
 * must be assigned.
 */
using System;
using Template.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>The HUD during a task: the player's avatar, the task's level and number, its score and timer.</summary>
    public class LevelGUI : MonoBehaviour
    {
        [Serializable]
        public class Settings : BaseSettings
        {
            [Tooltip("{0} is the task's level")]
            public string levelVarLocaleKey;
            [Tooltip("{0} is the task's id")]
            public string taskVarLocaleKey;
            [Tooltip("{0} is the score, {1} the task's total")]
            public string scoreVarLocaleKey;
        }

        public Settings settings = new Settings();
        public Image playerAvatar;
        public TextMeshProUGUI levelTxt;
        public TextMeshProUGUI taskTxt;
        public TextMeshProUGUI scoreTxt;
        public TimerGUI timerGUI;

        private Localization localization;

        [Inject]
        public void Construct(Settings settings, Localization localization)
        {
            this.settings = settings;
            this.localization = localization;
        }

        public void UpdatePlayerAvatar(Sprite sprite)
        {
            Tools.UpdateSprite(playerAvatar, sprite);
        }

        public void UpdateTexts(TaskGenericType task)
        {
            Tools.UpdateText(levelTxt, string.Format(localization.Txt(settings.levelVarLocaleKey), task.levelId));
            Tools.UpdateText(taskTxt, string.Format(localization.Txt(settings.taskVarLocaleKey), task.taskId));
            // The score stays blank until UpdateScore is called for the new task.
            Tools.UpdateText(scoreTxt, "");
        }

        public void InitTimer(int seconds)
        {
            // The seconds are passed on unchanged to TimerGUI.Init.
            timerGUI.Init(seconds);
        }

        public void UpdateScore(int currentScore, int totalScore)
        {
            // With a localized score text of "{0}/{1}", a score of 4 and a total of 10, the label
            // shows "4/10".
            Tools.UpdateText(scoreTxt, string.Format(localization.Txt(settings.scoreVarLocaleKey), currentScore, totalScore));
        }
    }
}
