/*
 * Plays game audio through four Unity AudioSources (music, ambient, effects and UI), using the
 * volumes and clip lists from an injected SoundSettings. Zenject calls Construct, which stores the
 * dependencies and applies the volumes. Start then loads loose clips from a Resources folder and
 * can start music. Each frame, Update pauses or resumes the effect, ambient and music sources to
 * follow the StateManager's paused and in-game states. Play methods look clips up by description
 * in SoundSettings, or take a clip directly, and fire them with PlayOneShot, sometimes after a
 * coroutine delay, while FadeSource runs coroutines that ramp a source's volume down or back up.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    /// MonoBehaviour whose Construct only runs when Zenject injects it; the four sources are
    /// assigned in the inspector, and the Play and Pause methods check a source for null before
    /// using it.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public AudioSource effectSource;
        public AudioSource musicSource;
        public AudioSource ambientSource;
        public AudioSource uiSource;

        /// <summary>
        /// Hidden in the inspector because Construct replaces this default instance with the
        /// injected SoundSettings.
        /// </summary>
        [HideInInspector]
        public SoundSettings soundSettings = new SoundSettings();
        /// <summary>
        /// Clips loaded in Start from the sounds Resources folder; PlayEffectClipFromResources
        /// searches this list by asset name.
        /// </summary>
        List<AudioClip> resourceSounds;

        DataManager dataManager;
        StateManager stateManager;
        /// <summary>
        /// Volume captured by the latest fade-out and used as the fade-in target; it is one field
        /// for all sources, so a fade-in aims at whatever volume the last faded-out source had.
        /// </summary>
        float fadeVolume;

        [Inject]
        public void Construct(DataManager dataManager, SoundSettings soundSettings, StateManager stateManager)
        {
            this.dataManager = dataManager;
            this.soundSettings = soundSettings;
            this.stateManager = stateManager;
            // Applies the settings' volumes to all four sources as soon as the injected settings
            // are stored.
            InitVolumes();
        }

        void Start()
        {
            // Loads clips only while resourceSounds is still null, and music auto-start is tied to
            // that same first load; the folder path comes from DataManager.
            if (resourceSounds == null)
            {
                resourceSounds = Resources.LoadAll<AudioClip>(dataManager.ReturnFolderPath(PathFolderType.sounds)).ToList();
                if (soundSettings.autoStartMusic)
                {
                    // PlayMusic restarts whatever clip musicSource already holds, so a clip must
                    // already be on the source for auto-start to be heard.
                    PlayMusic();
                }
            }
        }

        void InitVolumes()
        {
            SetVolume(musicSource, soundSettings.musicVolume);
            SetVolume(effectSource, soundSettings.effectsVolume);
            SetVolume(ambientSource, soundSettings.ambientVolume);
            SetVolume(uiSource, soundSettings.uiVolume);
        }

        void Update()
        {
            // Without an injected StateManager, the sources are left as they are.
            if (stateManager == null)
            {
                return;
            }
            // Paused is checked before InGame; in any other state, Update leaves all sources
            // alone.
            if (stateManager.Paused())
            {
                // Only channels that are switched on are paused or resumed here, and the UI source
                // is never touched.
                if (soundSettings.effectsOn)
                {
                    if (effectSource.isPlaying)
                    {
                        effectSource.Pause();
                    }
                    if (ambientSource.isPlaying)
                    {
                        ambientSource.Pause();
                    }
                }
                if (soundSettings.musicOn)
                {
                    if (musicSource.isPlaying)
                    {
                        musicSource.Pause();
                    }
                }
            }
            else if (stateManager.InGame())
            {
                if (soundSettings.effectsOn)
                {
                    // Checked every frame, so while in game any effect or ambient source that is
                    // not playing receives UnPause each frame.
                    if (!effectSource.isPlaying)
                    {
                        effectSource.UnPause();
                    }
                    if (!ambientSource.isPlaying)
                    {
                        ambientSource.UnPause();
                    }
                }
                if (soundSettings.musicOn)
                {
                    // Music is only resumed when the source has a clip assigned.
                    if (musicSource.clip != null)
                    {
                        if (!musicSource.isPlaying)
                        {
                            musicSource.UnPause();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks a music clip (random, by name, or the first entry's clip) and restarts playback;
        /// nothing happens when musicClips is empty, and a name with no match leaves a null clip
        /// plus a warning from SoundSettings.
        /// </summary>
        public void SelectAndStartMusic(bool randomClip, string clipName = null)
        {
            if (soundSettings.musicClips.Any())
            {
                if (randomClip)
                {
                    musicSource.clip = soundSettings.ReturnRandomClip(soundSettings.musicClips);
                }
                else
                {
                    if (!Tools.IsNullOrEmpty(clipName))
                    {
                        musicSource.clip = soundSettings.ReturnMusicClip(clipName);
                    }
                    else
                    {
                        // The ternary guards against a null first entry, which would otherwise
                        // throw when reading clip.
                        musicSource.clip = soundSettings.musicClips.FirstOrDefault() != null ? soundSettings.musicClips.FirstOrDefault()?.clip : null;
                    }
                }
                PlayMusic();
                // With music on, this unpauses the clip PlayMusic just started; with music off,
                // PlayMusic did nothing and this pauses the source.
                PauseMusic(!soundSettings.musicOn);
            }
        }

        /// <summary>
        /// Restarts musicSource from the beginning: Stop and time = 0 make a paused or half-played
        /// clip start over; with music off, the source is left unchanged.
        /// </summary>
        public void PlayMusic()
        {
            if (musicSource != null)
            {
                if (musicSource.enabled)
                {
                    if (soundSettings.musicOn)
                    {
                        musicSource.Stop();
                        musicSource.time = 0;
                        musicSource.Play();
                    }
                }
            }
        }

        /// <summary>
        /// true pauses and false resumes; unlike PauseAmbience, this ignores the on/off switch.
        /// </summary>
        public void PauseMusic(bool enable)
        {
            if (musicSource == null)
            {
                return;
            }
            if (enable)
            {
                musicSource.Pause();
            }
            else
            {
                musicSource.UnPause();
            }
        }

        /// <summary>
        /// Same selection rules as SelectAndStartMusic, applied to ambientClips and ambientSource.
        /// </summary>
        public void SelectAndStartAmbient(bool randomClip, string clipName = null)
        {
            if (soundSettings.ambientClips.Any())
            {
                if (randomClip)
                {
                    ambientSource.clip = soundSettings.ReturnRandomClip(soundSettings.ambientClips);
                }
                else
                {
                    if (!Tools.IsNullOrEmpty(clipName))
                    {
                        ambientSource.clip = soundSettings.ReturnAmbientClip(clipName);
                    }
                    else
                    {
                        ambientSource.clip = soundSettings.ambientClips.FirstOrDefault() != null ? soundSettings.ambientClips.FirstOrDefault()?.clip : null;
                    }
                }
                PlayAmbient();
                // With effects off, PauseAmbience pauses the ambient started above.
                PauseAmbience(!soundSettings.effectsOn);
            }
        }

        /// <summary>
        /// Restarts ambientSource from the start whatever effectsOn is; SelectAndStartAmbient
        /// follows it with PauseAmbience to silence it when effects are off.
        /// </summary>
        public void PlayAmbient()
        {
            if (ambientSource != null)
            {
                if (ambientSource.enabled)
                {
                    ambientSource.Stop();
                    ambientSource.time = 0;
                    ambientSource.Play();
                }
            }
        }

        /// <summary>
        /// Only pausing works while effects are off; resuming does nothing then.
        /// </summary>
        public void PauseAmbience(bool enable)
        {
            if (!soundSettings.effectsOn && !enable)
            {
                return;
            }

            if (ambientSource == null)
            {
                return;
            }
            if (enable)
            {
                ambientSource.Pause();
            }
            else
            {
                ambientSource.UnPause();
            }
        }

        /// <summary>
        /// Plays the loaded Resources clip whose asset name equals fileName on the effect source;
        /// nothing plays if the source is missing or disabled or effects are off, and an unknown
        /// name only logs a warning.
        /// </summary>
        public void PlayEffectClipFromResources(float delay, string fileName)
        {
            if (effectSource != null)
            {
                if (effectSource.enabled)
                {
                    if (soundSettings.effectsOn)
                    {
                        // If several loaded clips share a name, the first one in the list is used.
                        AudioClip clip = resourceSounds.FirstOrDefault(s => s.name == fileName);
                        if (clip != null)
                        {
                            // Delays of 0.001 s or less count as immediate, so a delay of 0 never
                            // starts a coroutine.
                            if (delay > 0.001f)
                            {
                                StartCoroutine(PlayAudioClipDelayedSeq(delay, clip, effectSource));
                            }
                            else
                            {
                                PlayAudioClip(clip, effectSource);
                            }
                        }
                        else
                        {
                            Debug.LogWarning("Resource sound " + fileName + " not exists");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks the clip up by description in effectClips and plays it on the effect source,
        /// immediately or after the delay.
        /// </summary>
        public void PlayEffectClip(float delay, string description, bool resetVolume = true)
        {
            if (effectSource != null)
            {
                if (effectSource.enabled)
                {
                    if (soundSettings.effectsOn)
                    {
                        // ReturnEffectClip is typed as Info, but it searches a List<ClipSet>, so
                        // any non-null result is a ClipSet.
                        ClipSet info = (ClipSet)soundSettings.ReturnEffectClip(description);
                        if (info != null)
                        {
                            // resetVolume restores effectsVolume before playing, undoing any fade
                            // or manual change on the effect source.
                            if (resetVolume) SetVolume(effectSource, soundSettings.effectsVolume);
                            if (delay > 0.001f)
                            {
                                StartCoroutine(PlayAudioClipDelayedSeq(delay, info.clip, effectSource));
                            }
                            else
                            {
                                PlayAudioClip(info.clip, effectSource);
                            }
                        }
                        else
                        {
                            Debug.LogWarning("AudioClip " + description + " missing from SoundSettings");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plays the clip whose description is soundSettings.defaultClickSfx on the UI source.
        /// </summary>
        public void PlayDefaultUIClick(float delay = 0, bool resetVolume = true)
        {
            PlayUIClip(delay, soundSettings.defaultClickSfx, resetVolume);
        }

        /// <summary>
        /// Works like PlayEffectClip but plays on uiSource; the lookup still uses effectClips, and
        /// resetVolume applies effectsVolume, not uiVolume.
        /// </summary>
        public void PlayUIClip(float delay, string description, bool resetVolume = true)
        {
            if (uiSource != null)
            {
                if (uiSource.enabled)
                {
                    if (soundSettings.effectsOn)
                    {
                        ClipSet info = (ClipSet)soundSettings.ReturnEffectClip(description);
                        if (info != null)
                        {
                            if (resetVolume) SetVolume(uiSource, soundSettings.effectsVolume);

                            if (delay > 0.001f)
                            {
                                StartCoroutine(PlayAudioClipDelayedSeq(delay, info.clip, uiSource));
                            }
                            else
                            {
                                PlayAudioClip(info.clip, uiSource);
                            }
                        }
                        else
                        {
                            Debug.LogWarning("AudioClip " + description + " missing from SoundSettings");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plays a given clip on uiSource with no lookup or delay; here resetVolume applies
        /// uiVolume, and the default keeps the current volume.
        /// </summary>
        public void PlayUIClip(AudioClip audioClip, bool resetVolume = false)
        {
            if (soundSettings.effectsOn)
            {
                if (resetVolume) SetVolume(uiSource, soundSettings.uiVolume);

                PlayAudioClip(audioClip, uiSource);
            }
        }

        /// <summary>
        /// Plays a given clip at once on the effect source, with no lookup; a null clip is ignored.
        /// </summary>
        public void PlayEffectImmediately(AudioClip clip, bool resetVolume = false)
        {
            if (effectSource != null)
            {
                if (clip != null)
                {
                    if (effectSource.enabled)
                    {
                        if (soundSettings.effectsOn)
                        {
                            if (resetVolume) SetVolume(effectSource, soundSettings.effectsVolume);
                            PlayAudioClip(clip, effectSource);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always schedules through the coroutine, with no threshold on the delay.
        /// </summary>
        public void PlayEffectDelayed(float delay, AudioClip clip)
        {
            if (effectSource != null)
            {
                if (clip != null)
                {
                    if (effectSource.enabled)
                    {
                        if (soundSettings.effectsOn)
                        {
                            StartCoroutine(PlayAudioClipDelayedSeq(delay, clip, effectSource));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so a time scale of 0 holds the clip back; effectsOn is
        /// checked when the clip is scheduled, not when the wait ends.
        /// </summary>
        IEnumerator PlayAudioClipDelayedSeq(float delay, AudioClip clip, AudioSource audioSource)
        {
            yield return new WaitForSeconds(delay);
            PlayAudioClip(clip, audioSource);
        }

        /// <summary>
        /// Shared last step: PlayOneShot leaves audioSource.clip unchanged and lets clips overlap,
        /// so several effect or UI sounds can stack on one source.
        /// </summary>
        void PlayAudioClip(AudioClip clip, AudioSource audioSource)
        {
            if (audioSource != null)
            {
                if (clip != null)
                {
                    if (audioSource.enabled)
                    {
                        audioSource.PlayOneShot(clip);
                    }
                }
            }
        }

        /// <summary>
        /// Starts a fade coroutine on source after delay seconds, with step scaling the per-frame
        /// lerp speed; an inactive GameObject is activated first, since Unity does not play a
        /// source on an inactive object.
        /// </summary>
        public void FadeSource(float delay, float step, AudioSource source, Fade fade, AudioControl audioControl)
        {
            if (source == null) return;

            if (!source.gameObject.activeSelf)
            {
                source.gameObject.SetActive(true);
            }

            // Any Fade value other than Out is treated as a fade-in.
            if (fade == Fade.Out)
            {
                StartCoroutine(FadeOutAudio(delay, step, source, audioControl));
            }
            else
            {
                StartCoroutine(FadeInAudio(delay, step, source, audioControl));
            }
        }

        IEnumerator FadeOutAudio(float delay, float step, AudioSource source, AudioControl audioControl)
        {
            yield return new WaitForSeconds(delay);

            if (source == null)
            {
                yield break;
            }

            // Stores the starting volume so a later FadeInAudio can return to it.
            fadeVolume = source.volume;
            while (source.volume > 0f)
            {
                if (stateManager != null)
                {
                    if (!stateManager.Paused())
                    {
                        if(source != null)
                        {
                            // Aims at -0.1 rather than 0 so the value can actually reach 0 and end
                            // the loop; for example, volume 1, step 5 and deltaTime 0.02 give t =
                            // 0.1 and a new volume of 0.89, and no progress is made while the
                            // state manager reports paused.
                            source.volume = Mathf.Lerp(source.volume, -0.1f, Time.deltaTime * step);
                        }
                    }
                }
                yield return null;
            }

            // Stop or Pause happens only once the volume reaches 0; any other AudioControl leaves
            // the silent source running.
            if (audioControl == AudioControl.Stop)
            {
                source.Stop();
            }
            else if (audioControl == AudioControl.Pause)
            {
                source.Pause();
            }
        }

        IEnumerator FadeInAudio(float delay, float step, AudioSource source, AudioControl audioControl)
        {
            yield return new WaitForSeconds(delay);

            if (source == null)
            {
                yield break;
            }

            // Play starts the clip over, while Unpause resumes where a fade-out with Pause left
            // it.
            if (audioControl == AudioControl.Play)
            {
                source.Play();
            }
            else if (audioControl == AudioControl.Unpause)
            {
                source.UnPause();
            }

            // Ramps up to fadeVolume from the last fade-out; if no fade-out has run, fadeVolume is
            // 0 and the loop is skipped, leaving the current volume.
            while (source.volume < fadeVolume)
            {
                if (stateManager != null)
                {
                    if (!stateManager.Paused())
                    {
                        if (source != null)
                        {
                            // Aims 0.1 above fadeVolume so the volume can reach the target and end
                            // the loop instead of only nearing it.
                            source.volume = Mathf.Lerp(source.volume, fadeVolume + 0.1f, Time.deltaTime * step);
                        }
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// A null source is skipped, so callers can pass a channel that was never assigned.
        /// </summary>
        public void SetVolume(AudioSource source, float volume)
        {
            if (source != null)
            {
                source.volume = volume;
            }
        }

        /// <summary>
        /// Each source takes its own volume, as in InitVolumes.
        /// </summary>
        public void UpdateVolumesFromSoundSettings()
        {
            SetVolume(musicSource, soundSettings.musicVolume);
            SetVolume(effectSource, soundSettings.effectsVolume);
            SetVolume(ambientSource, soundSettings.ambientVolume);
            SetVolume(uiSource, soundSettings.uiVolume);
        }

        /// <summary>
        /// Resolves the description to a clip and compares asset names with musicSource's current
        /// clip; an unknown description logs a warning and returns false.
        /// </summary>
        public bool IsMusicPlaying(string clipName)
        {
            AudioClip audioClip = soundSettings.ReturnMusicClip(clipName);
            if (audioClip == null)
            {
                Debug.LogWarning("Missing Music clip: " + clipName);
                return false;
            }

            return musicSource.isPlaying && audioClip.name == musicSource.clip.name;
        }

        /// <summary>
        /// Same check as IsMusicPlaying, for ambientSource against ambientClips.
        /// </summary>
        public bool IsAmbientPlaying(string clipName)
        {
            AudioClip audioClip = soundSettings.ReturnAmbientClip(clipName);
            if (audioClip == null)
            {
                Debug.LogWarning("Missing Ambient clip: " + clipName);
                return false;
            }
            return ambientSource.isPlaying && audioClip.name == ambientSource.clip.name;
        }
    }
}
