/*
 * Builds selector rows from settings: each call makes a UISelectorItem through the injected
 * Zenject factory, places it under parentSelector and binds the setting to it.
 */
using UnityEngine;
using Zenject;
namespace Template.Helpers
{
    public class UISelectorManager : MonoBehaviour
    {
        public Transform parentSelector;
        UISelectorInstaller.Settings uISelectorSettings;
        UISelectorItem.Factory uISelectorItemFactory;

        [Inject]
        public void Construct(UISelectorInstaller.Settings uISelectorSettings, UISelectorItem.Factory uISelectorItemFactory)
        {
            this.uISelectorSettings = uISelectorSettings;
            this.uISelectorItemFactory = uISelectorItemFactory;

        }
        private void Awake()
        {
            CheckReferences();
        }

        public void CreateUISelectorItem(SettingItem settingItem)
        {
            UISelectorItem uISelectorItem = uISelectorItemFactory.Create();
            uISelectorItem.transform.SetParent(parentSelector);
            // SetParent keeps the world scale by default, so the scale is reset to one to show the
            // item at its own size under a scaled canvas.
            uISelectorItem.transform.localScale = Vector3.one;

            uISelectorItem.BindSetting(settingItem);
        }

        private void CheckReferences()
        {
            // With no parent set, items go under this object.
            if (parentSelector == null)
                parentSelector = transform;
        }
    }
}
