/*
 * One display element of a menu panel: a text, an Image and a SpriteRenderer, each optional, found
 * under this object when Zenject calls Construct. Init stores settings and shows the localized
 * text of their locale key plus their sprite, while UpdateText and UpdateSprite set content
 * directly, as MenuDialog does.
 */
using System;
using DG.Tweening;
using TMPro;
using Template;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    public class MenuPanelItem : MonoBehaviour
    {
        public string description; // Helps to identify the item type (instruction, help, xp)

        TextMeshProUGUI textMesh;
        Image image;
        SpriteRenderer spriteRenderer;

        Localization localization; 

        [HideInInspector]
        public Settings settings;

        [System.Serializable]
        public class Settings : Info
        {
            public string localeKey;

            public Sprite sprite;

            public Settings(){}

            public Settings(string localeKey, Sprite sprite)
            {
                this.localeKey = localeKey;
                this.sprite = sprite;
            }
        }

        [Inject]
        public void Construct(Localization localization)
        {
            this.localization = localization;
            CheckReferences();
        }

        public void Init(Settings settings)
        {
            this.settings = settings;

            UpdateContent();
        }

        public void UpdateContent()
        {
            // Needs Init to have run and Localization to be injected.
            UpdateTxt(localization.Txt(settings.localeKey));
            UpdateSprite(settings.sprite);
        }

        public void UpdateText(string txt, bool typeWriterEffect)
        {
            // Switching the object off and on makes Unity call OnDisable then OnEnable on its
            // components, so anything started in OnEnable runs again; it also leaves the object
            // active even if it was hidden before.
            if (typeWriterEffect)
            {
                gameObject.SetActive(false);
            }

            UpdateTxt(txt);

            if (typeWriterEffect)
            {
                gameObject.SetActive(true);
            }
        }

        
        public void UpdateTxt(string txt)
        {
            Tools.UpdateText(textMesh, txt);
        }

        public void UpdateSprite(Sprite sprite)
        {
            Tools.UpdateSprite(image, sprite);


            if(spriteRenderer != null)
            {
                spriteRenderer.sprite = sprite;
            }
        }

        /// <summary>
        /// Without the includeInactive argument these lookups skip inactive children; the object's
        /// own components are checked too.
        /// </summary>
        private void CheckReferences()
        {
            if (textMesh == null)
                textMesh = GetComponentInChildren<TextMeshProUGUI>();

            if (image == null)
                image = GetComponentInChildren<Image>();


            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            }
        }
    }
}
