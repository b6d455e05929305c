/*
 * Serializable pairs that link a Transform to a description or to a list of ids.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TransformSet {
    public string description;
    public Transform transform;
}

[System.Serializable]
public class TransformListIdSet {
    public List<int> ids;
    public Transform transform;
}
