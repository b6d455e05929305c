/*
 * Builds the mentor choice screen from MentorManager's sets and reuses it afterwards.
 * PrepareAndShow keeps the callback and shows the panel. Each item's click reaches MentorSelected,
 * which records the choice in MentorManager, hides the panel and then runs the callback.
 */
using System;
using System.Collections.Generic;
using Template.Helpers;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>Lists the mentors; the player's choice is selected and the given action runs.</summary>
    public class MentorSelectUI : MonoBehaviour
    {
        [Serializable]
        public class Settings : BaseSettings
        {
            public GameObject mentorSelectItemPrefab;
        }

        public Settings settings = new Settings();
        public Transform itemParent;
        public List<MentorSelectItem> items = new List<MentorSelectItem>();

        private NextAction onSelected;
        private MentorManager mentorManager;
        private MentorSelectItem.Factory itemFactory;

        [Inject]
        public void Construct(Settings settings, MentorManager mentorManager, MentorSelectItem.Factory itemFactory)
        {
            this.settings = settings;
            this.mentorManager = mentorManager;
            this.itemFactory = itemFactory;
        }

        public void PrepareAndShow(NextAction onSelected)
        {
            this.onSelected = onSelected;
            // Items are created only on the first call and reused later, so mentors added to the
            // settings afterwards do not appear.
            if (items.Count == 0)
            {
                foreach (MentorManager.MentorSet mentorSet in mentorManager.settings.mentorSets)
                {
                    MentorSelectItem item = itemFactory.Create();
                    item.transform.PositionToParent(itemParent, 1f);
                    item.Init(mentorSet, this);
                    items.Add(item);
                }
            }
            gameObject.SetActive(true);
        }

        public void MentorSelected(string mentorName)
        {
            mentorManager.SelectMentor(mentorName);
            gameObject.SetActive(false);
            // The mentor is stored and the panel hidden before the callback runs, so the next
            // action already sees the new choice.
            onSelected?.InvokeAction();
        }
    }
}
