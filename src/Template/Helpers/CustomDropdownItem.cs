/*
 * One entry of a CustomDropdownList. Init stores the owning list and the entry's Settings and
 * writes the label, and the entry's two buttons report back to that list through Selected and
 * Activate. The action button stays visible on mobile platforms and elsewhere shows only while the
 * pointer hovers over the entry.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Template.Helpers
{
    public class CustomDropdownItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        #region Setup

        public Button button;
        public Button actionButton;
        public TextMeshProUGUI textMesh;

        #endregion

        #region Runtime

        private CustomDropdownList dropdownList;

        #endregion

        public Settings settings = new Settings();


        /// <summary>
        /// Runs on each enable, so on non-mobile platforms the action button starts hidden until
        /// the pointer enters.
        /// </summary>
        private void OnEnable()
        {
            //show action button if we are on mobile
            ShowActionButton(Tools.IsMobilePlatform(Application.platform));
        }

        public void Init(CustomDropdownList dropdownList, Settings settings)
        {
            this.dropdownList = dropdownList;
            this.settings = settings;

            UpdateText(settings.text);
        }

        #region Pointer methods

        //this method activates the button when the item is hovered
        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            //mobile does not use this hover
            if (!Tools.IsMobilePlatform(Application.platform))
            {
                ShowActionButton(true);
            }
        }

        //this method deactivates the button when the pointer leaves the item
        public void OnPointerExit(PointerEventData pointerEventData)
        {
            //mobile does not use this exit
            if (!Tools.IsMobilePlatform(Application.platform))
            {
                ShowActionButton(false);
            }
        }

        #endregion

        public void ShowActionButton(bool enable)
        {
            if (actionButton != null)
            {
                actionButton.gameObject.SetActive(enable);
            }
        }

        public void UpdateText(string txt)
        {
            Tools.UpdateText(textMesh, txt);
        }


        /// <summary>
        /// The list raises onItemSelected with this entry's index in its own items.
        /// </summary>
        public void Selected()
        {
            dropdownList.ItemClicked(this);
        }

        public void Activate()
        {
            // The list ignores entries it does not hold and sends settings.description as the
            // action name.
            dropdownList.ItemActionClicked(this);
        }
        
        #region Settings Member that can be overridden uin inspector by other classes

        [Serializable]
        public class Settings
        {
            public string description;
            public string text;

            public object[] data;

            public Settings()
            {

            }
            /// <summary>
            /// The text doubles as the description, which the list logs and passes on as the action
            /// name.
            /// </summary>
            public Settings(string text)
            {
                this.text = text;
                description = text;
            }
        }

        #endregion

    }
}
