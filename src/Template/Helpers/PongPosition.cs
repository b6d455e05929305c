/*
 * Moves a target transform back and forth along x, y or both. Each frame a counter is advanced and
 * passed through PingPong to get a 0–1–0 factor. That factor blends between the start coordinate
 * and settings.range. The start position is captured in Awake and restored on every enable. The
 * StateManager, injected by Zenject, limits motion to the listed game states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    public class PongPosition : MonoBehaviour
    {
        public Settings  settings = new Settings();
        public Transform targetTransform;
        public Vector3   startPoint;
        private float    pongValue;

        private StateManager stateManager;
        
        [Inject]
        public void Construct(StateManager stateManager) {
            this.stateManager = stateManager;
        }
        
        private void Awake() {
            // Awake runs before the first OnEnable, so the restore below always has a captured
            // value.
            startPoint = targetTransform.localPosition;
        }

        private void OnEnable() {
            // The counter is not reset here, so the swing resumes at its previous phase from the
            // restored position.
            targetTransform.localPosition = startPoint;
            if (settings.debugOn)
                Debug.Log(startPoint);
        }

        private void Update() {
            if (settings.enabled && targetTransform.gameObject.activeInHierarchy && settings.activeGameStates.Contains(stateManager.gameState)) {
                // incement is added per frame, not per second. At 0.01 and 60 fps, a half swing
                // from start to range takes 100 frames, about 1.7 s.
                pongValue += settings.incement;

                targetTransform.localPosition = CalculateTargetPoint(CalcFinalValue());
            }
        }

        /// <summary>
        /// Axes not driven, and the depth, keep the target's current value.
        /// </summary>
        private Vector3 CalculateTargetPoint(float finalValue) {
            return new Vector3(settings.orientation == Orientation.horizontal ||
                               settings.orientation == Orientation.both
                                   ? finalValue
                                   : targetTransform.localPosition.x,
                               settings.orientation == Orientation.vertical ||
                               settings.orientation == Orientation.both
                                   ? finalValue
                                   : targetTransform.localPosition.y,
                               targetTransform.localPosition.z);
        }

        private float CalcFinalValue() {
            // range is an absolute coordinate, not an offset. Example with start x 2 and range 5:
            // counter 0.25 gives 2.75, counter 1.5 gives a factor of 0.5 and so 3.5, and counter 2
            // gives 2.
            return Mathf.Lerp(StartPointValue(), settings.range, Mathf.PingPong(pongValue, 1));
        }

        private float StartPointValue() {
            // For both axes, the x start serves as the start for both.
            if (settings.orientation == Orientation.horizontal || settings.orientation == Orientation.both)
                return startPoint.x;
            if (settings.orientation == Orientation.vertical || settings.orientation == Orientation.both)
                return startPoint.y;
            // Any other orientation value starts from 0.
            return 0;
        }
        
        [Serializable]
        public class Settings
        {
            public bool                    enabled = true;
            public bool                    debugOn;
            public float                   range;
            public float                   incement;
            public Orientation             orientation;
            public List<GameState> activeGameStates = new List<GameState>();
        }
    }
}
