/*
 * Destroys its own GameObject at the single lifecycle step selected by flowStep, using Zenject
 * construction or a Unity callback as the trigger. Each entry point routes to DestroyGameObject,
 * which acts only when enable is set and the object is active in the hierarchy.
 */
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    ///     Destroy the gameobject. 
    /// </summary>
    public class DestroyOn : MonoBehaviour
    {
        public bool enable;
        /// <summary>
        /// Seconds passed to Destroy before the object is removed. For example, 2 removes it two
        /// seconds after the trigger step.
        /// </summary>
        public float delay;

        public FlowStep flowStep;

        [Inject]
        public void Construct()
        {
            if (flowStep == FlowStep.Construct)
                DestroyGameObject();
        }

        void Awake()
        {
            if (flowStep == FlowStep.Awake)
                DestroyGameObject();
        }

        void Start()
        {
            if (flowStep == FlowStep.Start)
                DestroyGameObject();
        }

        void OnEnable()
        {
            if (flowStep == FlowStep.OnEnable)
                DestroyGameObject();
        }

        void OnDisable()
        {
            if (flowStep == FlowStep.OnDisable)
                DestroyGameObject();
        }

        void OnDestroy()
        {
            if (flowStep == FlowStep.OnDestroy)
                DestroyGameObject();
        }

        void DestroyGameObject()
        {
            // Both conditions must hold. An object that is inactive in the hierarchy is left alone
            // even when enable is true.
            if (gameObject.activeInHierarchy && enable)
                Destroy(gameObject, delay);
        }
    }
}
