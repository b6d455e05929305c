/*
 * Swaps a sprite on a UI Image and/or a SpriteRenderer to match the current language. Construct
 * copies the selected language from the injected Localization service. Awake fills in any missing
 * renderer from this object or its children. Start then looks up the matching LocaleImageSet by
 * language and applies its sprite to every renderer that exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    ///     This component can be used to change UI Image sprite or SpriteRenderer sprite by language selection. 
    /// </summary>
    public class LocalizationSprite : MonoBehaviour
    {
        [System.Serializable]
        public class LocaleImageSet
        {
            public string language;
            public Sprite sprite;
        }

        public List<LocaleImageSet> imageSets = new List<LocaleImageSet>();
        public Image image;
        public SpriteRenderer spriteRenderer;

        /// <summary>
        /// Snapshot taken at injection. Later language changes in Localization are not picked up
        /// unless UpdateImageByLanguage is called again.
        /// </summary>
        public string selectedLanguage;
        // Dependencies
        Localization localization;

        [Inject]
        public void Construct(Localization localization)
        {
            this.localization = localization;

            selectedLanguage = localization.selectedLanguage;
        }

        void Awake()
        {
            CheckReferences();
        }

        void Start()
        {
            // Trimmed so stray spaces around the language name do not break the exact match in
            // ReturnImageSet.
            UpdateImageByLanguage(selectedLanguage.Trim());
        }

        public void UpdateImageByLanguage(string language)
        {
            // With neither renderer available, the method does nothing and logs nothing.
            if (image != null || spriteRenderer != null)
            {
                // A language with no entry keeps the current sprite and logs a warning.
                LocaleImageSet localeImageSet = ReturnImageSet(language);

                if (localeImageSet != null)
                {
                    UpdateImage(localeImageSet.sprite);
                    return;
                }
                else
                    Debug.LogWarning($"Sprite language: {language} not found for gameObject: {gameObject.name}");
            }
        }
        /// <summary>
        /// Sets both targets when both exist. Either one may be null.
        /// </summary>
        public void UpdateImage(Sprite sprite)
        {
            if (image != null)
                image.sprite = sprite;

            if (spriteRenderer != null)
                spriteRenderer.sprite = sprite;
        }

        /// <summary>
        /// Exact, case-sensitive match. Returns the first set when there are duplicates, or null
        /// when there is none.
        /// </summary>
        LocaleImageSet ReturnImageSet(string language) => imageSets.FirstOrDefault(set => set.language == language);

        void CheckReferences()
        {
            // Inspector-assigned references take precedence over the child search.
            if (image == null)
                image = GetComponentInChildren<Image>();

            if (spriteRenderer == null)
                spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }
    }
}
