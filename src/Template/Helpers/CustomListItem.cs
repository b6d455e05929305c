/*
 * One entry of a CustomList: Init links it to its list, stores its Settings and sets the label,
 * and Selected forwards a click so the list can raise onItemSelected with this entry's index.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
    public class CustomListItem : MonoBehaviour
    {
        public Button button;
        public TextMeshProUGUI textMesh;

        private CustomList customList;
        
        public Settings settings = new Settings();

        public void Init(CustomList customList, Settings settings)
        {
            this.customList = customList;
            this.settings = settings;

            UpdateText(settings.text);
        }

        public void UpdateText(string txt)
        {
            Tools.UpdateText(textMesh, txt);
        }


        public void Selected()
        {
            customList.ItemClicked(this);
        }

        [Serializable]
        public class Settings
        {
            public string description;
            public string text;

            public Settings()
            {
                
            }
            /// <summary>
            /// Leaves description null.
            /// </summary>
            public Settings(string text)
            {
                this.text = text;
            }
            /// <summary>
            /// The description is the key that CustomList.SelectItem(string) matches on.
            /// </summary>
            public Settings(string description, string text)
            {
                this.description = description;
                this.text = text;
            }
        }
    }
}
