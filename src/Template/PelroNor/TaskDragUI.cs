/*
 * Runs a matching task. Each answer pair becomes a drop zone showing side A and a draggable item
 * showing side B, and both get the same 1-based match id. TaskManager calls Init, InitData and
 * CreateNextQuestion in that order; drag items then report drops through ItemDroppedInZone, which
 * seats the item and records the player's answer. Once no drag item is left active, the timer
 * stops, and after a delay the task shows the set's feedback or ends. The score is worked out only
 * at the end, by comparing match ids zone by zone and awarding correctPoints and correctAltPoints
 * in turn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Template.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    public class TaskDragUI : TaskGenericUI
    {
        private List<DropZoneItem> dropZoneItems = new List<DropZoneItem>();
        private List<DragItem> dragItems = new List<DragItem>();

        public GameObject questionPanel;
        public TextMeshProUGUI questionTxt;

        public Transform rootTransform;
        public Transform dragParent;
        public Transform dropZoneParent;

        public GameObject feedbackpanel;
        public TextMeshProUGUI feedbackTxt;
        public Button endTaskButton;

        /// <summary>
        /// Working copy of the set; InitData fills it, and the playerAnswer and isCorrect values
        /// are written into it.
        /// </summary>
        private DragSet usedDataSet;
        private ContentManager contentManager;
        private Localization localization;
        private AudioManager audioManager;
        private AnimHelper animHelper;
        private DragItem.Factory dragItemFactory;
        private DropZoneItem.Factory dropZoneItemFactory;
        private DragPoint.Factory dragPointFactory;

        public Settings settings = new Settings();

        [Inject]
        public void Construct(ContentManager contentManager, Localization localization, AudioManager audioManager, AnimHelper animHelper,
            DragItem.Factory dragItemFactory, DropZoneItem.Factory dropZoneItemFactory, DragPoint.Factory dragPointFactory)
        {
            this.contentManager = contentManager;
            this.audioManager = audioManager;
            this.localization = localization;
            this.animHelper = animHelper;
            this.dragItemFactory = dragItemFactory;
            this.dropZoneItemFactory = dropZoneItemFactory;
            this.dragPointFactory = dragPointFactory;

            CheckReferences();
        }

        public override void Init(TaskManager taskManager, Transform parentTransform)
        {
            this.taskManager = taskManager;

            settings = taskManager.settings.taskDragUISettings;

            // Reset here because CalculateScore adds to currentScore rather than assigning it.
            currentScore = 0;
        }

        public override void InitData(TaskGenericType taskDataSet, params object[] parameters)
        {
            var dragSet = taskDataSet as DragSet;

            usedDataSet = Tools.CloneJson(dragSet);

            totalScore = 0;

            for (int i = 0; i < usedDataSet.answers.Count; i++)
            {
                // Maximum score, with each index weighted by whether i.IsEven() holds for it. For
                // three answers, if IsEven holds for indices 0 and 2, correctPoints is 2 and
                // correctAltPoints is 1, the total is 2+1+2=5. CalculateScore uses the same
                // weighting.
                totalScore += i.IsEven() ? settings.correctPoints : settings.correctAltPoints;
            }
        }

        public override void CreateNextQuestion()
        {
            // Shows the set's question text, with the localized text under
            // settings.defaultQuestionTxtLocaleKey passed to OrDefault as the fallback.
            questionTxt.text = usedDataSet.questionText.OrDefault(localization.Txt(settings.defaultQuestionTxtLocaleKey));

            ResetPanelItems();
            CreateDragItems();
            CreateDropZoneItems();

            // Forces the canvases to rebuild so the newly created items have their layout in place
            // before input is unblocked.
            Canvas.ForceUpdateCanvases();

            SetBlocker(false);
        }

        private void ResetPanelItems()
        {
            dragParent.gameObject.SetActive(true);
            dropZoneParent.gameObject.SetActive(true);
            questionPanel.SetActive(true);
            ShowFeedbackText(false);
        }

        private void CreateDragItems()
        {
            // Items from an earlier call, or items found under dragParent by CheckReferences, are
            // removed before new ones are built.
            ClearDragItems();

            for (int i = 0; i < usedDataSet.answers.Count; i++)
            {
                dragItems.Add(CreateAndReturnDragItem(i));
            }

            Canvas.ForceUpdateCanvases();

            if (settings.shuffleItems)
            {
                // Only the sibling order of the transforms is shuffled, which changes the display
                // order. The dragItems and dropZoneItems lists keep their index order, and
                // CalculateScore depends on that order for its weighting.
                dragItems.Select(item => item.transform).ToList().ShuffleSiblingIndexOrder();
            }
        }

        private void CreateDropZoneItems()
        {
            ClearDropZoneItems();

            for (int i = 0; i < usedDataSet.answers.Count; i++)
            {
                dropZoneItems.Add(CreateAndReturnDropZoneItem(i));
            }

            Canvas.ForceUpdateCanvases();

            if (settings.shuffleItems)
            {
                dropZoneItems.Select(item => item.transform).ToList().ShuffleSiblingIndexOrder();
            }
        }

        private DragItem CreateAndReturnDragItem(int index)
        {
            // Each drag item gets its own DragPoint under dragParent as its home slot; the point
            // is named with the 1-based index and holds the item as its child.
            var dragPoint = dragPointFactory.Create();
            dragPoint.transform.PositionToParent(dragParent, 1f);
            dragPoint.name = (index + 1).ToString();

            var dragItem = dragItemFactory.Create();
            dragItem.transform.PositionToParent(dragPoint.transform, 1f);
            dragPoint.SetChild(dragItem.gameObject);

            dragItem.Init(this);
            // The match id is index+1, the same as the drop zone built for the same answer;
            // CalculateScore turns it back into answers[matchId-1].
            dragItem.UpdateMatchId(index + 1);
            dragItem.UpdateText(usedDataSet.answers[index].sideBText);
            dragItem.UpdateDrag(rootTransform, dragPoint.transform);
            // Active means not yet placed. CheckRemainingMatches counts the drag items still
            // active to decide when the task is over.
            dragItem.active = true;
            dragItem.name = (index + 1).ToString() + ". " + usedDataSet.answers[index].sideBText;

            return dragItem;
        }

        private DropZoneItem CreateAndReturnDropZoneItem(int index)
        {
            var dropItem = dropZoneItemFactory.Create();
            dropItem.transform.PositionToParent(dropZoneParent, 1f);
            dropItem.Init(this);
            dropItem.UpdateMatchId(index + 1);
            dropItem.UpdateText(usedDataSet.answers[index].sideAText);
            dropItem.active = true;
            dropItem.name = (index + 1).ToString() + ". " + usedDataSet.answers[index].sideAText;

            return dropItem;
        }

        public void ItemDroppedInZone(DragItem dragItem, DropZoneItem dropZoneItem)
        {
            if (settings.debugOn)
            {
                Debug.Log(dragItem.name + " Drop on: " + dropZoneItem.name);
            }

            // A drop is accepted only on an active, empty zone; any other drop sends the item back
            // to its start parent.
            if (dropZoneItem.active && dropZoneItem.childItem == null)
            {
                // If the item was already seated in another zone, that zone's childItem is cleared
                // before the item moves.
                if (dragItem.parentZone != null)
                {
                    dragItem.parentZone.childItem = null;
                }

                dropZoneItem.childItem = dragItem;
                dragItem.SetParentZone(dropZoneItem);
                // Both the item and the zone become inactive, so the zone refuses further drops
                // and the item no longer counts as remaining.
                dragItem.active = dropZoneItem.active = false;

                // The answer is found by comparing the zone's displayed text with sideAText; if
                // several answers share a side A text, the first one gets the playerAnswer.
                usedDataSet.answers.FirstOrDefault(item => item.sideAText == dropZoneItem.txt.text).playerAnswer = dragItem.txt.text;

                taskManager.PlayClickSfx();

                CheckRemainingMatches();
            }
            else
            {
                dragItem.ReturnToStartParent();
            }

            Canvas.ForceUpdateCanvases();
        }

        public void CheckRemainingMatches()
        {
            var remainingItems = dragItems.Where(item => item.active).ToList();

            if (remainingItems.Count() <= 0)
            {
                // Input is blocked and the animating flag set before the end sequence starts, so
                // nothing can be dropped while it runs.
                SetBlocker(true);
                taskManager.SetAnimating(true);
                StartCoroutine(EndTaskSeq());
            }
        }

        private IEnumerator EndTaskSeq()
        {
            taskManager.StopTimer();

            // settings.endTaskDelay is in seconds and keeps the last drop visible before the
            // panels are hidden.
            yield return new WaitForSeconds(settings.endTaskDelay);

            questionPanel.SetActive(false);
            dragParent.gameObject.SetActive(false);
            dropZoneParent.gameObject.SetActive(false);

            // The feedback text belongs to the whole set, not to a single pair; if it is empty,
            // the task completes without waiting for the End Task button.
            if (usedDataSet.feedbackText.IsNullOrEmpty())
            {
                EndTask();
            }
            else
            {
                ShowFeedbackText(true);
                ShowEndTaskButton(true);
            }
        }

        public void ShowFeedbackText(bool enable)
        {
            if (feedbackpanel != null)
            {
                feedbackpanel.SetActive(enable);
            }

            if (enable && feedbackTxt != null)
            {
                feedbackTxt.text = usedDataSet.feedbackText;
            }
        }

        private void ShowEndTaskButton(bool enable)
        {
            if (endTaskButton != null)
            {
                endTaskButton.gameObject.SetActive(enable);
            }
        }

        public void EndTaskButtonClicked()
        {
            taskManager.PlayClickSfx();

            EndTask();
        }

        private void EndTask()
        {
            CalculateScore();

            taskManager.TaskCompleted(currentScore, totalScore);
        }

        private void CalculateScore()
        {
            // i counts each zone's position in dropZoneItems, starting at 0, and gives the same
            // weighting as in InitData.
            int i = -1;

            foreach (var item in dropZoneItems)
            {
                i += 1;

                // A zone is correct when its seated item carries the same match id. For example,
                // zones 1, 2 and 3 holding items 1, 3 and 2 make only zone 1 correct, which earns
                // correctPoints. Every zone is expected to hold a childItem at this point.
                var itemResult = item.matchId == item.childItem.matchId;

                usedDataSet.answers[item.matchId - 1].isCorrect = itemResult;

                if (itemResult)
                {
                    currentScore += i.IsEven() ? settings.correctPoints : settings.correctAltPoints;
                }
            }
        }

        private bool CheckMatch(DragItem dragItem, DropZoneItem dropZoneItem)
        {
            return dragItem.matchId == dropZoneItem.matchId;
        }

        public void ClearDragItems()
        {
            // The null check skips items whose GameObjects have already been destroyed.
            foreach (var item in dragItems)
            {
                if (item != null)
                {
                    item.Remove();
                }
            }

            dragItems.Clear();
        }

        public void ClearDropZoneItems()
        {
            foreach (var item in dropZoneItems)
            {
                if (item != null)
                {
                    item.Remove();
                }
            }

            dropZoneItems.Clear();
        }

        public override TaskGenericType ReturnUsedDataSet()
        {
            return usedDataSet;
        }

        public override void ShowPanel(bool enable)
        {
            gameObject.SetActive(enable);
        }

        private void CheckReferences()
        {
            // Collects items already placed under the parents, so the first CreateNextQuestion
            // removes them through ClearDragItems and ClearDropZoneItems.
            dragItems = dragParent.GetComponentsInChildren<DragItem>().ToList();
            dropZoneItems = dropZoneParent.GetComponentsInChildren<DropZoneItem>().ToList();
        }

        public class Factory : PlaceholderFactory<TaskDragUI> { }

        [System.Serializable]
        public class Settings : BaseSettings
        {
            public bool debugDrag;

            /// <summary>
            /// Points for a correct match at an index where i.IsEven() holds; correctAltPoints
            /// applies at the other indices.
            /// </summary>
            public int correctPoints;
            public int correctAltPoints;

            public string defaultQuestionTxtLocaleKey;

            public bool shuffleItems;
            public GameObject dragItemPrefab;
            public GameObject dropZoneItemPrefab;
            public GameObject dragPointPrefab;

            public Color dropHoverColor;

            /// <summary>
            /// Delay in seconds between the last successful drop and hiding the task panels.
            /// </summary>
            public float endTaskDelay;
        }
    }
}
