/*
 * Tracks the PlaceHolderChild items under this transform. It creates new ones through the injected
 * Zenject factory, parents them here and adds them to its list. It can also rebuild the list from
 * existing children or destroy them all. Removing a child both unlists it and destroys its
 * GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    public class PlaceHolderParent : MonoBehaviour
    {
        public List<PlaceHolderChild> placeHolderChildren;
        private PlaceHolderChild.Factory placeHolderChildFactory;
        public  Settings    settings;

        [Inject]
        public void Construct(PlaceHolderChild.Factory placeHolderChildFactory) {
            this.placeHolderChildFactory = placeHolderChildFactory;
        }

        void Awake() {
            CheckReferences();
        }

        void Start() {
        }

        public void InitChildren() {
            var children = Tools.ReturnChildListMonoBehaviour<PlaceHolderChild>(transform);
            // A null result is replaced by an empty list, so later Add calls have a list to work
            // on.
            placeHolderChildren = children ?? new List<PlaceHolderChild>();
        }

        public PlaceHolderChild CreateAndReturnChild() {
            var child = placeHolderChildFactory.Create();
            // worldPositionStays false keeps the child's local position, rotation and scale as
            // created.
            child.transform.SetParent(transform, false);
            child.placeHolderParent = this;
            // The parent field is set directly and AddChild runs once, so the child is listed a
            // single time.
            AddChild(child);
            
            if (settings.forceUpdateCanvas)
                Canvas.ForceUpdateCanvases();
            
            return child;
        }

        public void AddChild(PlaceHolderChild child) {
            placeHolderChildren.Add(child);
        }

        public void RemoveChild(PlaceHolderChild child) {
            // Children not in the list are left alone, neither removed nor destroyed.
            if (placeHolderChildren.Contains(child) && child != null) {
                placeHolderChildren.Remove(child);
                child.Remove();
            }
        }

        public void ClearChildren() {
            if (placeHolderChildren != null) {
                foreach (var child in placeHolderChildren) {
                    // Children already destroyed compare equal to null under Unity and are
                    // skipped.
                    if (child != null) child.Remove();
                }

                // The list is cleared after the loop because changing it inside foreach would
                // throw.
                placeHolderChildren.Clear();
            }
            else
                placeHolderChildren = new List<PlaceHolderChild>();
        }

        private void CheckReferences() {
        }

        [Serializable]
        public class Settings
        {
            public bool forceUpdateCanvas;
        }
    }
}
