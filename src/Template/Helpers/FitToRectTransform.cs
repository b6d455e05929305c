/*
 * Copies otherRectTransform's sizeDelta onto rectTransform once when Zenject injects this
 * component, and again on every FixedUpdate while updateOn is set.
 */
using System;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    public class FitToRectTransform : MonoBehaviour
    {
        #region Setup

        public RectTransform rectTransform;
        public RectTransform otherRectTransform;
        public bool updateOn;

        #endregion

        public Settings settings = new Settings();

        [Inject]
        public void Construct()
        {
            // Runs at injection time, so both transforms must already be assigned in the
            // inspector.
            UpdateFit();
        }

        #region Runtime

        /// <summary>
        /// Runs at the physics rate, not once per rendered frame.
        /// </summary>
        private void FixedUpdate()
        {
            if (updateOn)
            {
                UpdateFit();
            }
        }

        #endregion
        public void UpdateFit()
        {
            // sizeDelta is the size relative to the anchors, so both rects end up the same size
            // only when their anchors match.
            rectTransform.sizeDelta = otherRectTransform.sizeDelta;
        }

        #region Main Methods

        private void CheckReferences()
        {
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }
        }

        #endregion

        #region Settings Member that can be overridden uin inspector by other classes

        [Serializable]
        public class Settings
        {
           
        }

        #endregion
    }
}
