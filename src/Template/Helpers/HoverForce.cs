/*
 * Gives a Rigidbody2D a random impulse at intervals while active and while the StateManager
 * reports in-game. A frame-time counter rises until it passes coolDown, then one impulse is
 * applied and the counter resets.
 */
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Template.Helpers
{
    public class HoverForce : MonoBehaviour
    {
        public Rigidbody2D rigidBody;
        public bool        active;
        public float       radius;
        public float       hoverSpeed;
        public float       coolDown;
        private float      coolDownCounter;
        private Vector2    targetPoint;

        private StateManager stateManager;
        
        [Inject]
        public void Construct(StateManager stateManager) {
            this.stateManager = stateManager;
        }
        
        private void Awake() {
            CheckReferences();
        }

        private void OnEnable() {
            // Resets the counter, so a re-enabled object waits a full cooldown before its first
            // push.
            TargetNewPoint();
        }

        private void Update() {
            if (active && stateManager.InGame()) {
                // The comparison is strict. With coolDown 0, one frame only adds time and the next
                // pushes, so impulses land every other frame.
                if (coolDownCounter > coolDown) {
                    AddForce();
                    coolDownCounter = 0;
                }
                else
                    coolDownCounter += Time.deltaTime;
            }
        }

        private void AddForce() {
            // The direction is random, and radius caps the impulse size.
            rigidBody.AddForce(Random.insideUnitCircle * radius, ForceMode2D.Impulse);
        }

        private void MoveToPoint() {
            transform.position = Vector3.Lerp(transform.position, targetPoint, Time.deltaTime * hoverSpeed);
            coolDownCounter    += Time.deltaTime;
        }

        private void TargetNewPoint() {
            coolDownCounter = 0;
            targetPoint     = (Vector2) transform.position + Random.insideUnitCircle * radius;
        }

        private void CheckReferences() {
            // Falls back to a Rigidbody2D on the same object.
            if (rigidBody == null)
                rigidBody = GetComponent<Rigidbody2D>();
        }
    }
}
