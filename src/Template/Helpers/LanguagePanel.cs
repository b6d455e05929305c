/*
 * Builds a list of language buttons and reports the one picked. Init clears the parent, then
 * creates one LanguageItem for each key/value pair through the Zenject factory. A click stores the
 * item's pair in selectedLanguage, raises languageSelected and hides the panel, so listeners read
 * selectedLanguage from inside the event.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UnityEngine.Events;

namespace Template.Helpers
{
    public class LanguagePanel : MonoBehaviour
    {
        public Transform itemParent;
        public ClearChildren clearChildren;
        public UnityEvent languageSelected;
        [HideInInspector]
        public KeyValuePair<string, string> selectedLanguage;
        public Settings settings;
        LanguageItem.Factory languageItemFactory;

        [Inject]
        public void Construct(Settings settings, LanguageItem.Factory languageItemFactory)
        {
            this.settings = settings;
            this.languageItemFactory = languageItemFactory;
        }
        
        public void Init(List<KeyValuePair<string, string>> languages)
        {
            CreateItems(languages);
        }

        public void CreateItems(List<KeyValuePair<string, string>> languages, bool clear = true)
        {
            // Passing clear as false appends to the items already there, so the same language can
            // then appear twice.
            if (clear)
            {
                ClearItems();
            }
            
            foreach (var item in languages)
            {
                CreateItem(item);
            }
        }

        public void CreateItem(KeyValuePair<string, string> item)
        {
            LanguageItem newItem = languageItemFactory.Create();
            // Each new item is placed under itemParent and named after the pair's value, which is
            // also its label.
            Tools.PositionToParent(newItem.transform, itemParent, 1f);
            newItem.gameObject.name = item.Value;
            newItem.UpdateContent(item);
        }

        public void LanguageItemClicked(LanguageItem item)
        {
            selectedLanguage = item.keyValuePair;
            languageSelected?.Invoke();
            Show(false);
        }

        public void ClearItems()
        {
            clearChildren.Clear();
        }

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);
        }

        [System.Serializable]
        public class Settings : BaseSettings
        {
            public GameObject itemPrefab;
        }
    }
}
