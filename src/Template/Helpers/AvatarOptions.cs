/*
 * Holds a serializable list of avatar entries, with lookups that return the first entry whose id
 * or name equals the argument, or null when none matches, so duplicates past the first are never
 * returned. Each entry carries display data and an optional sprite whose name stands in as its
 * file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
    [Serializable]
    public class AvatarOptions
    {
        public List<Avatar> avatars = new List<Avatar>();
        public int version;
        public Avatar ReturnAvatarById(int id)
        {
            return avatars.FirstOrDefault((item) => item.id == id);
        }
        public Avatar ReturnAvatarByName(string name)
        {
            return avatars.FirstOrDefault((item) => item.name == name);
        }

        [Serializable]
        public class Avatar
        {
            public int id;
            public string name;
            public string description;
            public string imageUrl;
            public int categoryId;
            public int order;
            
            public Sprite sprite;

            //returns assigned sprite filename
            public string ReturnSpriteFileName()
            {
                // An unassigned sprite gives an empty string rather than null, so callers can
                // concatenate or compare the result directly.
                return sprite != null ? sprite.name : "";
            }
        }
    }
}
