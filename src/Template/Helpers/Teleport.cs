/*
 * Moves an object carrying detectionTag that enters this trigger to a destination along one axis,
 * after an optional delay, and plays particle and sound effects here and on a Teleport found under
 * the destination. On entry, both this collider and the destination's collider stop being
 * triggers, so neither fires OnTriggerEnter2D while the move is pending. TeleportSeq then waits
 * teleportDelay and re-checks the object. It stores its Rigidbody2D in the shared rigidBody field,
 * which TeleportTransform reads to zero the velocity before moving it, and finally turns both
 * triggers back on.
 */
using System.Collections;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    public class Teleport : MonoBehaviour
    {
        [Tooltip("Enable debug messages")]
        public bool debugOn;
        [Tooltip("The Collider2D that Triggers the teleport")]
        public Collider2D teleportCollider;
        [Tooltip("Teleport only GameObjects with this Tag")]
        public string detectionTag;
        [Tooltip("If true will teleport the Parent GameObject")]
        public bool detectAndTeleportParent;
        [Tooltip("Destination trasform to teleport to")]
        public Transform destination;
        [Tooltip("Apply offset on teleportation")]
        public Vector2 teleportOffset;
        [Tooltip("Delay before teleporting")]
        public float teleportDelay;

        [Range(0.1f, 0.9f)]
        public float brakeMultiplier;
        /// <summary>
        /// Picks the axis: horizontal changes only x, vertical changes only y; any other value puts
        /// the object at the origin.
        /// </summary>
        public Orientation orientation;

        [Tooltip("Enable Activation Particle effect")]
        public bool playActivationEffect;
        [Tooltip("Enable Activation Particle effect to destination")]
        public bool playActivationEffectOnDestination;
        public float destinationEffectDelay;
        [Tooltip("Activation effects parent")]
        public Transform activationEffectParent;
        [Tooltip("Activation Particle prefab to be instantiated when the Teleport is activated")]
        public GameObject activationParticlePrefab;
        [Tooltip("AudioClip to be played from AudioManagar upon Teleport activation")]
        public AudioClip sfxActivation;


        /// <summary>
        /// First Collider2D found under destination in Awake; toggled together with
        /// teleportCollider.
        /// </summary>
        private Collider2D destinationCollider;
        Rigidbody2D rigidBody;

        private AudioManager audioManager;

        [Inject]
        public void Construct(AudioManager audioManager)
        {
            this.audioManager = audioManager;
        }

        void Awake()
        {
            CheckReferences();
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            // Objects without detectionTag are ignored and nothing is disabled for them.
            if (!collision.gameObject.CompareTag(detectionTag))
                return;

            // Triggers are disabled first, so further entries cannot start more coroutines while
            // this one waits.
            SetTriggers(false);

            PlayActivationEffects(collision);

            StartCoroutine(TeleportSeq(teleportDelay, collision));
        }

        public void PlayActivationEffects(Collider2D collision)
        {
            // The destination's effect is rotated by the inverse of this direction.
            Direction colliderDirection = Tools.RelativeDirection(transform, collision.transform, orientation);

            if (playActivationEffect)
            {
                ShowActivationParticle(colliderDirection);
            }

            if (playActivationEffectOnDestination)
            {
                // Only a Teleport on destination or its children gets the mirrored effect; if none
                // is found, nothing plays there.
                Teleport destinationTeleport = destination.GetComponentInChildren<Teleport>();
                if (destinationTeleport != null)
                    destinationTeleport.ShowActivationParticle(colliderDirection.Invert());
            }
        }

        public void ShowActivationParticle(Direction direction)
        {
            // Without a prefab or parent, neither the particle nor the sound plays; Awake defaults
            // the parent to this transform.
            if (activationParticlePrefab == null || activationEffectParent == null)
                return;

            var instance = Instantiate(activationParticlePrefab, activationEffectParent);
            Tools.RotateByDirection(instance.transform, direction);

            // The sound plays only when an AudioManager was injected and a clip is set.
            if (audioManager != null && sfxActivation != null)
                audioManager.PlayEffectImmediately(sfxActivation, false);
        }

        IEnumerator TeleportSeq(float startDelay, Collider2D collision)
        {
            // WaitForSeconds uses scaled time, so a StateManager pause (timeScale 0) holds the
            // teleport until it resumes.
            yield return new WaitForSeconds(startDelay);

            // The object may have been destroyed during the delay. Unity's overloaded null check on
            // the collider catches that before its gameObject is read, so the triggers are
            // restored and nothing moves.
            if (collision == null)
            {
                SetTriggers(true);
                yield break;
            }

            if (detectAndTeleportParent)
            {
                // With detectAndTeleportParent, the parent is moved and must itself carry
                // detectionTag; the child collider only starts the sequence.
                Transform detectAndTeleport = collision.transform.parent;

                if (detectAndTeleport == null)
                {
                    SetTriggers(true);
                    yield break;
                }

                rigidBody = detectAndTeleport.GetComponent<Rigidbody2D>();

                // If the moved object fails this tag check, nothing moves, but the triggers are
                // still restored below.
                if (detectAndTeleport.CompareTag(detectionTag))
                {
                    TeleportTransform(detectAndTeleport);
                }
            }
            else
            {
                rigidBody = collision.GetComponent<Rigidbody2D>();

                if (collision.CompareTag(detectionTag))
                {
                    TeleportTransform(collision.transform);
                }
            }

            SetTriggers(true);
        }

        void OnTriggerExit2D(Collider2D collision)
        {
        }

        /// <summary>
        /// With isTrigger off, the colliders become solid, so objects collide with them until the
        /// triggers are restored.
        /// </summary>
        void SetTriggers(bool enable)
        {
            if (teleportCollider != null)
                teleportCollider.isTrigger = enable;

            if (destinationCollider != null)
                destinationCollider.isTrigger = enable;
        }

        /// <summary>
        /// Zeroing velocity stops the body from carrying momentum out of the destination. Only one
        /// axis changes: an object at (2, 3) entering a horizontal teleport whose destination is at
        /// x 10 with offset x 1 lands at (11, 3). Assigning a Vector2 also sets z to 0.
        /// </summary>
        void TeleportTransform(Transform detectedTransform)
        {
            if (rigidBody != null)
            {
                rigidBody.velocity = Vector2.zero;
            }
            else
            {
                Debug.Log(detectedTransform.name + " RigidBody is null");
            }

            // Teleport
            detectedTransform.position =
                orientation == Orientation.horizontal ? new Vector2(destination.position.x + teleportOffset.x, detectedTransform.position.y) :
                orientation == Orientation.vertical ? new Vector2(detectedTransform.position.x, destination.position.y + teleportOffset.y) : Vector2.zero;

            if (debugOn)
                Debug.Log("Teleport position: " + detectedTransform.position);

        }

        void CheckReferences()
        {
            if (teleportCollider == null)
            {
                teleportCollider = GetComponentInChildren<Collider2D>();
            }

            // destination is a required reference, since Awake reads it directly.
            destinationCollider = destination.GetComponentInChildren<Collider2D>();

            if (activationEffectParent == null)
                activationEffectParent = transform;
        }
    }
}
