// Stand-in for UnityEngine.UI and UnityEngine.EventSystems (not Unity): the UI components as value
// holders whose events fire when their value changes (Button.onClick, Toggle.isOn with its group,
// Slider.value, InputField.text). Nothing is drawn and no pointer raycasts happen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public class AbstractEventData { }
    public class BaseEventData : AbstractEventData { }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerDrag { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public bool dragging { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;
        /// <summary>
        /// Creates an EventSystem on first read when none is set, whereas Unity returns null when
        /// the scene has none.
        /// </summary>
        public static EventSystem current { get => currentSystem != null ? currentSystem : (currentSystem = new GameObject("EventSystem").AddComponent<EventSystem>()); set => currentSystem = value; }
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>Selecting another object sends it OnSelect, as Unity's event system does.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            currentSelectedGameObject = selected;
            // The previous selection gets no OnDeselect here, unlike Unity, and only a Selectable
            // receives OnSelect, not every select handler.
            selected?.GetComponent<UI.Selectable>()?.OnSelect(new BaseEventData());
        }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color graphicColor = Color.white;
        public virtual Color color { get => graphicColor; set => graphicColor = value; }
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => (RectTransform)transform;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        /// <summary>
        /// Sets the alpha at once and ignores the duration and time-scale flag, whereas Unity fades
        /// over the duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool preserveAspect;
        public float alphaHitTestMinimumThreshold;
        /// <summary>
        /// Does nothing here, whereas Unity resizes the rect to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic { public Texture texture; }

    public class Text : MaskableGraphic { public string text = ""; }

    public class Selectable : UIBehaviour
    {
        static readonly List<Selectable> enabledSelectables = new List<Selectable>();
        public static Selectable[] allSelectablesArray => enabledSelectables.Where(s => s != null).ToArray();
        public bool interactable = true;
        public bool IsInteractable() => interactable;
        public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
        public virtual void OnSelect(BaseEventData eventData) { }
        void OnEnable() => enabledSelectables.Add(this);
        void OnDisable() => enabledSelectables.Remove(this);
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>A click on the button: what the pointer would do.</summary>
        public void Press()
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public void SetAllTogglesOff(bool sendCallback = true)
        {
            foreach (var t in toggles.ToList())
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
        }
        internal void NotifyToggleOn(Toggle on, bool sendCallback)
        {
            foreach (var t in toggles.ToList())
                if (t != on && t.isOn) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool toggleIsOn;
        [SerializeField] ToggleGroup toggleGroup;

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                toggleGroup?.toggles.Remove(this);
                toggleGroup = value;
                if (value != null && !value.toggles.Contains(this)) value.toggles.Add(this);
            }
        }
        void Awake() { if (toggleGroup != null && !toggleGroup.toggles.Contains(this)) toggleGroup.toggles.Add(this); }
        public bool isOn { get => toggleIsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool sendCallback)
        {
            if (toggleIsOn == value) return;
            if (!value && toggleGroup != null && !toggleGroup.allowSwitchOff && sendCallback && toggleGroup.toggles.Count(t => t.isOn) == 1 && IsActive()) return;
            toggleIsOn = value;
            if (value && toggleGroup != null) toggleGroup.NotifyToggleOn(this, sendCallback);
            if (sendCallback) onValueChanged.Invoke(value);
        }
        /// <summary>A click on the toggle: what the pointer would do.</summary>
        public void Press()
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        [SerializeField] float sliderValue;
        public float value { get => sliderValue; set => Set(value, true); }
        void Set(float input, bool sendCallback)
        {
            input = Mathf.Clamp(input, minValue, maxValue);
            if (sliderValue == input) return;
            sliderValue = input;
            if (sendCallback) onValueChanged.Invoke(input);
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string fieldText = "";
        public string text { get => fieldText; set { if (fieldText == value) return; fieldText = value ?? ""; onValueChanged.Invoke(fieldText); } }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        /// <summary>
        /// Plain fields here, whereas in Unity these are derived from the content's position and
        /// setting them moves the content.
        /// </summary>
        public float horizontalNormalizedPosition, verticalNormalizedPosition = 1f;
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
    }

    public class BaseMeshEffect : UIBehaviour { }
    public class Shadow : BaseMeshEffect { public Color effectColor = new Color(0, 0, 0, 0.5f); }
    public class Outline : Shadow { }
}
