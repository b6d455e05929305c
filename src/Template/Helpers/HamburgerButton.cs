/*
 * Animates an expandable button menu with DOTween. When the serialized lists are empty, Awake
 * fills them from the children of their parent transforms and collapses the nested buttons onto
 * the selectable's position. Toggle tweens each nested button: a hidden one is activated and moved
 * to the target whose list position equals its sibling index, and a visible one is moved back to
 * this object and then deactivated. The selectable is blocked during a toggle and unblocked when a
 * tween completes, and Show(false) restores the collapsed state.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Template.Helpers
{
    public class HamburgerButton : MonoBehaviour
    {
        [SerializeField]
        Transform nestedObjectsParent;
        [SerializeField]
        Transform targetPositionsParent;
        [SerializeField]
        List<Transform> nestedObjects;
        [SerializeField]
        List<Transform> targetPositions;
        [Tooltip("Reference of the selectable component")]
        [SerializeField]
        Selectable selectable;
        [SerializeField]
        Settings settings;
        [SerializeField]
        UnityEvent clickSFX;

        private void Awake()
        {
            CheckReferences();
        }

        public void Toggle()
        {
            // Blocking clicks stops a second Toggle from starting tweens in the opposite direction
            // while these are still running.
            selectable.interactable = false;
            clickSFX?.Invoke();

            foreach (Transform nestedButton in nestedObjects)
            {
                // Each button's visibility decides its direction, so after a full collapse all
                // buttons expand together. For example, a button with sibling index 2 moves to
                // targetPositions[2], so both parents must order their children alike.
                if (!nestedButton.gameObject.activeInHierarchy)
                {
                    MoveButton(nestedButton, targetPositions[nestedButton.GetSiblingIndex()].position, settings.duration)
                        .SetEase(settings.ease)
                        .OnComplete(() =>
                        {
                            EnableInteraction(true);
                        });
                }
                else
                {
                    MoveButton(nestedButton, transform.position, settings.duration)
                        .SetEase(settings.ease)
                        .OnComplete(() =>
                        {
                            // The button is deactivated only when its collapse tween finishes, and
                            // deactivation also kills any tween still on its transform.
                            EnableButton(nestedButton.gameObject, false);
                            EnableInteraction(true);
                        });
                }
            }
        }

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);

            if (!enable)
            {
                // Hidden menus snap every nested button home, hide it and kill its tweens, and
                // clicks are allowed again, so the next Toggle starts collapsed.
                ResetNestedObjects();
                EnableInteraction(true);
            }
        }

        void EnableInteraction(bool isInteractable)
        {
            if (selectable)
            {
                selectable.interactable = isInteractable;
            }
        }

        void EnableButton(GameObject button, bool setActive)
        {
            button.SetActive(setActive);
            if (!setActive)
            {
                // Killing tweens on hide stops a running move from repositioning a button that is
                // no longer shown.
                button.transform.DOKill();
            }
        }

        /// <summary>
        /// A hidden button is activated before its tween is created, so the expand movement is
        /// visible from the start.
        /// </summary>
        Tween MoveButton(Transform button, Vector3 targetPosition, float duration = 0)
        {
            if (!button.gameObject.activeInHierarchy)
            {
                EnableButton(button.gameObject, true);
            }

            return button.DOMove(targetPosition, duration);
        }

        /// <summary>
        /// Takes the children of nestedObjectsParent in child order, so list positions match
        /// sibling indices. Any active child is hidden first, and then all of them are snapped onto
        /// the selectable.
        /// </summary>
        void GetNestedObjects()
        {
            if (nestedObjects == null)
            {
                nestedObjects = new List<Transform>();
            }

            // An empty parent leaves the list empty, logs a warning and skips the reset step.
            if (nestedObjectsParent.childCount == 0)
            {
                Debug.LogWarning("Parent has no nested objects");
                return;
            }

            for (int i = 0; i < nestedObjectsParent.childCount; i++)
            {
                if (nestedObjectsParent.GetChild(i).gameObject.activeInHierarchy)
                {
                    nestedObjectsParent.GetChild(i).gameObject.SetActive(false);
                }

                nestedObjects.Add(nestedObjectsParent.GetChild(i));
            }

            ResetNestedObjects();
        }

        void GetTargetPositions()
        {
            if (targetPositions == null)
            {
                targetPositions = new List<Transform>();
            }

            if (targetPositionsParent.childCount == 0)
            {
                Debug.LogWarning("Parent has no target objects");
                return;
            }

            for (int i = 0; i < targetPositionsParent.childCount; i++)
            {
                targetPositions.Add(targetPositionsParent.GetChild(i));
            }
        }

        void ResetNestedObjects()
        {
            foreach (Transform button in nestedObjects)
            {
                button.position = selectable.transform.position;
                EnableButton(button.gameObject, false);
            }
        }

        /// <summary>
        /// Runs in Awake. The lists are filled from their parents only when they are empty, so
        /// lists set in the Inspector are kept as they are.
        /// </summary>
        void CheckReferences()
        {
            if (selectable == null)
            {
                Debug.LogError("Selectable component missing at " + gameObject.name);
            }

            if (!nestedObjects.Any())
            {
                GetNestedObjects();
            }

            if (!targetPositions.Any())
            {
                GetTargetPositions();
            }
        }

		[System.Serializable]
		public class Settings
		{
			[Header("Transition Settings")]
			public float duration;
			public Ease ease;
		}
	}
}
