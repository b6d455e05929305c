/*
 * Rebuilds the results list on each ShowResults call. The old ResultItem objects are destroyed,
 * and a task line with the task's id is added when there is a task. A points line with the score
 * is always added, and the panel is shown.
 */
using System;
using System.Collections.Generic;
using Template.Helpers;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>The finished task's result lines, one ResultItem each.</summary>
    public class ResultPanel : MonoBehaviour
    {
        [Serializable]
        public class Settings : BaseSettings
        {
            public GameObject resultItemPrefab;
            [Header("Locale keys")]
            public string taskLocaleKey;
            public string pointsLocaleKey;
        }

        public Settings settings = new Settings();
        public Transform itemParent;
        public List<ResultItem> resultItems = new List<ResultItem>();

        private Localization localization;
        private ResultItem.Factory resultItemFactory;

        [Inject]
        public void Construct(Settings settings, Localization localization, ResultItem.Factory resultItemFactory)
        {
            this.settings = settings;
            this.localization = localization;
            this.resultItemFactory = resultItemFactory;
        }

        public void ShowResults(TaskGenericType task, int score)
        {
            // Destroying and clearing first keeps lines from an earlier result from piling up;
            // Unity destroys the objects at the end of the frame, but the list is emptied at once.
            foreach (ResultItem item in resultItems)
                Destroy(item.gameObject);
            resultItems.Clear();
            // A null task still gives a result, with only the points line.
            if (task != null)
                AddItem(localization.Txt(settings.taskLocaleKey), task.taskId.ToString());
            AddItem(localization.Txt(settings.pointsLocaleKey), score.ToString());
            Show(true);
        }

        private void AddItem(string label, string value)
        {
            ResultItem item = resultItemFactory.Create();
            item.transform.PositionToParent(itemParent, 1f);
            item.UpdateContent(label, value);
            resultItems.Add(item);
        }

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
