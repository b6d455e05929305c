/*
 * Plays one on-screen effect made of a back image, a message text, an optional particle prefab,
 * audio clips and DOTween steps, all driven by the FxItem.Settings that FxManager hands over.
 * FxManager calls Init, SetTweenSets, Clear and ShowFx in that order. ShowFx runs a timed opening
 * pass of coroutines. After totalDuration a closing pass fades the image and text out and
 * schedules the hand-back to FxManager.FxCompleted. Every timed step is a coroutine on this
 * component, so StopAllCoroutines in FxCompleted and FxDestroy cancels whatever is still waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using Zenject;


namespace Template.Helpers

{   
    public class FxItem : MonoBehaviour
    {
        /// <summary>
        /// Pairs keyed "text", "particle" and "image". ReturnTweenSetList takes the first pair with
        /// a matching key, so if sets are added twice, the earlier ones stay in use.
        /// </summary>
        [System.NonSerialized] public List<KeyValuePair<string, List<TweenSet>>> tweenSets = new List<KeyValuePair<string, List<TweenSet>>>();

        public Image backImage;
        Sprite backImageSprite;
        public TextMeshProUGUI textMesh;
        string messageText;
        Transform currentUiItem;
        int tweenStepCounter;
        public Transform particleParent;
        GameObject particle;


        /// <summary>
        /// This is the same object FxManager keeps in its fxSets list, not a copy, so the default
        /// copying in Init changes that shared set.
        /// </summary>
        Settings settings;

        AudioManager audioManager;
        FxManager fxManager;

        [Inject]
        public void Construct(AudioManager audioManager)
        {
            this.audioManager = audioManager;
        }
 
        #region MAIN_ACTIONS
        /// <summary>
        /// Unless the set overrides them, this copies FxManager's default content and timing into
        /// the settings. The content copy replaces message, sprite, material, prefab and audio list
        /// together, so a set cannot override only part of its content.
        /// </summary>
        public void Init(FxManager fxManager, Settings settings, Settings.Content defaultContent, Settings.TimeSettings defaultTimeSettings)
        {
            this.fxManager = fxManager;
            this.settings = settings;
            //set default controls
            if (!settings.overrideDefaultContent) this.settings.GetDefaultContent(defaultContent);
            if (!settings.overrideDefaultTime) this.settings.GetDefaultTimeSettings(defaultTimeSettings);
        }

        /// <summary>
        /// Each incoming list is copied into a new one, but the TweenSet objects inside are shared.
        /// PlayTweenStep consumes the steps of those shared objects.
        /// </summary>
        public void SetTweenSets(List<TweenSet> textTweenSets, List<TweenSet> particleTweenSets, List<TweenSet> imageTweenSets)
        {
            tweenSets.Add(new KeyValuePair<string, List<TweenSet>>($"text", new List<TweenSet>(textTweenSets)));
            tweenSets.Add(new KeyValuePair<string, List<TweenSet>>($"particle", new List<TweenSet>(particleTweenSets)));
            tweenSets.Add(new KeyValuePair<string, List<TweenSet>>($"image", new List<TweenSet>(imageTweenSets)));
        }

        /// <summary>
        /// Resets the text and hides the image, so nothing shows during startDelay.
        /// </summary>
        public void Clear()
        {
            textMesh.text = "";
            backImage.sprite = null;
            backImage.enabled = false;
        }

        /// <summary>
        /// Caches the message and sprite. A custom text material is applied only when the set
        /// overrides content and supplies one. Then the opening pass starts after
        /// timeSettings.startDelay.
        /// </summary>
        public void ShowFx()
        {
            messageText = settings.content.message;
            backImageSprite = settings.content.backImage;
            if (settings.overrideDefaultContent && settings.content.textMaterial != null) textMesh.fontSharedMaterial = settings.content.textMaterial;
            StartCoroutine(ShowFxSeq(settings.timeSettings.startDelay, enable: true));
        }

        /// <summary>
        /// Runs twice per item. First, with enable true, it fades in the image and text, spawns the
        /// particle, starts audio and tweens, and schedules itself again after totalDuration. Then,
        /// with enable false and destroy true, it fades both out and starts DestroyItemSeq.
        /// Example: startDelay 0.5, totalDuration 3 and destroyDelay 1 give the closing pass at 3.5
        /// s and FxCompleted at 4.5 s. The closing pass reuses the show delays, so if destroyDelay
        /// is shorter than them, FxCompleted stops the fade-outs before they start.
        /// </summary>
        IEnumerator ShowFxSeq(float startDelay, bool enable, bool destroy = false)
        {
            yield return new WaitForSeconds(startDelay);
            StartCoroutine(ShowBackImageSeq(settings.timeSettings.showBackImageDelay, enable, settings.content.backImage, settings.timeSettings.imageFadeDuration));

            StartCoroutine(ShowMessageSeq(settings.timeSettings.showMessageDelay, enable, settings.content.message, settings.timeSettings.mesageFadeDuration));

            if (enable)
            {
                StartCoroutine(CreateParticleSeq(settings.timeSettings.showParticleDelay, settings.content.particlePrefab));
                PlayAudioClips();
                PlayAnimations();
                StartCoroutine(ShowFxSeq(settings.timeSettings.totalDuration, enable: false, destroy: true));
            }

            if (destroy) StartCoroutine(DestroyItemSeq(settings.timeSettings.destroyDelay));
        }

        /// <summary>
        /// Uses the sprite cached by ShowFx. The Image is enabled only on the opening pass and only
        /// when a sprite exists. The fade target is the Image colour's current alpha when opening
        /// and 0 when closing.
        /// </summary>
        IEnumerator ShowBackImageSeq(float delay, bool enable, Sprite sprite, float fadeSpeed)
        {
            yield return new WaitForSeconds(delay);
            backImage.sprite = backImageSprite;
            if (enable) backImage.enabled = backImage.sprite != null;
            backImage.CrossFadeAlphaFixed(enable ? backImage.color.a : 0, fadeSpeed, false);
        }

        IEnumerator ShowMessageSeq(float delay, bool enable, string text, float fadeSpeed)
        {
            yield return new WaitForSeconds(delay);
            // With the typewriter on, the text starts empty so characters are added one by one; the
            // closing pass keeps the message to fade it out.
            textMesh.text = settings.typeWriteSettings.enable && enable ? "" : messageText;
            if (enable)
            {
                textMesh.enabled = true;
                if (settings.typeWriteSettings.enable) TypeWriterEffect(settings.typeWriteSettings.delay, settings.typeWriteSettings.duration);
            }
            textMesh.CrossFadeAlphaFixed(enable ? textMesh.color.a : 0, fadeSpeed, false);
        }

        /// <summary>
        /// The instance is a child of particleParent, so destroying this item's GameObject removes
        /// it too.
        /// </summary>
        IEnumerator CreateParticleSeq(float delay, GameObject particlePrefab)
        {
            yield return new WaitForSeconds(delay);
            // Without a particlePrefab there is no particle.
            if (particlePrefab != null) particle = Instantiate(particlePrefab, particleParent);
        }
        #endregion

        #region ANIMATIONS_SECTION
            /// <summary>
            /// Handles the three parts in fixed order. Each title maps to a transform through
            /// TitleToTransform and to its sets through ReturnTweenSetList, which gives null for a
            /// missing key.
            /// </summary>
            public void PlayAnimations()
            {
                List<string> uiItemTitle = new List<string>();
                uiItemTitle.Add($"text");
                uiItemTitle.Add($"particle");
                uiItemTitle.Add($"image");
                
                foreach (var item in uiItemTitle)
                {
                    PlayAnimation(TitleToTransform(item), ReturnTweenSetList(item));
                }
            }

            /// <summary>
            /// Returns without doing anything when the transform or the list is null. Wrapping each
            /// set in a one-item list makes PlayTweenStep pop only that set's first step.
            /// </summary>
            public void PlayAnimation(Transform uiItem, List<TweenSet> tweenSetList)
            {
                if ( uiItem == null || tweenSetList == null) return;

                // Each set with steps plays its own first step once.
                foreach (var item in tweenSetList) {                
                    if (item.steps.Any()) PlayTweenStep(uiItem, new List<TweenSet> { item });
                }
            }
            
            /// <summary>
            /// Takes and removes the first step of every set in the list, so calling it again moves
            /// on to the next step. A null set ends the loop for all sets after it.
            /// </summary>
            public void PlayTweenStep(Transform uiItem, List<TweenSet> tweenSetList)
            {
                if (tweenSetList == null) return;

                foreach (var tweenSet in tweenSetList)
                {
                    if (tweenSet == null) return;
                    // A set whose steps are already used up is skipped.
                    if (!tweenSet.steps.Any()) continue;
                    var tweenStep = tweenSet.steps[0];
                    tweenSet.steps.RemoveAt(0);

                    // "rotate" turns the transform to the Euler angles in parameters and "scale"
                    // scales it to them, both over duration seconds. Any other description only
                    // logs a warning, but the step is still consumed.
                    switch (tweenStep.description)
                    {
                        case "rotate":
                            uiItem.DORotate(TweenStepParametersToVector3(tweenStep.parameters), tweenStep.duration);
                            break;

                        case "scale":
                            uiItem.DOScale(TweenStepParametersToVector3(tweenStep.parameters), tweenStep.duration);
                            break;
                    
                        default:
                            Debug.LogWarning($"TweenSet: {tweenSet.description} not exist");
                            break;
                    }
                }
            }   
        #endregion
            
        #region TYPE_WRITER_EFFECT_SECTION
        /// <summary>
        /// Spreads duration evenly over the characters: a 10-character message with duration 2
        /// types one character every 0.2 s. It reads messageText, so ShowFx must have cached the
        /// message first.
        /// </summary>
        public void TypeWriterEffect(float startDelay, float duration)
        {
            string fullText = messageText;
            textMesh.text = "";
            float interDelay = duration / fullText.Length;
            StartCoroutine(TypeWriterEffectSeq(startDelay, interDelay, fullText));
        }

        IEnumerator TypeWriterEffectSeq(float startDelay, float interDelay, string fullText)
        {
            yield return new WaitForSeconds(startDelay);
            int charIndex = 0;
            // Stops once the text matches fullText or every character is typed; it also stops when
            // the object goes inactive or the text mesh is gone.
            while (gameObject.activeInHierarchy && textMesh != null && textMesh.text != fullText && charIndex < fullText.Length)
            {
                textMesh.text += fullText[charIndex++];
                yield return new WaitForSeconds(interDelay);
            }
        }
        #endregion

        #region AUDIO_CLIPS_SECTION
            public void PlayAudioClips()
            {
                foreach (var audioSet in settings.content.audioSets)
                {
                    StartCoroutine(PlayAudioSetSeq(audioSet));
                }
            }

            /// <summary>
            /// The do-while plays the clip at least once. It then repeats while the object is
            /// active and either infiniteLoop is set or fewer than repeats plays have happened. The
            /// wait between plays is interDelay, plus the clip length when completeBeforeRepeat is
            /// set: 0.5 with a 1.2 s clip gives 1.7 s. With repeats 3 and fadeOutLastLoop,
            /// StopAudioFx is called right after the third play.
            /// </summary>
            IEnumerator PlayAudioSetSeq(Settings.AudioSet audioSet)
            {
                yield return new WaitForSeconds(audioSet.startDelay);
                int repeatCount = 0;

                do
                {
                    audioManager.PlayEffectImmediately(audioSet.audioClip);
                    repeatCount += 1;
                    if (repeatCount == audioSet.repeats && audioSet.fadeOutLastLoop) fxManager.StopAudioFx(audioSet.fadeOutLastLoop, audioSet.fadeOutStep);
                    yield return new WaitForSeconds(audioSet.interDelay + (audioSet.completeBeforeRepeat ? audioSet.audioClip.length : 0));
                } while (gameObject.activeInHierarchy && (audioSet.infiniteLoop || repeatCount < audioSet.repeats));
            }
        #endregion

        #region ENDING_SECTION
            IEnumerator DestroyItemSeq(float delay)
            {
                yield return new WaitForSeconds(delay);
                FxCompleted();
            }

            //call this method from child items to say when it`s work completed
            public void FxCompleted(bool destroy = true)
            {
                // Stopping coroutines first keeps any pending fade, particle, audio or typewriter
                // step from running after the hand-back. The manager then clears isAnimating and,
                // when destroy is true, calls FxDestroy.
                StopAllCoroutines();
                fxManager.FxCompleted(this, destroy);
            }

            public void FxDestroy()
            {
                // Does not call back into FxManager, which lets ClearFx call it while looping over
                // its list.
                StopAllCoroutines();
                Destroy(gameObject);
            }
        #endregion

        #region UTILS_SECTION
        public void SetTweenSets(List<TweenSet> tweensets)
        {
            this.tweenSets = tweenSets.ToList();
        }
        /// <summary>
        /// Returns null when no key matches, because FirstOrDefault yields a default pair whose
        /// Value is null.
        /// </summary>
        public List<TweenSet> ReturnTweenSetList(string description)
        {
            return tweenSets.FirstOrDefault(item => item.Key == description).Value; 
        }

        /// <summary>
        /// Particle tweens move particleParent, which carries the spawned particle with it. Unknown
        /// titles give null.
        /// </summary>
        Transform TitleToTransform(string uiItem)
        {
            switch(uiItem)
            {
                case "text":
                    return textMesh.transform;
                case "particle":
                    return particleParent;
                case "image":
                    return backImage.transform;
                default: return null;
            }
        }

        /// <summary>
        /// Only the first three values are read, as x, y and z; a shorter array throws
        /// IndexOutOfRangeException.
        /// </summary>
        Vector3 TweenStepParametersToVector3(float[] parameters)
        {
           return new Vector3(parameters[0], parameters[1], parameters[2]);

        }
        #endregion

        public class Factory : PlaceholderFactory<FxItem>{}

        /// <summary>
        /// One named effect, found by FxManager.Settings.ReturnFxSet through description. Each
        /// string list names the tween sets for one part, either by a TweenSet description or as an
        /// inline definition that CreateNewTweenSet parses.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public string description;
            
            public bool overrideDefaultContent;
            public bool overrideDefaultTime;
            
            public void GetDefaultTimeSettings(TimeSettings defaultTimeSettings)
            {
                timeSettings.UpdateSettings(defaultTimeSettings);
            }
            public void GetDefaultContent(Content defaultContent)
            {
                content.UpdateSettings(defaultContent);
            }

            public Content content = new Content();
            public TimeSettings timeSettings = new TimeSettings();
            public TypeWriteSettings typeWriteSettings = new TypeWriteSettings();

            public List<string> textTweenSets = new List<string>();
            public List<string> particleTweenSets = new List<string>();
            public List<string> imageTweenSets = new List<string>();

            [System.Serializable]
            public class Content
            {
                public Sprite backImage;
                public Material textMaterial;
                [TextArea]
                public string message;
                public GameObject particlePrefab;

                public void UpdateSettings(Content content)
                {
                    backImage = content.backImage;
                    textMaterial = content.textMaterial;
                    message = content.message;
                    particlePrefab = content.particlePrefab;
                    audioSets = content.audioSets.ToList();
                }
                
                public List<AudioSet> audioSets = new List<AudioSet>();
            }

            [System.Serializable]
            public class AudioSet
            {
                public AudioClip audioClip;
                public float startDelay;
                /// <summary>
                /// Compared with an integer play count. With 2.5, play continues while the count is
                /// below 2.5, giving three plays, and the count never equals 2.5, so
                /// fadeOutLastLoop has no effect.
                /// </summary>
                public float repeats;
                public float interDelay;
                public bool completeBeforeRepeat;
                public bool infiniteLoop;
                public bool fadeOutLastLoop;
                public float fadeOutStep;
            }

            /// <summary>
            /// Every show delay and totalDuration counts from the end of startDelay, because
            /// ShowFxSeq starts those coroutines after that wait. destroyDelay counts from the
            /// closing pass.
            /// </summary>
            [System.Serializable]
            public class TimeSettings
            {
                public float startDelay;
                public float showBackImageDelay;
                public float imageFadeDuration;

                public float showMessageDelay;
                public float mesageFadeDuration;

                public float showParticleDelay;
                public float playAudioClipDelay;

                public float totalDuration;
                public float destroyDelay;

                public void UpdateSettings(TimeSettings timeSettings)
                {
                    startDelay = timeSettings.startDelay;
                    showBackImageDelay = timeSettings.showBackImageDelay;
                    imageFadeDuration = timeSettings.imageFadeDuration;

                    showMessageDelay = timeSettings.showMessageDelay;
                    mesageFadeDuration = timeSettings.mesageFadeDuration;
                    
                    showParticleDelay = timeSettings.showParticleDelay;
                    playAudioClipDelay = timeSettings.playAudioClipDelay;
                    
                    totalDuration = timeSettings.totalDuration;
                    destroyDelay = timeSettings.destroyDelay;
                }
            }

            /// <summary>
            /// delay is waited before the first character; duration is divided among the characters
            /// of the message.
            /// </summary>
            [System.Serializable]
            public class TypeWriteSettings
            {
                public bool enable;
                public float delay;
                public float duration;
            }
        }
    }
}
