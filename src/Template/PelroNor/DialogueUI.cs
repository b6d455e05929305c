/*
 * CreateDialogue finds a set by id and passes it to CreateDialogueSet. CreateDialogueSet stores
 * the lines and the completion action, sets the panel's flags and shows the first line. Each
 * NextLine call advances lineIndex and replaces the single shown item. Running past the last line,
 * or skipping, calls EndDialogue, which hides the panel and runs the stored action. The lines,
 * lineIndex, items and onComplete fields are shared between these calls, so starting a new
 * dialogue replaces the one in progress.
 */
using System;
using System.Collections.Generic;
using Template.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>
    /// Plays a dialogue line by line with DialogueItems; when the player has gone through the
    /// lines (or skipped them, where allowed) it hides and runs the given action. The flags say
    /// whether the player may skip, whether the speaker's and the mentor's pictures show, and
    /// whether the rest of the screen is blocked meanwhile.
    /// </summary>
    public class DialogueUI : MonoBehaviour
    {
        [Serializable]
        public class Settings : BaseSettings
        {
            public GameObject dialogueItemPrefab;
        }

        public Settings settings = new Settings();
        public Transform itemParent;
        public Button skipButton;
        public Image speakerImage;
        public Image mentorImage;
        public GameObject blocker;

        /// <summary>
        /// Because ClearItems runs before each new item, this list holds at most one item.
        /// </summary>
        private readonly List<DialogueItem> items = new List<DialogueItem>();
        private List<string> lines = new List<string>();
        private int lineIndex;
        private NextAction onComplete;

        private Localization localization;
        private DialogueManager dialogueManager;
        private MentorManager mentorManager;
        private DialogueItem.Factory itemFactory;

        [Inject]
        public void Construct(Settings settings, Localization localization, DialogueManager dialogueManager, MentorManager mentorManager, DialogueItem.Factory itemFactory)
        {
            this.settings = settings;
            this.localization = localization;
            this.dialogueManager = dialogueManager;
            this.mentorManager = mentorManager;
            this.itemFactory = itemFactory;
        }

        public void CreateDialogue(string dialogueId, NextAction onComplete, bool allowSkip, bool showSpeaker, bool showMentor, bool useBlocker)
        {
            CreateDialogueSet(dialogueManager.ReturnDialogueSet(dialogueId), onComplete, allowSkip, showSpeaker, showMentor, useBlocker);
        }

        public void CreateDialogueSet(DialogueManager.DialogueSet dialogueSet, NextAction onComplete, bool allowSkip, bool showSpeaker, bool showMentor, bool useBlocker)
        {
            this.onComplete = onComplete;
            // With a null set the list is empty, so the NextLine call below ends the dialogue at
            // once and onComplete runs right away.
            lines = dialogueSet?.lineLocaleKeys ?? new List<string>();
            if (settings.debugOn) Debug.Log("Dialogue: " + dialogueSet?.description + ", lines: " + lines.Count);
            lineIndex = -1;
            skipButton?.gameObject.SetActive(allowSkip);
            speakerImage?.gameObject.SetActive(showSpeaker);
            mentorImage?.gameObject.SetActive(showMentor);
            // When there is no current mentor set, the sprite is null.
            Tools.UpdateSprite(mentorImage, mentorManager.ReturnCurrentMentorSet()?.dialogueSprite);
            blocker?.SetActive(useBlocker);
            gameObject.SetActive(true);
            NextLine();
        }

        /// <summary>Shows the next line, or ends the dialogue after the last one.</summary>
        public void NextLine()
        {
            lineIndex++;
            // With three lines, the fourth call reaches index 3 and ends the dialogue.
            if (lineIndex >= lines.Count)
            {
                EndDialogue();
                return;
            }
            ClearItems();
            DialogueItem item = itemFactory.Create();
            item.transform.PositionToParent(itemParent, 1f);
            // Each localized line is a format string whose {0} is the current mentor's localized
            // name. Without a mentor set, the empty key is looked up instead.
            item.UpdateTxt(string.Format(localization.Txt(lines[lineIndex]), localization.Txt(mentorManager.ReturnCurrentMentorSet()?.nameLocaleKey ?? "")));
            items.Add(item);
        }

        public void SkipButtonClicked()
        {
            EndDialogue();
        }

        private void EndDialogue()
        {
            ClearItems();
            blocker?.SetActive(false);
            gameObject.SetActive(false);
            // onComplete is cleared before it is invoked, so a later skip cannot run it twice. An
            // action that starts a new dialogue also keeps its new onComplete.
            NextAction action = onComplete;
            onComplete = null;
            action?.InvokeAction();
        }

        private void ClearItems()
        {
            foreach (DialogueItem item in items)
                Destroy(item.gameObject);
            items.Clear();
        }
    }
}
