/*
 * Destroys the children of a parent transform when enable is set, at the one lifecycle step chosen
 * by flowStep: Zenject construction, Awake, Start, OnEnable, OnDisable or OnDestroy. Every entry
 * point goes through SetState, which checks enable before calling Clear. Construct also resolves
 * the parent, falling back to this object's own transform. Clear uses the inspector list when it
 * has entries, otherwise rebuilds it from the parent, and empties it afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    ///     Clear/ Destroy children of the parent transform. 
    /// </summary>
    public class ClearChildren : MonoBehaviour
    {
        public bool enable;

        public Transform parentTransform;

        /// <summary>
        /// Optional preset list. When it is empty, Clear fills it from parentTransform instead.
        /// </summary>
        public List<Transform> children = new List<Transform>();

        public FlowStep flowStep;

        [Inject]
        public void Construct()
        {
            // Resolves the parent before a Construct-step Clear might need it.
            CheckReferences();

            if (flowStep == FlowStep.Construct)
                SetState();
        }
        void SetState()
        {
            if (enable)
                Clear();
        }

        public void Clear()
        {
            // Only an empty list is rebuilt from the parent. A list with entries is destroyed as
            // given, even if the parent has other children.
            if (children.Any() == false)
                children = Tools.ChildList(parentTransform);

            // Null entries are skipped. Unity reports destroyed objects as null, so a stale
            // reference is not destroyed twice.
            foreach (Transform t in children)
                if (t != null)
                    Destroy(t.gameObject);

            // Emptying the list makes the next Clear rebuild it from the parent's current children
            // instead of reusing old references.
            children.Clear();
        }

        void Awake()
        {
            if (flowStep == FlowStep.Awake)
                SetState();
        }

        void Start()
        {
            if (flowStep == FlowStep.Start)
                SetState();
        }

        void OnEnable()
        {
            if (flowStep == FlowStep.OnEnable)
                SetState();
        }

        void OnDisable()
        {
            if (flowStep == FlowStep.OnDisable)
                SetState();
        }

        void OnDestroy()
        {
            if (flowStep == FlowStep.OnDestroy)
                SetState();
        }

        /// <summary>
        /// Only fills an unset parent, so one assigned in the inspector is kept.
        /// </summary>
        void CheckReferences()
        {
            if (parentTransform == null)
                parentTransform = transform;
        }
    }
}
