/*
 * Pages through a list of item objects one at a time, with previous and next buttons and a
 * localized page title. Init shows the two buttons only when there is more than one item, hides
 * every item and shows the first one. The button handlers keep the current index between 0 and
 * Count - 1, play a click and redisplay the page. The title formats the localized string for
 * settings.titleLocaleKeyVar with the 1-based page number and the item count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

namespace Template.Helpers
{
    public class InfoPanel : MonoBehaviour
    {
        public List<GameObject> items = new List<GameObject>();
        public Settings settings = new Settings();
        public TextMeshProUGUI titleTxt;
        public Button prevButton;
        public Button nextButton;
        public Transform itemParent;

        int currentItemIndex;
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
            // The assignment returns to the first page every time Init runs, even if the panel was
            // left on another page.
            ShowItem(currentItemIndex = 0);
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
                prevButton.gameObject.SetActive(items.Count > 1);
            }

            if (nextButton != null)
            {
                nextButton.gameObject.SetActive(items.Count > 1);
            }
        }

        /// <summary>
        /// The bounds check uses the field currentItemIndex; the itemIndex argument is not read.
        /// With an empty list every item stays hidden and the title is left unchanged.
        /// </summary>
        void ShowItem(int itemIndex)
        {
            HideAllItems();

            if (currentItemIndex < 0 || currentItemIndex >= items.Count)
            {
                return;
            }

            // The localized text is the format string: argument 0 is the page and argument 1 is
            // the total. For the third of five items it receives 3 and 5.
            UpdateTitleTxt(string.Format(localization.Txt(settings.titleLocaleKeyVar), currentItemIndex + 1, items.Count));
            currentItem = items[currentItemIndex];
            currentItem.SetActive(true);
        }

        public void PreviousButtonClicked()
        {
            // On the first page the click is ignored without a sound.
            if (currentItemIndex >= 1)
            {
                audioManager.PlayDefaultUIClick();
                currentItemIndex--;
                ShowItem(currentItemIndex);
            }
        }

        public void NextButtonClicked()
        {
            // For example, with 4 items and index 3, the test 3 + 1 < 4 fails, so a click on the
            // last page is ignored.
            if (currentItemIndex + 1 < items.Count)
            {
                audioManager.PlayDefaultUIClick();
                currentItemIndex++;
                ShowItem(currentItemIndex);
            }
        }

        public void CloseButtonClicked()
        {
            audioManager.PlayDefaultUIClick();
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
