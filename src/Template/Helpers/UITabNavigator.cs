/*
 * Moves UI focus between Selectables with hotkeys, like Tab in a form. Start takes the Selectables
 * enabled at that moment and sorts them top to bottom, then left to right; each listed key press
 * moves selection to the next one in that order, or to the previous one while either Shift key is
 * held, optionally wrapping at the ends. When nothing usable is selected, the first sorted item
 * gets focus. The list is a snapshot, so SortSelectables must be called again for Selectables
 * enabled later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
namespace Template.Helpers
{
    public class UITabNavigator : MonoBehaviour
    {
        public bool debugOn;
        public UpdateMethod updateMethod;
        public bool wrapAround;
        public KeyCode[] keyCodes;
        /// <summary>
        /// Reading order, top row first; filled by SortSelectables and read by the navigation
        /// methods.
        /// </summary>
        private List<Selectable> orderedSelectables = new List<Selectable>();

        // Use this for initialization
        void Start()
        {
            SortSelectables();
        }

        // Update is called once per frame
        void Update()
        {
            if (updateMethod == UpdateMethod.update)
                CheckInputKeys();
        }

        private void FixedUpdate()
        {
            if (updateMethod == UpdateMethod.fixedUpdate)
                CheckInputKeys();
        }

        private void CheckInputKeys()
        {
            if (Tools.AnyKeyCodeDown(keyCodes, debugOn))
                HandleHotkeySelect(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift), wrapAround);
        }

        public void SortSelectables()
        {
            // allSelectablesArray lists only the Selectables enabled right now.
            var sourceSelectables = Selectable.allSelectablesArray.ToList();
            orderedSelectables = new List<Selectable>(sourceSelectables.Count);

            for (int i = 0; i < sourceSelectables.Count; i++)
            {
                var source = sourceSelectables[i];
                // Insertion sort: each item starts at the end of the list built so far and moves
                // up past the items that should come after it.
                orderedSelectables.Insert(FindSortedIndexForSelectable(i, source),
                                          source);
            }
        }

        public void ClearSelectables()
        {
            orderedSelectables.Clear();
        }

        private void HandleHotkeySelect(bool isNavigateBackward, bool isWrapAround)
        {
            // EventSystem.current must exist here.
            GameObject currentSelectedItem = EventSystem.current.currentSelectedGameObject;
            if (currentSelectedItem != null && currentSelectedItem.activeInHierarchy)
            {
                Selectable currentSelectable = currentSelectedItem.GetComponent<Selectable>();
                if (currentSelectable != null)
                {
                    // When the current object is not in the list, IndexOf gives -1: moving forward
                    // then picks index 0, and moving back is handled as from the first item.
                    Selectable nextSelectable
                        = FindNextSelectable(orderedSelectables.IndexOf(currentSelectable),
                                             isNavigateBackward,
                                             isWrapAround);

                    if (nextSelectable != null)
                    {
                        nextSelectable.Select();
                    }
                }
                else
                {
                    // A focused object without a Selectable counts as no selection.
                    SelectFirstSelectable();
                }
            }
            else
            {
                SelectFirstSelectable();
            }
        }

        private void SelectFirstSelectable()
        {
            if (orderedSelectables.Any())
                orderedSelectables[0].Select();
        }

        private Selectable FindNextSelectable(int currentSelectableIndex,
                                              bool isNavigateBackward, bool isWrapAround)
        {
            Selectable nextSelectable = null;

            int orderedSelectablesCount = orderedSelectables.Count;

            // With zero or one item, null is returned and the selection stays put.
            if (orderedSelectablesCount > 1)
            {
                if (isNavigateBackward)
                {
                    // At the first item, backward goes to the last item only when wrapping;
                    // otherwise nothing moves.
                    if (currentSelectableIndex <= 0)
                    {
                        nextSelectable = isWrapAround ? orderedSelectables[orderedSelectablesCount - 1] : null;
                    }
                    else
                    {
                        nextSelectable = orderedSelectables[currentSelectableIndex - 1];
                    }
                }
                else
                {
                    if (currentSelectableIndex == orderedSelectablesCount - 1)
                    {
                        nextSelectable = isWrapAround ? orderedSelectables[0] : null;
                    }
                    else
                    {
                        nextSelectable = orderedSelectables[currentSelectableIndex + 1];
                    }
                }
            }

            return nextSelectable;
        }

        /// <summary>
        /// Returns where selectableToSort belongs among the first selectableIndex entries, by
        /// comparing with the entry just before and recursing upward while it should move ahead.
        /// </summary>
        private int FindSortedIndexForSelectable(int selectableIndex,
                                                 Selectable selectableToSort)
        {
            int currentIndex = selectableIndex;

            if (selectableIndex > 0)
            {
                int nextIndex = selectableIndex - 1;

                Vector3 nextPosition = orderedSelectables[nextIndex].transform.position;
                Vector3 selectablePosition = selectableToSort.transform.position;

                // The item moves ahead when the earlier entry is lower on screen (smaller y) or on
                // the same row and further right; for example with entries at y 100 and y 50, a
                // new item at y 80 passes the second, stops at index 1, and the order becomes 100,
                // 80, 50.
                if ((nextPosition.y < selectablePosition.y) ||
                        ((nextPosition.y == selectablePosition.y)
                            && (nextPosition.x > selectablePosition.x)))
                {
                    currentIndex = FindSortedIndexForSelectable(nextIndex, selectableToSort);
                }
            }
            return currentIndex;
        }
    }
}
