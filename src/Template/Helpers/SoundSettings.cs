/*
 * Serializable sound configuration: on/off switches, volumes in the 0 to 1 range and described
 * clip lists for effects, music and ambient. Lookups match ClipSet descriptions exactly, or by
 * substring in one case, and return null when nothing matches, logging a warning in the music and
 * ambient lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Template.Helpers
{
    [Serializable]
    public class SoundSettings
    {
        public bool effectsOn = true;
        public bool musicOn = true;
        public bool autoStartMusic = false;

        /// <summary>
        /// Range limits the inspector slider to 0 to 1; values set from code are not clamped here.
        /// </summary>
        [Range(0f, 1f)]
        public float effectsVolume = 1f;
        [Range(0f, 1f)]
        public float uiVolume = 1f;

        [Range(0f, 1f)]
        public float musicVolume = 1f;

        [Range(0f, 1f)]
        public float ambientVolume = 1f;
        public string defaultClickSfx = "click";

        //SoundSettings
        public List<ClipSet> effectClips = new List<ClipSet>();
        public List<ClipSet> musicClips = new List<ClipSet>();
        public List<ClipSet> ambientClips = new List<ClipSet>();

        /// <summary>
        /// Returns the first exact match, typed as Info; callers cast it back to ClipSet.
        /// </summary>
        public Info ReturnEffectClip(string description)
        {
            return effectClips.FirstOrDefault(set => set.description == description);
        }

        /// <summary>
        /// Case-sensitive substring match over effect descriptions; the result may be an empty
        /// list.
        /// </summary>
        public List<ClipSet> ReturnEffectClipsContains(string description)
        {
            return effectClips.Where(set => set.description.Contains(description)).ToList();
        }

        public AudioClip ReturnRandomClip(List<ClipSet> clipList)
        {
            if (!clipList.Any())
            {
                return null;
            }
            // Integer Random.Range excludes its maximum, so a list of 3 gives index 0, 1 or 2.
            return clipList[UnityEngine.Random.Range(0, clipList.Count)].clip;
        }

        public AudioClip ReturnMusicClipByIndex(int index = 0)
        {
            // An index at or past the end returns null.
            if (index >= musicClips.Count)
            {
                return null;
            }
            return musicClips[index].clip;
        }

        public AudioClip ReturnMusicClip(string description)
        {
            // A null or empty description logs a warning and returns null without searching.
            if (!Tools.IsNullOrEmpty(description))
            {
                ClipSet clipSet = musicClips.FirstOrDefault(item => item.description == description);
                if (clipSet != null)
                {
                    return clipSet.clip;
                }
                else
                {
                    Debug.LogWarning("Missing Music AudioClip: " + description);
                    return null;
                }                
            }
            else
            {
                Debug.LogWarning("Missing Music ClipSet: " + description);
                return null;
            }
        }

        public AudioClip ReturnAmbientClip(string description)
        {
            if (!Tools.IsNullOrEmpty(description))
            {
                ClipSet clipSet = ambientClips.FirstOrDefault(item => item.description == description);
                if (clipSet != null)
                {
                    return clipSet.clip;
                }
                else
                {
                    Debug.LogWarning("Missing Ambient AudioClip: " + description);
                    return null;
                }
            }
            else
            {
                Debug.LogWarning("Missing Ambient ClipSet: " + description);
                return null;
            }
        }
    }

    //helper classes
    [Serializable]
    public class ClipSet : Info
    {
        /// <summary>
        /// The description that every lookup here matches on is inherited from Info.
        /// </summary>
        public AudioClip clip;
    }
}
