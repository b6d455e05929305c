/*
 * Drifts the object around the local position it had at Start. Each cycle picks a random point
 * within a random radius and eases toward it until a cooldown runs out. Then a new point is chosen
 * and the counter restarts. Motion runs only in the listed game states. After Activate(false), the
 * object eases toward local origin instead and keeps doing so until reactivated. The StateManager
 * comes from Zenject injection and must be present before Update runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using Random = UnityEngine.Random;

namespace Template.Helpers
{
    public class HoverBubble : MonoBehaviour
    {
        public Settings settings = new Settings();
        /// <summary>
        /// Drawn once in Start and reused for every cycle, because picking a new target does not
        /// redraw it.
        /// </summary>
        public float    nextCooldown;
        private float   coolDownCounter;
        private Vector2 startPoint;
        private Vector2 targetPoint;

        /// <summary>
        /// Set by Activate(false); it keeps Update running while settings.enabled is off.
        /// </summary>
        private bool         returnToStart;
        private StateManager stateManager;

        [Inject]
        public void Construct(StateManager stateManager) {
            this.stateManager = stateManager;
        }

        public void Init(Settings settings) {
            this.settings = settings;
        }

        /// <summary>
        /// Turning it off does not stop it at once; the return path runs while it is off and eases
        /// it back toward local origin.
        /// </summary>
        public void Activate(bool enable) {
            settings.enabled = enable;
            returnToStart    = !enable;
        }

        private void Start() {
            // Taken as a Vector2, so later targets drop the depth.
            startPoint     = transform.localPosition;
            TargetNewRandomPoint();
            nextCooldown   = settings.RandomCoolDown();
        }

        private void Update() {
            // An empty activeGameStates list means the object never moves.
            if ((settings.enabled || returnToStart) && settings.activeGameStates.Contains(stateManager.gameState)) {
                // The cooldown also runs on the return path. When it expires, a new target is
                // picked, but returnToStart still decides which way the object moves.
                if (coolDownCounter < nextCooldown) {
                    if (returnToStart)
                        MoveToStartPoint();
                    else
                        MoveToTargetPoint();
                }
                else
                    TargetNewRandomPoint();
            }
        }

        private void MoveToTargetPoint() {
            // Lerp clamps t to 0–1 and covers that fraction of the remaining distance each frame,
            // e.g. at 60 fps with speed 0.3, t ≈ 0.005. The speed is re-rolled each frame, and
            // because the target is a Vector2, z eases toward 0.
            transform.localPosition = Vector3.Lerp(transform.localPosition, targetPoint,
                                                   Time.deltaTime * settings.RandomSpeed());
            coolDownCounter += Time.deltaTime;
        }

        private void MoveToStartPoint() {
            transform.localPosition = Vector3.Lerp(transform.localPosition, Vector2.zero,
                                                   Time.deltaTime * settings.moveToStartSpeed);
            coolDownCounter += Time.deltaTime;
        }

        private void TargetNewRandomPoint() {
            coolDownCounter = 0;
            // Example: with radius 1–2, the target lies within a disc of up to the drawn radius
            // around startPoint.
            targetPoint     = startPoint + Random.insideUnitCircle * settings.RandomRadius();
        }
        
        /// <summary>
        /// Lets Zenject create instances with their dependencies injected.
        /// </summary>
        public class Factory : PlaceholderFactory<HoverBubble>
        {
        }

        [Serializable]
        public class Settings
        {
            public bool                     enabled = true;
            [Range(0f, 1000f)]
            public float                    radiusMin = 1f;
            [Range(0f, 1000f)]
            public float                    radiusMax = 2f;
            [Range(0f, 10f)]
            public float                    hoverSpeedMin = 0.1f;
            [Range(0f, 20f)]
            public float                    hoverSpeedMax = 0.5f;
            [Range(0f, 10f)]
            public float                    coolDownMin = 1f;
            [Range(0f, 100f)]
            public float                    coolDownMax = 2f;
            [Range(0f, 20f)]
            public float                    moveToStartSpeed = 10f;
            /// <summary>
            /// Each Update compares the current game state against this list.
            /// </summary>
            public List<GameState> activeGameStates = new List<GameState>();

            public float RandomRadius() {
                return Random.Range(radiusMin, radiusMax);
            }

            public float RandomSpeed() {
                return Random.Range(hoverSpeedMin, hoverSpeedMax);
            }

            public float RandomCoolDown() {
                return Random.Range(coolDownMin, coolDownMax);
            }
        }
    }
}
