/*
 * Pulls the live particles of the attached ParticleSystem toward a target Transform each frame,
 * while enabled and in the listed game states. The particles are copied into a buffer, nudged
 * toward the target and written back. The ParticleSystem is cached only in Construct, so without
 * Zenject injection parSystem stays null and Update does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleTarget : MonoBehaviour
    {
        public Settings    settings = new Settings();
        public Transform   target;
        private ParticleSystem parSystem;
        Vector2            targetPoint;
        /// <summary>
        /// Static, so every instance shares this buffer. GetParticles copies at most its length,
        /// which leaves particles beyond the first 1000 untouched.
        /// </summary>
        static ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];

        private StateManager stateManager;
        
        [Inject]
        public void Construct(StateManager stateManager) {
            this.stateManager = stateManager;
            CheckReferences();
        }

        void Update()
        {
            if (settings.enabled && parSystem != null && settings.activeGameStates.Contains(stateManager.gameState))
            {
                // Uses the target's world x and y, with depth set to 0.
                targetPoint = new Vector3(target.position.x,target.position.y,0);

                int particleLength = parSystem.GetParticles(particles);

                for (int i = 0; i < particleLength; i++)
                {
                    ParticleSystem.Particle particle = particles[i];

                    // Particles within 0.1 units of the target stop being moved.
                    if (Vector3.Distance(targetPoint, particle.position) > 0.1f)
                    {
                        // speed is a distance per frame, not scaled by deltaTime, so the pull rate
                        // follows the frame rate.
                        particle.position = Vector3.MoveTowards(particle.position, targetPoint, settings.speed);
                        if(settings.debugOn)
                            Debug.Log("Particle: " + i + ", " +  particle.position);

                        // Particle is a struct, so the changed copy must be stored back or the
                        // move is lost.
                        particles[i] = particle;
                    }
                }

                // Only the first particleLength entries are written, which keeps stale buffer
                // entries out of the system.
                parSystem.SetParticles(particles, particleLength);
            }
        }

        private void CheckReferences() {
            if (parSystem == null)
                parSystem = GetComponent<ParticleSystem>();
        }
        
        [Serializable]
        public class Settings
        {
            public bool    enabled = true;
            public bool    debugOn;
            public float   speed;
            public List<GameState> activeGameStates = new List<GameState>();
        }
        
        public class Factory : PlaceholderFactory<ParticleTarget>
        {
        }
    }

}
