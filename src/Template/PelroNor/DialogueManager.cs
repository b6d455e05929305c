using System;
using System.Collections.Generic;
using System.Linq;
using Template.Helpers;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>
    /// The game's dialogues by id: each is a list of localized lines. A unit's intro and completed
    /// dialogues may have a version per mentor and, for completed units, per badge.
    /// </summary>
    public class DialogueManager
    {
        [Serializable]
        public class DialogueSet
        {
            public string description;
            public List<string> lineLocaleKeys = new List<string>();
        }

        [Serializable]
        public class Settings : BaseSettings
        {
            public string unitIntroDialogueVar = "unit-{0}-intro";
            public string unitCompletedDialogueVar = "unit-{0}-completed";
            public List<DialogueSet> dialogueSets = new List<DialogueSet>();
        }

        private Settings settings;

        [Inject]
        public void Construct(Settings settings)
        {
            this.settings = settings;
        }

        public DialogueSet ReturnDialogueSet(string description)
        {
            return settings.dialogueSets.FirstOrDefault(item => item.description == description);
        }

        public DialogueSet ReturnUnitIntroDialogueSet(string unitId, string mentorName)
        {
            return ReturnMostSpecific(string.Format(settings.unitIntroDialogueVar, unitId), mentorName);
        }

        public DialogueSet ReturnUnitCompletedDialogueSet(string unitId, string bonusType, string mentorName)
        {
            string baseId = string.Format(settings.unitCompletedDialogueVar, unitId);
            return ReturnMostSpecific(baseId + "-" + bonusType, mentorName) ?? ReturnMostSpecific(baseId, mentorName);
        }

        // The mentor's own version of a dialogue wins over the common one.
        private DialogueSet ReturnMostSpecific(string baseId, string mentorName)
        {
            return ReturnDialogueSet(baseId + "-" + mentorName) ?? ReturnDialogueSet(baseId);
        }
    }
}
