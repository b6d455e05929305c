/*
 * Makes a face Image blink while blinking is enabled and the state manager's game state is in
 * activeGameStates. Update counts up to a random cooldown, shows blinkSprite for blinkDuration
 * seconds, then restores the sprite captured in Init and draws a new cooldown. Update reads
 * stateManager, which only Construct sets, so injection must happen before the first Update.
 * OnEnable puts the starting sprite back and restarts both timers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    public class AnimCharFace : MonoBehaviour
    {
        public Settings settings = new Settings();
        [System.Serializable]
        public class Settings
        {
            public bool enabled;
            public Sprite blinkSprite;
            [Range(0, 10)] public float blinkDuration = .2f;
            [Range(0, 10)] public float coolDownMin = 1f;
            /// <summary>
            /// Both bounds go to the float Random.Range, so values of 1 and 2 give a pause of 1 to
            /// 2 seconds between blinks.
            /// </summary>
            [Range(0, 100)] public float coolDownMax = 2f;

            public List<GameState> activeGameStates = new List<GameState>();

        }

        public Image faceImage;
        public bool blinking = false;
        public float blinkCounter = 0f;
        public float coolDownCounter = 0f;
        public float nextCooldown = 0f;

        /// <summary>
        /// Holds the open-eyes sprite, read from faceImage when the object is injected.
        /// SetBlink(false) writes it back, so it must be captured before any blink.
        /// </summary>
        private Sprite startingSprite;

        //------ DEPENDENCIES ------//
        private StateManager stateManager;
        [Inject]
        public void Construct(StateManager stateManager)
        {
            this.stateManager = stateManager;
            Init();
        }

        private void Init()
        {
            startingSprite = faceImage.sprite;
        }
        public void Activate(bool enable)
        {
            settings.enabled = enable;
        }

        private void OnEnable()
        {
            // A blink cut off by disabling is ended, so the face opens its eyes again.
            if (blinking) SetBlink(false);
            ResetBlink();
            ResetCooldown();
        }

        private void ResetBlink()
        {
            blinking = false;
            blinkCounter = 0;
        }

        private void ResetCooldown()
        {
            coolDownCounter = 0;
            nextCooldown = ReturnRandomCooldown();
        }

        private void Update()
        {
            // Outside the listed states the counters stay where they are. A blink that is under
            // way keeps the closed sprite until a listed state returns.
            if (settings.enabled && settings.activeGameStates.Contains(stateManager.gameState))
            {
                CheckBlink();
            }
        }

        private void CheckBlink()
        {
            // For example, with a cooldown of 1.5 each frame adds deltaTime until the counter
            // reaches 1.5. With blinkDuration 0.2 the closed sprite is set each frame until
            // blinkCounter reaches 0.2. The next frame reopens the eyes and resets both timers.
            if(coolDownCounter < nextCooldown)
            {
                coolDownCounter += Time.deltaTime;
            }
            else
            {
                if(blinkCounter < settings.blinkDuration)
                {
                    SetBlink(true);
                    blinkCounter += Time.deltaTime;
                }
                else
                {
                    SetBlink(false);
                    ResetBlink();
                    ResetCooldown();
                }
            }
        }

        private void SetBlink(bool enable)
        {
            faceImage.sprite = enable ? settings.blinkSprite : startingSprite;
        }

        public float ReturnRandomCooldown()
        {
            return Random.Range(settings.coolDownMin, settings.coolDownMax);
        }

        // SETUP
        private void CheckReferences()
        {
            if (faceImage != null)
            {
                faceImage = GetComponent<Image>();
            }
        }
    }
}
