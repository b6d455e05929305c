// Stand-in for TextMeshPro (not TextMeshPro): text components as value holders. Nothing is laid
// out or drawn; text, colour and the input field's events are kept and fired as the game sets them.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] string textValue = "";
        public virtual string text { get => textValue; set => textValue = value ?? ""; }
        public Material fontSharedMaterial;
        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SelectionEvent onSelect = new SelectionEvent();
        public TMP_Text textComponent;
        [SerializeField] string fieldText = "";

        public string text
        {
            get => fieldText;
            set { if (fieldText == (value ?? "")) return; SetTextWithoutNotify(value); onValueChanged.Invoke(fieldText); }
        }
        public bool isFocused => UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == gameObject;
        public void SetTextWithoutNotify(string input)
        {
            fieldText = input ?? "";
            if (textComponent != null) textComponent.text = fieldText;
        }
        public void ActivateInputField() => Select();
        /// <summary>
        /// Only onSelect fires here; TextMesh Pro's input field also runs Selectable's own OnSelect
        /// first.
        /// </summary>
        public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData) => onSelect.Invoke(text);
    }
}
