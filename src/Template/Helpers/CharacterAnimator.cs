/*
 * Drives an Animator from a queue of trigger events. Each frame, while enabled and in an active
 * game state, it reads the name of the clip playing on layer 0. Only while that clip is the idle
 * clip does it dequeue the next event and fire its trigger, or, with idle animations on, wait a
 * random delay and enqueue a weighted random idle trigger. PlayTriggerAnimationEvent drops the
 * queue and fires at once. Events carry a repeat count that CheckTriggerRepeat lowers on each
 * call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Template.Helpers;

namespace Template.Helpers
{
    /// <summary>
    /// Controlls off main animator with animation queue, idle animations, etc.
    /// </summary>
    public class CharacterAnimator : MonoBehaviour
    {
        #region variables

        [System.Serializable]
        public class Settings
        {
            public bool debugOn;

            public bool enable;
            public float baseSpeed;
            public string idleAnimationName;

            public List<GameState> activeGameStates;

            public bool useIdleAnimations;
            public float minAnimationDelay;
            public float maxAnimationDelay;

            public List<IdleAnimationEvent> idleAnimations;

            public Settings()
            {
                baseSpeed = 1f;
                idleAnimationName = "";
                // By default the animator only runs in the inGame state.
                activeGameStates = new List<GameState>() { GameState.inGame };
                idleAnimations = new List<IdleAnimationEvent>();
            }
        }

        [System.Serializable]
        public class IdleAnimationEvent
        {
            public string trigger;
            /// <summary>
            /// One weight per idle animation, in list order. They must sum to exactly 100, or
            /// RandomOptionPercentage throws when an idle animation is picked.
            /// </summary>
            public int percentage;
        }

        public Animator animator;
        public bool liveUpdateSettings;
        /// <summary>
        /// FIFO of pending events. At most one is taken per frame, and only while the idle clip is
        /// playing.
        /// </summary>
        public Queue<TriggerAnimationEvent> animationEvents = new Queue<TriggerAnimationEvent>();
        public TriggerAnimationEvent currentAnimationEvent;
        public Settings settings = new Settings();
        public string activeTrigger;
        private float idleTimer = 0;
        /// <summary>
        /// Both idle timers start at 0, so the first idle frame passes the check at once and
        /// enqueues an idle animation right away.
        /// </summary>
        private float idleCoolDown = 0;

        #endregion
        //------ DEPENDENCIES ------//
        private StateManager stateManager;
        [Inject]
        public void Construct(StateManager stateManager)
        {
            this.stateManager = stateManager;
        }

        private void Awake()
        {
            CheckReferences();
        }

        private void Update()
        {
            if (animator != null && settings.enable && settings.activeGameStates.Contains(stateManager.gameState))
            {
                CheckAnimatorSpeed();

                // Layer 0 must be playing a clip, because element 0 of the clip info array is
                // read. activeTrigger holds that clip's name, not a trigger name.
                activeTrigger = animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;

                // Queued events wait here until the previous animation has returned to the idle
                // clip, so each one plays out before the next is fired.
                if(activeTrigger == settings.idleAnimationName)
                {
                    if (animationEvents.Any())
                    {
                        DequeueAnimation();
                        // On a frame that dequeues an event, the idle timer does not advance.
                        return;
                    }

                    if (settings.useIdleAnimations)
                    {
                        CheckIdleAnimations();
                    } 
                }
            }
        }

        private void Start()
        {
            ClearAnimation();//point for opposite animation to idle
        }

        public void ClearAnimation()
        {
            currentAnimationEvent = null;
            activeTrigger = "";
            // idleCoolDown is left as it is, so after a clear the same delay is waited again from
            // zero.
            idleTimer = 0;
        }

        private void CheckAnimatorSpeed()
        {
            if (liveUpdateSettings)
                animator.speed = settings.baseSpeed;
        }

        private void DequeueAnimation()
        {
            currentAnimationEvent = animationEvents.Dequeue();

            if (settings.debugOn)
                Debug.Log("Dequeue animation: " + currentAnimationEvent.trigger);

            CheckTriggerRepeat();
        }

        private void CheckIdleAnimations()
        {
            idleTimer += Time.deltaTime;
            if (idleTimer >= idleCoolDown)
            {
                AddIdleAnimation();

                // A new delay is drawn after each idle enqueue. With a minimum of 3 and a maximum
                // of 6, the next idle trigger comes 3 to 6 seconds of idle-clip time later.
                idleCoolDown = Random.Range(settings.minAnimationDelay, settings.maxAnimationDelay);
                idleTimer = 0;
            }
        }

        private void AddIdleAnimation()
        {
            // The weights are taken in list order, so percentages[i] belongs to idleAnimations[i].
            // The chosen trigger is enqueued with one repeat, so it fires once when dequeued.
            int[] percentages = settings.idleAnimations.Select(item => item.percentage).ToArray();
            IdleAnimationEvent idleAnimation = ListExtensions.RandomOptionPercentage(settings.idleAnimations, percentages);
            AddTriggerAnimationEvent(new TriggerAnimationEvent(idleAnimation.trigger, 1));
        }

        public void AddTriggerAnimationEvent(TriggerAnimationEvent triggerAnimationEvent)
        {
            if(settings.debugOn)
                Debug.Log("Enqueue animation: " + triggerAnimationEvent.trigger);

            animationEvents.Enqueue(triggerAnimationEvent);
        }

        public void PlayTriggerAnimationEvent(TriggerAnimationEvent triggerAnimationEvent)
        {
            if (settings.debugOn)
                Debug.Log("Play animation: " + triggerAnimationEvent.trigger);

            // Unlike AddTriggerAnimationEvent, this discards every pending event and fires without
            // waiting for the idle clip.
            animationEvents.Clear();
            currentAnimationEvent = triggerAnimationEvent;
            CheckTriggerRepeat();
        }

        public void CheckTriggerRepeat()
        {
            if(currentAnimationEvent != null)
            {
                // Post-decrement compares the old count and then lowers it. repeats 2 fires and
                // leaves 1. repeats 0 does not fire, leaves -1 and clears the current event.
                if (currentAnimationEvent.repeats-- > 0)
                {
                    SetAnimatorTrigger(currentAnimationEvent.trigger);
                }
                else
                {
                    ClearAnimation();
                }
            }
        }

        public void SetAnimatorTrigger(string parameter)
        {
            if (animator != null)
            {
                animator.SetTrigger(parameter);

                if (settings.debugOn)
                    Debug.Log("Set animator trigger: " + parameter);
            }
        }

        public void SetAnimatorBoolValue(string parameter, bool value)
        {
            if (animator != null)
            {
                animator.SetBool(parameter, value);
            }
        }

        public void SetAnimatorFloatValue(string parameter, float value)
        {
            if (animator != null)
            {
                animator.SetFloat(parameter, value);
            }
        }

        public void SetAnimatorIntegerValue(string parameter, int value)
        {
            if (animator != null)
            {
                animator.SetInteger(parameter, value);
            }
        }

        #region SetupMethods

        private void CheckReferences()
        {
            // GetComponentInChildren also checks this GameObject itself before its children.
            if (animator == null) { animator = GetComponentInChildren<Animator>(); }
        }

        #endregion
    }

    /// <summary>
    /// A trigger name with a remaining repeat count. CheckTriggerRepeat lowers the count on the
    /// instance itself, so an instance that is passed in again starts from the lowered count.
    /// </summary>
    [System.Serializable]
    public class TriggerAnimationEvent
    {
        public string trigger;
        public int repeats;

        public TriggerAnimationEvent() { }

        public TriggerAnimationEvent(string trigger, int repeats)
        {
            this.trigger = trigger;
            this.repeats = repeats;
        }
    }
}
