/*
 * Snaps this object's world position to targetTransform's position at each lifecycle step listed
 * in flowSteps, including Zenject construction. Several steps can be listed, and each listed step
 * copies the position once instead of following the target.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    ///     Places object to the targetTransform position. 
    /// </summary>
    public class SetPosition : MonoBehaviour
    {
        /// <summary>
        /// An empty list means the position is only set through explicit calls to SetPoint.
        /// </summary>
        public List<FlowStep> flowSteps     = new List<FlowStep>();
        public Transform targetTransform;

        [Inject]
        void Construct()
        {
            if (flowSteps.Contains(FlowStep.Construct))
                SetPoint();
        }

        void Awake()
        {
            if (flowSteps.Contains(FlowStep.Awake))
                SetPoint();
        }

        void Start()
        {
            if (flowSteps.Contains(FlowStep.Start))
                SetPoint();
        }

        void OnEnable()
        {
            if (flowSteps.Contains(FlowStep.OnEnable))
                SetPoint();
        }

        void OnDisable()
        {
            if (flowSteps.Contains(FlowStep.OnDisable))
                SetPoint();
        }

        void OnDestroy()
        {
            if (flowSteps.Contains(FlowStep.OnDestroy))
                SetPoint();
        }

        /// <summary>
        /// Without a target, nothing moves. Only position is copied, not rotation or scale.
        /// </summary>
        public void SetPoint()
        {
            if (targetTransform != null)
                transform.position  = targetTransform.position;
        }
    }
}
