/*
 * Holds the mentor sets from the injected settings and the one the player picked. SelectMentor
 * stores the matching set, and ReturnCurrentMentorSet gives that set, or the first configured one
 * while nothing is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Template.Helpers;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>The mentors the player can choose from and the one chosen.</summary>
    public class MentorManager
    {
        [Serializable]
        public class MentorSet
        {
            public string name;
            public string nameLocaleKey;
            public Sprite dialogueSprite;
        }

        [Serializable]
        public class Settings : BaseSettings
        {
            public List<MentorSet> mentorSets = new List<MentorSet>();
        }

        public Settings settings;
        private MentorSet currentMentorSet;

        [Inject]
        public void Construct(Settings settings)
        {
            this.settings = settings;
        }

        /// <summary>An unknown or null name selects the default, the first mentor.</summary>
        public void SelectMentor(string mentorName)
        {
            currentMentorSet = settings.mentorSets.FirstOrDefault(item => item.name == mentorName) ?? settings.mentorSets.FirstOrDefault();
            if (settings.debugOn) Debug.Log("Mentor: " + currentMentorSet?.name);
        }

        public MentorSet ReturnCurrentMentorSet()
        {
            // Before any SelectMentor call this falls back to the first set; if mentorSets is
            // empty, both steps give null.
            return currentMentorSet ?? settings.mentorSets.FirstOrDefault();
        }
    }
}
