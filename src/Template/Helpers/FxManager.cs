/*
 * Looks up a named effect set and creates an FxItem through the Zenject factory. It configures the
 * item with default content, timing and resolved tween sets, then tracks it in fxItems until the
 * item reports back through FxCompleted. isAnimating allows one effect at a time: PlayFx sets it,
 * and only FxCompleted or ClearFx clears it. Tween sets come from the inspector list by name or
 * from inline strings that CreateNewTweenSet parses. Each resolved set is a copy, so the steps
 * FxItem consumes leave the configured lists intact.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UniRx;
using Zenject;

namespace Template.Helpers
{
    public class FxManager : MonoBehaviour
    {
        [HideInInspector] public List<FxItem> fxItems = new List<FxItem>();
        public Settings settings = new Settings();

        public Transform itemParent;

        Action tweening;
        AudioManager audioManager;
        FxItem.Factory fxItemFactory;

        [Inject]
        public void Construct(Settings settings, AudioManager audioManager, FxItem.Factory fxItemFactory)
        {
            this.settings = settings;
            this.audioManager = audioManager;
            this.fxItemFactory = fxItemFactory;
        }
        
        void Awake()
        {
            CheckReferences();
        }
        
        #region MAIN_ACTIONS
        public bool isAnimating;

        /// <summary>
        /// A request made while another effect runs is logged and dropped, not queued. The flag is
        /// set before fxStartDelay passes, so requests during that wait are dropped too. The
        /// coroutine runs on UniRx's MainThreadDispatcher, not on this component.
        /// </summary>
        public void PlayFx(string description)
        {
            var fxItemSettings = settings.ReturnFxSet(description);
            if (fxItemSettings != null) 
            {
                if (!isAnimating) 
                { 
                    isAnimating = true;
                    MainThreadDispatcher.StartCoroutine(PlayComboSeq(settings.fxStartDelay, fxItemSettings));
                }
                else { Debug.Log($"Fx currently animating, cannot play FxSet {description}"); }
            }
            else { Debug.LogWarning($"FxSet: {description} not found"); }

        }
        IEnumerator PlayComboSeq(float delay, FxItem.Settings fxItemSettings)
        {
            yield return new WaitForSeconds(delay);
            // Order matters: Init fills in the defaults before ShowFx reads them, and Clear resets
            // the prefab's text and image before the opening pass. Scale is sizeModifier on every
            // axis.
            var fxItem = fxItemFactory.Create();
            fxItems.Add(fxItem);
            fxItem.transform.SetParent(itemParent);
            fxItem.transform.localScale = Vector3.one * settings.sizeModifier;
            fxItem.transform.localPosition = Vector3.zero;
            fxItem.Init(this, fxItemSettings, settings.defaultItemContent, settings.defaultItemTimerSettings);
            fxItem.SetTweenSets(settings.ReturnTweenSetList(fxItemSettings.textTweenSets), settings.ReturnTweenSetList(fxItemSettings.particleTweenSets), settings.ReturnTweenSetList(fxItemSettings.imageTweenSets));
            fxItem.Clear();
            fxItem.ShowFx();
        }

        // call this method from child scripts to say FX completed
        public void FxCompleted(FxItem fxItem, bool destroy = true)
        {
            // With destroy false, the item is untracked and the flag released, but its GameObject
            // stays alive.
            if(fxItems.Contains(fxItem)) fxItems.Remove(fxItem);
            isAnimating = false;
            if (destroy) fxItem.FxDestroy();
        }

        public void ClearFx()

        {
            // FxDestroy does not call back into FxCompleted, so the list does not change during
            // this loop. Unity's null check also skips items that were already destroyed.
            foreach (var fxItem in fxItems)
            {
                if (fxItem != null) fxItem.FxDestroy();
            }
            fxItems.Clear();
            isAnimating = false;
        }
        
        public void StopAudioFx(bool fadeOutSource = false, float fadeOutStep = 3)
        {
            // Does nothing while effect sounds are off. Otherwise it fades the AudioManager's
            // effect source out with fadeOutStep, or stops it at once.
            if (!audioManager.soundSettings.effectsOn) return;
            
            if (fadeOutSource)
            {
                audioManager.FadeSource(0, fadeOutStep, audioManager.effectSource, Fade.Out, AudioControl.Stop);
            }
            else
            {
                audioManager.effectSource.Stop();
            }
        }
        #endregion

        void CheckReferences()
        {
            // Without an assigned parent, new items go under this manager's own transform.
            if (itemParent == null) itemParent = transform; 
        }
        
        #region SETTINGS
            [System.Serializable]
            public class Settings
            {
                public bool debugOn;

                public GameObject fxPrefab;
                public float fxStartDelay;
                public float sizeModifier;
                public FxItem.Settings.Content defaultItemContent = new FxItem.Settings.Content();
                public FxItem.Settings.TimeSettings defaultItemTimerSettings = new FxItem.Settings.TimeSettings();
                public List<FxItem.Settings> fxSets = new List<FxItem.Settings>();
                public List<TweenSet> tweenSets = new List<TweenSet>();
                /// <summary>
                /// Inline tween definitions are parts joined by newTweenSetSeparator, and the first
                /// part must equal newTweenStartString.
                /// </summary>
                public string newTweenStartString;
                public char newTweenSetSeparator;

                public FxItem.Settings ReturnFxSet(string description)
                {
                    return fxSets.FirstOrDefault(set => set.description == description);    
                }

                public TweenSet ReturnTweenSet(string description)
                {
                    return tweenSets.FirstOrDefault(set => set.description == description);    
                }

                /// <summary>
                /// For each non-empty name, it first copies the configured TweenSet with that
                /// description. If there is none, or it has no steps, the name is parsed as an
                /// inline definition. If that fails too, a warning is logged and the name is
                /// skipped.
                /// </summary>
                public List<TweenSet> ReturnTweenSetList(List<string> descriptions)
                {
                    List<TweenSet> returnTweenSets = new List<TweenSet>();

                    foreach (var item in descriptions)
                    {
                        if (!Tools.IsNullOrEmpty(item)) 
                        {
                            var tweenSet = new TweenSet(ReturnTweenSet(item));
                            if (tweenSet.steps.Any()) returnTweenSets.Add(tweenSet);
                            else {
                                tweenSet = CreateNewTweenSet(item);
                                if (tweenSet != null) returnTweenSets.Add(tweenSet);   
                                else Debug.LogWarning($"TweenSet {item} missing");
                            }
                        }
                    }    
                    
                    return returnTweenSets;
                }

                public List<TweenSet> CreateTweenSetList(string description)
                {
                    List<TweenSet> returnTweenSets = new List<TweenSet>();

                    // Checks the literal prefix "new". When the parse fails, an empty list is
                    // returned after a warning; only names without the prefix return null.
                    if (description.StartsWith("new"))
                    {
                        var tweenSet = new TweenSet(CreateNewTweenSet(description));
                        if (tweenSet.steps.Any()) returnTweenSets.Add(tweenSet);   
                        else Debug.LogWarning($"Cannot create new TweenSet: {description}");
                        
                        return returnTweenSets;
                    }
                    return null;

                }

                /// <summary>
                /// Part 1 is the step description and also the set's description, part 2 is the
                /// duration, and every later part is a parameter. Example with separator '_' and
                /// start "new": "new_scale_0.5_1.2_1.2_1" gives a set "scale" with one 0.5 s step
                /// scaling to (1.2, 1.2, 1). A non-numeric part makes float.Parse throw.
                /// </summary>
                public TweenSet CreateNewTweenSet(string description)
                {
                    string[] descriptionSplit = description.Split(newTweenSetSeparator);
                    if (descriptionSplit.Any() && descriptionSplit[0] == newTweenStartString)
                    {
                        int length = descriptionSplit.Length - 3;
                        float[] parameters = new float[length];
                        for (int i = 0; i < length; i++)
                        {
                            // Numbers are read with the invariant culture, so the decimal separator
                            // is always a point, whatever the device's culture.
                            parameters[i] = float.Parse(descriptionSplit[3 + i], CultureInfo.InvariantCulture);
                        }
                        return new TweenSet(descriptionSplit[1], new List<TweenStep>{new TweenStep(descriptionSplit[1], float.Parse(descriptionSplit[2], CultureInfo.InvariantCulture), parameters)});
                    }
                    Debug.LogWarning($"Cannot create new tweenSet: {description}");
                    return null;
                }                
            }
        #endregion
    }

    #region TweenSet
    [System.Serializable]
    public class TweenSet
    {
        public string description;
        public List<TweenStep> steps = new List<TweenStep>();

        public TweenSet() {}

        /// <summary>
        /// A null source gives an empty set. The step list is copied, but the TweenStep objects
        /// stay shared.
        /// </summary>
        public TweenSet(TweenSet tweenSet)
        {
            if (tweenSet != null) 
            {
                description = tweenSet.description;
                steps = tweenSet.steps.ToList();
            }
        }

        public TweenSet(string description, List<TweenStep> steps)
        {
            this.description = description;
            this.steps = steps.ToList();
        }
    }

    /// <summary>
    /// description picks the action in FxItem.PlayTweenStep, and parameters are read as x, y, z.
    /// </summary>
    [System.Serializable]
    public class TweenStep
    {
        public string description;
        public float duration;
        public float[] parameters;

        public TweenStep(){}
        public TweenStep(string description, float duration, float[] parameters)
        {
            this.description = description;
            this.duration = duration;
            this.parameters = parameters;
        }
    }
    #endregion
}
