// Stand-in for Unity's built-in components (not Unity): audio (a source that plays for its clip's
// length in unscaled time, no sound), camera, canvas, renderers, animator, particles and 2D
// physics bodies. Nothing renders, sounds or simulates physics; they hold the state the game sets.
using System;
using System.IO;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
        internal static AudioClip FromFile(string file)
        {
            float length = 1f;
            try
            {
                var bytes = File.ReadAllBytes(file);
                if (bytes.Length >= 44 && bytes[0] == 'R' && bytes[1] == 'I')
                {
                    int byteRate = BitConverter.ToInt32(bytes, 28);
                    if (byteRate > 0) length = (bytes.Length - 44) / (float)byteRate;
                }
            }
            catch (IOException) { }
            return new AudioClip { name = Path.GetFileNameWithoutExtension(file), length = length };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing, paused;
        float startedAt, pausedAt;

        public float time
        {
            get => !playing ? 0 : (paused ? pausedAt : Time.unscaledTime) - startedAt;
            set => startedAt = (paused ? pausedAt : Time.unscaledTime) - value;
        }
        public bool isPlaying => playing && !paused && clip != null && (loop || time < clip.length);
        public void Play() { playing = true; paused = false; startedAt = Time.unscaledTime; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Time.unscaledTime; } }
        public void UnPause() { if (paused) { paused = false; startedAt += Time.unscaledTime - pausedAt; } }
        /// <summary>The last clip played as a one-shot: what a listener would have heard last.</summary>
        public AudioClip lastOneShot { get; private set; }
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
    }

    public class Camera : Behaviour
    {
        static Camera mainCamera;
        /// <summary>
        /// When no camera is cached this creates and caches one, whereas Unity returns null if no
        /// enabled camera is tagged MainCamera.
        /// </summary>
        public static Camera main => mainCamera != null ? mainCamera : (mainCamera = new GameObject("Main Camera").AddComponent<Camera>());
        /// <summary>
        /// Returns the point unchanged, whereas Unity maps screen pixels through the camera's
        /// projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public class CanvasRenderer : Component
    {
        internal Color color = Color.white;
        public Color GetColor() => color;
        public void SetAlpha(float alpha) => color.a = alpha;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        /// <summary>
        /// Gives the shared material itself, whereas Unity's material makes a copy for this
        /// renderer on first access and returns that copy.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AnimationClip : Object { public float length = 1f; }
    public struct AnimatorClipInfo { public AnimationClip clip { get; set; } }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new[] { new AnimatorClipInfo { clip = new AnimationClip { name = "Idle" } } };
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetInteger(string name, int value) { }
    }

    public class ParticleSystem : Component
    {
        public struct Particle { public Vector3 position { get; set; } }
        public bool isPlaying { get; private set; }
        public bool IsAlive(bool withChildren) => isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// Adds the force straight to the velocity for both modes, whereas Unity divides by the
        /// body's mass and, for Force, also scales by the time step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity = velocity + force;
    }

    public class Collider2D : Behaviour { public bool isTrigger; }
}
