/*
 * Shows one mentor set as a pickable item: Init keeps the owning MentorSelectUI, copies the set's
 * name and fills the picture and localized name, and a click hands that name back to
 * MentorSelectUI.MentorSelected.
 */
using Template.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>One mentor to choose: picture and localized name; a click chooses it.</summary>
    public class MentorSelectItem : MonoBehaviour
    {
        public Image mentorImage;
        public TextMeshProUGUI nameTxt;
        public string mentorName;

        private MentorSelectUI mentorSelectUI;
        private Localization localization;

        [Inject]
        public void Construct(Localization localization)
        {
            this.localization = localization;
        }

        /// <summary>
        /// Construct must have run first, because the localized name uses the injected
        /// Localization.
        /// </summary>
        public void Init(MentorManager.MentorSet mentorSet, MentorSelectUI mentorSelectUI)
        {
            this.mentorSelectUI = mentorSelectUI;
            mentorName = mentorSet.name;
            Tools.UpdateSprite(mentorImage, mentorSet.dialogueSprite);
            Tools.UpdateText(nameTxt, localization.Txt(mentorSet.nameLocaleKey));
        }

        public void ButtonClicked()
        {
            mentorSelectUI.MentorSelected(mentorName);
        }

        public class Factory : PlaceholderFactory<MentorSelectItem>
        {
        }
    }
}
