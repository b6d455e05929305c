/*
 * Shows one SettingItem as a label and an integer slider whose value is the setting's selected
 * index; BindSetting pushes the setting into the controls and UpdateSettingValue writes a slider
 * value back.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace Template.Helpers
{
    public class UISelectorItem : MonoBehaviour
    {
        public TextMeshProUGUI textMesh;
        public Slider slider;
        public SettingItem settingItem;

        private void Awake()
        {
            // Falls back to the first matching child components when the inspector fields are
            // empty.
            CheckReferences();
        }

        public void BindSetting(SettingItem settingItem)
        {
            this.settingItem = settingItem;

            UpdateText(settingItem.text);
            // The slider range is the index range, so four items give 0 to 3.
            UpdateSliderMaxValue(settingItem.ItemCount() - 1);
            UpdateSliderHandleValue(settingItem.selectedItemIndex);
        }

        public void UpdateText(string txt)
        {
            Tools.UpdateText(textMesh, txt);
        }

        private void UpdateSliderMaxValue(int max)
        {
            slider.maxValue = max;
        }

        private void UpdateSliderHandleValue(int value)
        {
            slider.value = value;
        }

        public void UpdateSettingValue(Slider slider)
        {
            Debug.Log(textMesh.text + " set to index:" + slider.value);
            // The float slider value is truncated to an index; without a bound setting only the
            // log line runs.
            if (settingItem != null)
                settingItem.selectedItemIndex = (int)slider.value;
        }

        private void CheckReferences()
        {
            if (textMesh == null)
                textMesh = GetComponentInChildren<TextMeshProUGUI>();
            if (slider == null)
                slider = GetComponentInChildren<Slider>();
        }

        /// <summary>
        /// Lets Zenject build instances, as UISelectorManager does.
        /// </summary>
        public class Factory : PlaceholderFactory<UISelectorItem>
        { }


    }


}
