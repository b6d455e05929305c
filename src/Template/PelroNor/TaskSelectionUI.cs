/*
 * Fills a unit's task panel from its saved node: the title gets the unit's localized name, and
 * each button up to the lesson count is labelled while the rest are hidden. A chosen lesson is
 * stored in PlayManager before the event goes to SceneStateManager. The panel must be opened
 * before any click.
 */
using System;
using System.Collections.Generic;
using Template.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>
    /// A unit's task list: one button per lesson with its state. Choosing an open task makes it
    /// the one to play and raises "PlaySelectedTask".
    /// </summary>
    public class TaskSelectionUI : MonoBehaviour
    {
        [Serializable]
        public class Settings : BaseSettings
        {
            [Tooltip("Task button text, {0} is the task number, {1} its state")]
            public string taskVarLocaleKey;
        }

        public Settings settings = new Settings();
        public TextMeshProUGUI unitNameTxt;
        public List<Button> taskButtons = new List<Button>();

        private NodeProgress nodeProgress;
        private Localization localization;
        private PlayManager playManager;
        private LevelManager levelManager;
        private SceneStateManager sceneStateManager;

        [Inject]
        public void Construct(Settings settings, Localization localization, PlayManager playManager, LevelManager levelManager, SceneStateManager sceneStateManager)
        {
            this.settings = settings;
            this.localization = localization;
            this.playManager = playManager;
            this.levelManager = levelManager;
            this.sceneStateManager = sceneStateManager;
        }

        public void OpenTaskSelectionUI(Unit unit, NodeProgress nodeProgress)
        {
            this.nodeProgress = nodeProgress;
            Tools.UpdateText(unitNameTxt, levelManager.ReturnUnitName(unit.settings.unitId));
            for (int i = 0; i < taskButtons.Count; i++)
            {
                // A null node hides every button. With 5 buttons and 3 lessons, buttons 0–2 show
                // and 3–4 hide, and lessons beyond the button count get no button.
                bool used = nodeProgress != null && i < nodeProgress.lessons.Count;
                taskButtons[i].gameObject.SetActive(used);
                if (!used)
                    continue;
                LessonProgress lesson = nodeProgress.lessons[i];
                // Only the exact locked name disables a button; any other state string leaves it
                // clickable.
                taskButtons[i].interactable = lesson.gameState != UnitStatus.locked.ToString();
                Tools.UpdateText(taskButtons[i].GetComponentInChildren<TextMeshProUGUI>(true),
                    string.Format(localization.Txt(settings.taskVarLocaleKey), i + 1, localization.Txt(lesson.gameState)));
            }
            ShowPanel(true);
        }

        public void TaskButtonClicked(int index)
        {
            // The interactable check keeps clicks on locked lessons ignored; index must also be
            // below taskButtons.Count, which is not compared here.
            if (nodeProgress == null || index >= nodeProgress.lessons.Count || !taskButtons[index].interactable)
                return;
            playManager.currentTaskSavedData = nodeProgress.lessons[index];
            sceneStateManager.PlayerEvent("PlaySelectedTask");
        }

        public void ShowPanel(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
