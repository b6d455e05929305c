/*
 * Inspector-editable pairs of a description and an AudioClip, with a lookup by description and a
 * constructor for building pairs in code.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class AudioClipSetList {

    public List<AudioClipSet> items = new List<AudioClipSet>();

    /// <summary>
    /// Returns the first item whose description matches exactly, or null when none does.
    /// </summary>
    public AudioClipSet ReturnItem(string description) {
        return items.FirstOrDefault(item => item.description == description);
    }

}

[System.Serializable]
public class AudioClipSet {
    public string description;
    public AudioClip clip;

    public AudioClipSet() { }
    public AudioClipSet(string description, AudioClip clip) {
        this.description = description;
        this.clip = clip;
    }
}
