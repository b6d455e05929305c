/*
 * Moves a panel to panelOpen's position while any listed TMP input field is focused, and back to
 * the position captured in Awake otherwise, reapplying it every LateUpdate so the panel jumps
 * between the two spots.
 */
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InputFieldKeyboard : MonoBehaviour
{
    [Tooltip("Assign Input Fields that will move the panel to OpenPosition when TouchScreenKeyboard is shown")]
    public List<TMP_InputField> inputFields = new List<TMP_InputField>();
    [Tooltip("Assign panel Transform")]
    public Transform panelTransform;
    [Tooltip("Assign the position for panel when TouchScreenKeyboard is shown")]
    public Transform panelOpen;
    private Vector2 panelOriginalPosition;
    public void Awake()
    {
        // Runs first so an unset panelTransform falls back to this transform before its position
        // is captured.
        CheckReferences();

        if (panelOriginalPosition == Vector2.zero)
            panelOriginalPosition = panelTransform.position;
    }

    public void LateUpdate()
    {
        // The position is stored as a Vector2, which drops z, so the restored position has z of 0.
        panelTransform.position = IsAnyInputFieldFocused() ? panelOpen.position : (Vector3)panelOriginalPosition;
    }

    private bool IsAnyInputFieldFocused() => inputFields.Any() && inputFields
            .Where(i => i.isFocused).ToList().Any();

    private float GetKeyboardHeightRatio()
    {
        return 0;
    }

    private void CheckReferences()
    {
           if (panelTransform == null)
        {
            panelTransform = transform;
        }
    }
}
