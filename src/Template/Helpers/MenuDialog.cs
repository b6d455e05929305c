/*
 * Steps through a list of dialog steps, showing each step's localized text and sprite on one
 * MenuPanelItem and passing its audio clip to the playAudioClip event. InitDialog installs the
 * step list, StartDialog rewinds to the first step, and each later NextPart advances by one. A
 * shown step raises onContinue; advancing onto an index with no step raises onComplete instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using Zenject;


namespace Template.Helpers
{
    public class MenuDialog : MonoBehaviour
    {
        public MenuPanelItem dialogItem;

        public UnityEvent onContinue;
        public UnityEvent onComplete;
        public UnityEvent<AudioClip> playAudioClip;

        int stepCounter = 0;

        Localization localization;

        [Tooltip("Init from InstallerSettings")]
        public Settings settings;

        [System.Serializable]
        public class Settings : Info
        {
            public bool typeWriterEffect;


            public List<DialogStep> dialogSteps = new List<DialogStep>();
        }

        [System.Serializable]
        public class DialogStep
        {
            public string localeKey;

            public AudioClip audioClip;
            public Sprite sprite;
        }

        [Inject]
        public void Construct(Localization localization)
        {
            this.localization = localization;
        }

        
        public void InitDialog(Settings settings)
        {
            this.settings = settings;
        }

        public void StartDialog()
        {
            // Starts at -1 because NextPart increments before reading, so the first step shown is
            // index 0.
            stepCounter = -1;
            NextPart();
        }

        public void NextPart()
        {
            stepCounter++;

            if (settings.dialogSteps.HasItemWithIndex(stepCounter))
            {
                UpdateParts(settings.dialogSteps[stepCounter]);

                onContinue?.Invoke();
                return;
            }

            onComplete?.Invoke();
        }

        void UpdateParts(DialogStep dialogStep)
        {
            // Needs the injected Localization; the typewriter flag makes the item deactivate and
            // reactivate itself around the text change.
            dialogItem.UpdateText(localization.Txt(dialogStep.localeKey), settings.typeWriterEffect);

            dialogItem.UpdateSprite(dialogStep.sprite);

            // play audio
            playAudioClip?.Invoke(dialogStep.audioClip);
        }
    }
}
