/*
 * Inspector-editable pairs of a description and a GameObject, with a lookup by description.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class GameObjectSetList {

    public List<GameObjectSet> gameObjectSets = new List<GameObjectSet>();

    /// <summary>
    /// Returns the first set whose description matches exactly, or null.
    /// </summary>
    public GameObjectSet ReturnGameObjectSet(string description) {
        return gameObjectSets.FirstOrDefault(item => item.description == description);
    }
}

[System.Serializable]
public class GameObjectSet {
    public string description;
    public GameObject gameObject;
}
