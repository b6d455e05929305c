using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    /// Paged panel showing one item at a time, with a localized "page of total" title.
    /// </summary>
    public class InfoPanel : MonoBehaviour
    {
        public List<GameObject> items = new List<GameObject>();
        public Settings settings = new Settings();
        public TextMeshProUGUI titleTxt;
        public Button prevButton;
        public Button nextButton;
        public Transform itemParent;

        int currenItemIndex;
        GameObject currentItem;
        Localization localization;
        AudioManager audioManager;

        [Inject]
        public void Construct(Localization localization, AudioManager audioManager)
        {
            this.localization = localization;
            this.audioManager = audioManager;
        }

        public void Init()
        {
            CheckButtons();
            HideAllItems();
            // The index is reset here, so each Init starts again at the first item.
            ShowItem(currenItemIndex = 0);
        }

        void HideAllItems()
        {
            foreach (GameObject item in items)
            {
                if (item != null)
                {
                    item.SetActive(false);
                }
            }
        }

        void CheckButtons()
        {
            if (prevButton != null)
            {
                // Paging buttons appear only when there is more than one item.
                prevButton.gameObject.SetActive(items.Count > 1);
            }

            if (nextButton != null)
            {
                nextButton.gameObject.SetActive(items.Count > 1);
            }
        }

        /// <summary>
        /// The bounds check uses the field currenItemIndex; the itemIndex argument is not read.
        /// With an empty list every item stays hidden and the title is left unchanged.
        /// </summary>
        void ShowItem(int itemIndex)
        {
            HideAllItems();

            if (currenItemIndex < 0 || currenItemIndex >= items.Count)
            {
                return;
            }

            // The localized format receives a 1-based page and the item count, for example
            // "{0}/{1}" with three items on index 1 gives "2/3".
            UpdateTitleTxt(string.Format(localization.Txt(settings.titleLocaleKeyVar), currenItemIndex + 1, items.Count));
            currentItem = items[currenItemIndex];
            currentItem.SetActive(true);
        }

        public void PreviousButtonClicked()
        {
            if (currenItemIndex >= 1)
            {
                audioManager.PlayDefaulUIClick();
                currenItemIndex--;
                ShowItem(currenItemIndex);
            }
        }

        public void NextButtonClicked()
        {
            if (currenItemIndex + 1 < items.Count)
            {
                audioManager.PlayDefaulUIClick();
                currenItemIndex++;
                ShowItem(currenItemIndex);
            }
        }

        public void CloseButtonClicked()
        {
            audioManager.PlayDefaulUIClick();
            ShowPanel(false);
        }

        void UpdateTitleTxt(string txt)
        {
            if (titleTxt != null)
            {
                Tools.UpdateText(titleTxt, txt);
            }
        }

        public void ShowPanel(bool enable)
        {
            if (settings.debugOn)
            {
                Debug.Log("Show Info Panel: " + enable.ToString());
            }
            gameObject.SetActive(enable);
        }

        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
            public string titleLocaleKeyVar;
        }
    }
}
