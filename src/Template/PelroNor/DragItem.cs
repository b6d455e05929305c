/*
 * Lets a UI element be dragged with the pointer and docked in drop zones. Init must supply the
 * TaskDragUI before any drag, because its settings are read for debug logging. A drag lifts the
 * item under rootTransform, moves it with the pointer, and returns it to startParent unless
 * something reparented it before the drag ended.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Template.PelroNor
{
    public class DragItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public TextMeshProUGUI txt;
        public Transform rootTransform;
        public Transform startParent;
        public DropZoneItem parentZone;
        public CanvasGroup canvasGroup;

        public int matchId;
        public bool active = true;

        private int siblingIndex;
        private TaskDragUI taskDragUI;

        /// <summary>
        /// Also fills txt from the children when it was left unassigned.
        /// </summary>
        public void Init(TaskDragUI taskDragUI)
        {
            this.taskDragUI = taskDragUI;

            CheckReferences();
        }

        public void UpdateText(string text)
        {
            txt.text = text;
        }
        
        public void SetTextColor(Color color)
        {
            txt.color = color;
        }

        public void UpdateMatchId(int matchId)
        {
            this.matchId = matchId;
        }

        public void UpdateDrag(Transform rootTransform, Transform startParent)
        {
            this.rootTransform = rootTransform;
            this.startParent = startParent;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!active)
                return;

            if (taskDragUI.settings.debugDrag)
                Debug.Log(gameObject.name + " BeginDrag");

            // Saved so that ReturnToStartParent can restore the item's old place in the sibling
            // order.
            siblingIndex = transform.GetSiblingIndex();
            transform.SetParent(rootTransform, true);
            // Otherwise the dragged item would sit under the pointer and catch the raycast, and no
            // DropZoneItem beneath it would get enter, exit or drop events.
            canvasGroup.blocksRaycasts = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!active)
                return;

            Vector3 mousePosition = eventData.position;
            // Negating the camera's z gives the distance to the z = 0 plane. For example, a camera
            // at z = -10 gives 10, which puts the item at world z 0.
            mousePosition.z = Camera.main.transform.position.z * -1;
            transform.position = Camera.main.ScreenToWorldPoint(mousePosition);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (taskDragUI.settings.debugDrag)
                Debug.Log(gameObject.name + " EndDrag");


            if (!active)
                return;

            // Unity sends the drop event before end-drag, and a reparent such as SetParentZone
            // takes the item off the root. So an item still under the root was released where
            // nothing took it.
            if (transform.parent == rootTransform)
            {
                ReturnToStartParent();
            }
            canvasGroup.blocksRaycasts = true;
        }

        public void ReturnToStartParent()
        {
            if (taskDragUI.settings.debugDrag)
                Debug.Log(gameObject.name + " ReturnToStartParent: " + startParent.name);

            transform.SetParent(startParent);
            transform.localPosition = Vector3.zero;
            transform.SetSiblingIndex(siblingIndex);
        }

        public void SetParentZone(DropZoneItem dropZone)
        {
            parentZone = dropZone;

            if (dropZone != null)
            {
                if (taskDragUI.settings.debugDrag)
                    Debug.Log(gameObject.name + " Set dropZone: " + dropZone.name);

                // With worldPositionStays false and a zero localPosition, the item snaps onto the
                // drop point.
                transform.SetParent(dropZone.dropPoint, false);
                transform.localPosition = Vector3.zero;
                // The drop point becomes the item's home, so a later drag released outside any
                // zone returns here.
                startParent = dropZone.dropPoint;
            }
            else
            {
                // A null zone sends the item back to startParent, which is the last drop point it
                // docked in, if any.
                ReturnToStartParent();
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

        public class Factory : PlaceholderFactory<DragItem> { }
    }
}
