/*
 * One entry in the language list. UpdateContent stores a key/value pair and shows its value as the
 * label. A click hands this item back to the injected LanguagePanel, which reads the stored pair.
 * Items are created through the nested Zenject factory.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    public class LanguageItem : MonoBehaviour
    {
        public TextMeshProUGUI mainTxt;
        public KeyValuePair<string, string> keyValuePair;

        LanguagePanel languagePanel;

        [Inject]
        public void Construct(LanguagePanel languagePanel)
        {
            this.languagePanel = languagePanel;
        }

        public void UpdateContent(KeyValuePair<string, string> keyValuePair)
        {
            this.keyValuePair = keyValuePair;
            mainTxt.SetText(keyValuePair.Value);
        }

        public void ButtonClicked()
        {
            if (languagePanel != null)
            {
                languagePanel.LanguageItemClicked(this);
            }
        }
        
        // Factory class for Zenject instantiation
        public class Factory : PlaceholderFactory<LanguageItem>
        {
        }
    }
}
