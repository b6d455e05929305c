/*
 * Serializable list of IItem entries that can be looked up by their description string. Itemm is
 * the basic IItem, and its description is just a stored string.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Template.Helpers
{
    /// <summary>
    ///     Holds different items. 
    /// </summary>
    [System.Serializable]
    public class ItemSet
    {
        public List<IItem> sets = new List<IItem>();

        /// <summary>
        /// Returns the first entry whose description matches exactly and is case-sensitive. It
        /// returns null when nothing matches or the list is empty.
        /// </summary>
        public IItem ReturnItem(string description) => sets.FirstOrDefault(set => set.ReturnDescription() == description);
    }

    /// <summary>
    ///     Holds item definition.
    /// </summary>
    [System.Serializable]
    public class Itemm : IItem
    {
        /// <summary>
        /// The value ItemSet.ReturnItem compares against.
        /// </summary>
        public string description;

        public string ReturnDescription() => description;
    }
}
