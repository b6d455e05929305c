/*
 * Fills a Text and/or TextMeshProUGUI on this object with the localized string for localeKey, in
 * two phases. PrepareText asks the injected Localization service for the string and stores it in
 * finalText. UpdateText writes finalText to the components. Each phase runs at the lifecycle step
 * its own setting names, through loadOn and executeOrder, so a string can be fetched early and
 * shown later. ActivatorReport separately logs enable and disable events when its flag is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    ///     This component sets the Text to all UI instances which contains this component. 
    /// </summary>
    public class LocalizationText : MonoBehaviour, IInitializable // IInitializable for non Mono dependency injection, but IInitializable needs reference in ProjectMonoInstaller.cs 
    {
        public string localeKey;
        public ExecuteOrder loadOn;
        public ExecuteOrder executeOrder;

        Text text;
        TextMeshProUGUI textMesh;

        // Dependencies
        Localization localization;
        /// <summary>
        /// Holds the fetched string between PrepareText and UpdateText. If UpdateText runs before
        /// PrepareText, it writes whatever finalText already holds.
        /// </summary>
        [HideInInspector] public string finalText;

        [Inject]
        public void Construct(Localization localization)
        {
            this.localization = localization;

            // Component lookup happens only here, so UpdateText at any step relies on Construct
            // having run.
            CheckReferences();

            if (loadOn == ExecuteOrder.construct)
                PrepareText();

            if (executeOrder == ExecuteOrder.construct)
                UpdateText();
        }

        /// <summary>
        /// Marked as an inject method, so Zenject calls it during injection, besides any
        /// IInitializable binding.
        /// </summary>
        [Inject]
        public void Initialize()
        {
            // We need add Text initialization to ProjectMonoInstaller.cs

            if (loadOn == ExecuteOrder.initialization)
                PrepareText();

            if (executeOrder == ExecuteOrder.initialization)
                UpdateText();
        }

        void Awake()
        {
            if (loadOn == ExecuteOrder.awake)
                PrepareText();

            if (executeOrder == ExecuteOrder.awake)
                UpdateText();
        }

        void OnEnable()
        {
            if (loadOn == ExecuteOrder.enable)
                PrepareText();

            if (executeOrder == ExecuteOrder.enable)
                UpdateText();
        }

        void Start()
        {
            if (loadOn == ExecuteOrder.start)
                PrepareText();

            if (executeOrder == ExecuteOrder.start)
                UpdateText();
        }

        public void PrepareText()
        {
            // Without a key there is nothing to look up. The method logs a warning and leaves
            // finalText unchanged.
            if (Tools.IsNullOrEmpty(localeKey))
            {
                Debug.LogWarning($"Missing localeKey for gameObject: {gameObject.name}");
                return;
            }

            // finalText is only replaced when it is not null.
            if (gameObject != null && finalText != null)
            {
                finalText = localization.Txt(localeKey);
            }
        }

        void UpdateText()
        {
            // Keeps UpdateText from writing when no key is set.
            if (Tools.IsNullOrEmpty(localeKey))
                return;

            // Both components are written when both are present.
            if (textMesh != null && localization != null)
                textMesh.text = finalText;

            if (text != null && localization != null)
                text.text = finalText;

            // Also passes the string to Tools.UpdateText along with textMesh.
            Tools.UpdateText(textMesh, finalText);
        }

        void CheckReferences()
        {
            if (textMesh == null)
                textMesh = GetComponent<TextMeshProUGUI>();

            if (text == null)
                text = GetComponent<Text>();
        }
    }

    /// <summary>
    ///     This component reports when the GameObject is enabled or disabled. 
    /// </summary>
    public class ActivatorReport : MonoBehaviour
    {
        /// <summary>
        /// Turns the enable and disable logs on or off.
        /// </summary>
        public bool enable;

        void OnEnable()
        {
            // For an object with no parent, the parent name is empty.
            if (enable)
                Debug.Log($"Enable GameObect: {transform.parent?.name}/{gameObject.name}");
        }

        void OnDisable()
        {
            if (enable)
                Debug.Log($"Disable GameObect: {transform.parent?.name} / {gameObject.name}");
        }
    }
}
