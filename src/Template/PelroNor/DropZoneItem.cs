/*
 * Marks a UI area that a DragItem can be dropped into. The panel is tinted while a dragged item
 * hovers over it, and on drop the item and this zone are handed to TaskDragUI.ItemDroppedInZone.
 * Init must supply the TaskDragUI first, because its settings give the hover color and debug flag.
 * With active false, every pointer event is ignored.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    public class DropZoneItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDropHandler
    {
        public TextMeshProUGUI txt;
        public Image dropPanel;
        public Transform dropPoint;
        public int matchId;
        public bool active = true;

        public DragItem childItem;
        private Color dropPanelStartingColor;
        private TaskDragUI taskDragUI;

        /// <summary>
        /// Zenject calls this on injection, and it caches the panel's original color so that
        /// SetHighlight can restore it.
        /// </summary>
        [Inject]
        public void Construct()
        {
            CheckReferences();

            dropPanelStartingColor = dropPanel.color;
        }

        public void Init(TaskDragUI taskDragUI)
        {
            this.taskDragUI = taskDragUI;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!active)
                return;

            // The zone is tinted only during a drag, and only when the dragged object or one of
            // its children has a DragItem.
            if (eventData.dragging)
            {                
                DragItem dragItem = eventData.pointerDrag.GetComponentInChildren<DragItem>();
                SetHighlight(dragItem != null);
            }
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (!active)
                return;

            if (taskDragUI.settings.debugDrag)
                Debug.Log(gameObject.name + " Drop");

            // The tint is cleared before the hand-off so it does not stay on once the item is
            // placed.
            SetHighlight(false);

            // the source GPO for drag event data will be the DragItem
            DragItem dragItem = eventData.pointerDrag.GetComponentInChildren<DragItem>();

            if (dragItem != null)
            {
                taskDragUI.ItemDroppedInZone(dragItem, this);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!active)
                return;

            SetHighlight(false);

            if (eventData.dragging)
            {
                DragItem dragItem = eventData.pointerDrag.GetComponentInChildren<DragItem>();

                // Dragging the zone's current item out of it frees the zone.
                if (dragItem != null && childItem == dragItem)
                {
                    childItem = null;
                }
            }
        }

        public void UpdateMatchId(int matchId)
        {
            this.matchId = matchId;
        }

        public void UpdateText(string text)
        {
            txt.text = text;
        }

        public void SetHighlight(bool enable)
        {
            if (dropPanel != null)
            {
                // True applies the hover color from settings; false restores the cached original
                // color.
                dropPanel.color = enable ? taskDragUI.settings.dropHoverColor : dropPanelStartingColor;
            }
        }

        public void Remove()
        {
            Destroy(gameObject);
        }

        private void CheckReferences()
        {
            if (txt == null)
                txt = GetComponentInChildren<TextMeshProUGUI>();
        }

        public class Factory : PlaceholderFactory<DropZoneItem> { }
    }
}
