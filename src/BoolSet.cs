/*
 * Named boolean flags that serialize for the inspector, plus a list that looks one up by name.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class BoolSet {

    public string name;
    public bool value;

    public BoolSet () { }
    public BoolSet(string name, bool value) {
        this.name = name;
        this.value = value;
    }
}


[System.Serializable]
public class BoolSetList {
    public List<BoolSet> boolSets = new List<BoolSet>();

    public BoolSet ReturnBoolSet(string name) {
        // Returns the first entry whose name matches exactly, or null when none does or the list
        // is empty.
        return boolSets.FirstOrDefault(item => item.name == name);
    }
}
