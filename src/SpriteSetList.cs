/*
 * Inspector-editable pairs of a description and a Sprite, in a list that looks one up by
 * description.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SpriteSet {
    public string description;
    public Sprite sprite;
}


[System.Serializable]
public class SpriteSetList {

    public List<SpriteSet> spriteSets = new List<SpriteSet>();

    public SpriteSet ReturnSpriteSet(string description) {
        // Returns the first match, or null.
        return spriteSets.FirstOrDefault(item => item.description == description);
    }
}
