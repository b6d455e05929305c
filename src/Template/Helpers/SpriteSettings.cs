using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Template.Helpers
{
    /// <summary>
    ///     Holds sprite descriptions with sprites. 
    /// </summary>
    [System.Serializable]
    public class SpriteSettings
    {
        public List<SpriteArraySet> spriteSets = new List<SpriteArraySet>();

        /// <summary>
        /// The description must exist; with no match, reading sprites from the null set throws.
        /// </summary>
        public Sprite[] ReturnSprites(string description) => spriteSets.FirstOrDefault(set => set.description == description).sprites;
    }

    /// <summary>
    ///     Array of Sprites with a description. 
    /// </summary>
    [System.Serializable]
    public class SpriteArraySet
    {
        public string description;
        public Sprite[] sprites;
    }
}
