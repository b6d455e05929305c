/*
 * A selectable avatar entry backed by a Toggle that stores an avatar id and sprite. When its value
 * changes it reports itself to the injected AvatarPanel, unless its id is already the panel's
 * selectedAvatar. The toggle is cleared with SetIsOnWithoutNotify at injection, on enable and when
 * a group is assigned, so those resets never raise OnValueChanged. Construct looks up the Toggle
 * that these methods use.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    public class AvatarItem : MonoBehaviour
    {
        public class Factory : PlaceholderFactory<AvatarItem>
        {
        }

        [System.Serializable]
        public class Settings
        {
            public int id;
            public Sprite sprite;

            public Settings() { }
            public Settings(int id, Sprite sprite)
            {
                this.id = id;
                this.sprite = sprite;
            }
        }
        public Settings settings = new Settings();
        public Image avatarImage;
        private Toggle toggle;

        //------ DEPENDENCIES ------//
        private AvatarPanel avatarPanel;
        [Inject]
        public void Construct(AvatarPanel avatarPanel)
        {
            this.avatarPanel = avatarPanel;
            CheckReferences();
            toggle.SetIsOnWithoutNotify(false);
        }

        private void OnEnable()
        {
            toggle.SetIsOnWithoutNotify(false);
        }

        public void UpdateAvatarItem(int avatarID, Sprite sprite)
        {
            settings.id = avatarID;
            UpdateImage(sprite);
        }

        /// <summary>
        /// The sprite is stored only when there is an image to show it. Otherwise the warning names
        /// the GameObject and settings.sprite keeps its old value.
        /// </summary>
        public void UpdateImage(Sprite sprite)
        {
            if (avatarImage != null)
            {
                settings.sprite = sprite;
                Tools.UpdateSprite(avatarImage, sprite);
            }
            else
            {
                Debug.LogWarning("Avatar image missing: " + gameObject.name);
            }
        }

        /// <summary>
        /// A null group leaves the current group in place, but the toggle is still cleared.
        /// </summary>
        public void UpdateToggleGroup(ToggleGroup group)
        {
            if(group != null)
            {
                toggle.group = group;
            }
            toggle.SetIsOnWithoutNotify(false);
        }

        /// <summary>
        /// Clicking the avatar that is already selected does not call the panel. It only turns this
        /// toggle off again without raising another change.
        /// </summary>
        public void OnValueChanged()
        {
            if(settings.id != avatarPanel.selectedAvatar)
            {
                avatarPanel.AvatarClicked(this);
            }
            else
            {
                toggle.SetIsOnWithoutNotify(false);
            }
        }
        /// <summary>
        /// The Toggle is looked up on the same GameObject only while the field is empty.
        /// </summary>
        private void CheckReferences()
        {
            if(toggle == null)
            {
                toggle = GetComponent<Toggle>();
            }
        }
    }
}
