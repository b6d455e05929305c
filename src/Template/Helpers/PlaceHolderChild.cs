/*
 * An item that registers itself with a PlaceHolderParent. Removal goes through the parent, which
 * drops the item from its list and destroys its GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Template.Helpers
{
    public class PlaceHolderChild : MonoBehaviour
    {
        public PlaceHolderParent placeHolderParent;
        public Settings          settings;

        public void AddToParent(PlaceHolderParent placeHolderParent) {
            // A null parent is ignored, and the current parent is kept.
            if (placeHolderParent != null) {
                this.placeHolderParent = placeHolderParent;
                placeHolderParent.AddChild(this);
            }
        }

        public void RemoveFromParent() {
            // The parent destroys this object only if it is in the parent's list.
            if (placeHolderParent != null)
                placeHolderParent.RemoveChild(this);
        }

        public void Remove() {
            // Unity destroys the object at the end of the current frame, not immediately.
            Destroy(gameObject);
        }

        public class Factory : PlaceholderFactory<PlaceHolderChild>
        {
        }

        [Serializable]
        public class Settings
        {
            
        }
    }
}
