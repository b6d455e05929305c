/*
 * Spins the object around z in FixedUpdate while enabled and in the listed game states. In
 * continuous mode it turns by baseTurnSpeed degrees per second. Otherwise it waits for a cooldown,
 * then applies one rotation step with a random speed and, if randomSide is set, a random sign, and
 * starts the wait again. The StateManager is injected by Zenject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Template.Helpers
{
    public class Rotary : MonoBehaviour
    {
        
        public Settings settings = new Settings();
        /// <summary>
        /// Drawn once in Start, so every wait in stepped mode has the same length.
        /// </summary>
        public float    nextCooldown;
        private float   coolDownCounter;
        private StateManager stateManager;

        [Inject]
        public void Construct(StateManager stateManager) {
            this.stateManager = stateManager;
        }
        
        public void Init(Settings settings) {
            this.settings = settings;
        }

        /// <summary>
        /// Passing false changes nothing, so this only ever switches rotation on.
        /// </summary>
        public void Activate(bool enable) {
            if(enable)
                settings.enabled = true;
        }

        private void Start() {
            nextCooldown   = settings.RandomCoolDown();
        }

        private void FixedUpdate() {
            if (gameObject.activeInHierarchy && settings.enabled &&
                settings.activeGameStates.Contains(stateManager.gameState)) {
                if (settings.continuesRotation) {
                    // Inside FixedUpdate, Time.deltaTime returns the fixed step. With speed 90,
                    // each second of steps adds up to 90 degrees.
                    transform.Rotate(new Vector3(0, 0, Time.deltaTime * settings.baseTurnSpeed));
                }
                else
                {
                    if (coolDownCounter < nextCooldown) {
                        coolDownCounter += Time.deltaTime;
                    }
                    else {
                        coolDownCounter = 0;
                        // The step angle scales with Time.time, so later steps turn further. For
                        // example, at 10 s with speed 0.3 the step is 3 degrees.
                        transform.Rotate(new Vector3(0, 0,
                                                     Time.time *
                                                     settings.RandomSpeed() * (settings.randomSide ? (Tools.RandomBool(false) ? 1 : -1) : 1)));
                    }
                }
            }
        }
        
        public class Factory : PlaceholderFactory<Rotary>
        {
        }

        [Serializable]
        public class Settings
        {
            public bool continuesRotation;
            public bool randomSide;
            public bool enabled = true;
            public float baseTurnSpeed = 1.0f;
            [Range(0f, 10f)]
            public float speedMin = 0.1f;
            [Range(0f, 20f)]
            public float speedMax = 0.5f;
            [Range(0f, 10f)]
            public float coolDownMin = 1f;
            [Range(0f, 100f)]
            public float coolDownMax = 2f;
            public List<GameState> activeGameStates = new List<GameState>();

            public float RandomSpeed() {
                return Random.Range(speedMin, speedMax);
            }

            public float RandomCoolDown() {
                return Random.Range(coolDownMin, coolDownMax);
            }
        }
    }
}
