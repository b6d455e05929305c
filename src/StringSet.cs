/*
 * Serializable pairs that tie an int id or a description to a string, or a name to an int, with
 * named lists of them for lookup.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class IDStringSet {
    public int id;
    public string txt;
}


[System.Serializable]
public class StringSet {
    public string description;
    public string value;
}

[System.Serializable]
public class StringSets {
    public string description;
    public List<StringSet> sets = new List<StringSet>();

    /// <summary>
    /// Returns the first set whose description matches exactly, or null. The list's own description
    /// field plays no part in the search.
    /// </summary>
    public StringSet ReturnStringSet(string description) {
        return sets.FirstOrDefault(item => item.description == description);
    }
}


[System.Serializable]
public class StringIntSet {
    public string name;
    public int value;
}

[System.Serializable]
public class StringIntSets {
    public string description;
    public List<StringIntSet> sets = new List<StringIntSet>();

    /// <summary>
    /// This matches against the name field. It returns the first match or null.
    /// </summary>
    public StringIntSet ReturnStringSet(string name) {
        return sets.FirstOrDefault(item => item.name == name);
    }
}
