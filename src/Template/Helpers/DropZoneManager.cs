/*
 * Keeps two groups of drop zones, source and target, built from the children of two parent
 * transforms. Each zone is initialised with this manager, an index, a zone type and drag or drop
 * flags. Zones report drops through ItemDroppedInZone. That method forwards a DropSet to the
 * reporter object and, with auto control on, reparents the item, swapping it with any item already
 * in the zone. ShowMessage spawns a message prefab and removes it after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Template.Helpers
{
    public class DropZoneManager : MonoBehaviour
    {
        public Settings      settings = new Settings();
        public GameObject    reporter;
        public Transform     rootTransform;
        public Transform     sourceParent;
        public Transform     targetParent;
        public Transform     messageParent;
        public GameObject    messagePrefab;
        /// <summary>
        /// When empty in the inspector, both lists are filled in Awake from the children of their
        /// parents.
        /// </summary>
        public List<DropZone> sourceZones = new List<DropZone>();
        public List<DropZone> targetZones = new List<DropZone>();

        /// <summary>
        /// True while a spawned message is alive; it blocks another message from spawning.
        /// </summary>
        private bool message;

        private void Awake() {
            CheckReferences();
        }

        public void SetParents(Transform sourceParent, Transform targetParent) {
            this.sourceParent = sourceParent;
            this.targetParent = targetParent;
        }

        /// <summary>
        /// Source zones always allow dragging, and the caller chooses whether they accept drops.
        /// newZones takes the direct-children path, which adds a missing DropZone, instead of
        /// collecting existing ones.
        /// </summary>
        public void SetupSourceZones(ZoneType zoneType, bool canDrop, bool newZones = false) {
            if (newZones) {
                SetupNewZones(sourceParent, zoneType, true, canDrop, sourceZones);
                return;
            }

            SetupZones(sourceParent, zoneType, true, canDrop, sourceZones);
        }

        /// <summary>
        /// Target zones always accept drops, and the caller chooses whether their items can be
        /// dragged.
        /// </summary>
        public void SetupTargetZones(ZoneType zoneType, bool canDrag, bool newZones = false) {
            if (newZones) {
                SetupNewZones(targetParent, zoneType, canDrag, true, targetZones);
                return;
            }

            SetupZones(targetParent, zoneType, canDrag, true, targetZones);
        }

        private void SetupNewZones(Transform zoneParent, ZoneType zoneType, bool canDrag, bool canDrop,
                                   List<DropZone> zoneList) {
            var i = 0;
            zoneList.Clear();
            // Only direct children count, and every child gets a DropZone if it lacks one. Indexes
            // follow child order, so i always equals j here.
            for (int j = 0; j < zoneParent.childCount; j++) {
                var zone = zoneParent.GetChild(j).GetComponent<DropZone>();
                if (zone == null)
                    zone = zoneParent.GetChild(j).gameObject.AddComponent<DropZone>();
                // canDrop is passed before canDrag, the reverse of this method's parameter order.
                zone.Init(this, i++, zoneType, new DropZone.Settings(canDrop, canDrag, settings.debugOn));
                zoneList.Add(zone);
            }
        }

        private void SetupZones(Transform zoneParent, ZoneType zoneType, bool canDrag, bool canDrop,
                                List<DropZone> zoneList) {
            var i = 0;
            zoneList.Clear();
            // By default GetComponentsInChildren also returns a DropZone on the parent itself and
            // any deeper descendants, but skips inactive objects.
            zoneList.AddRange(zoneParent.GetComponentsInChildren<DropZone>());
            for (int j = 0; j < zoneList.Count; j++) {
                zoneList[j].Init(this, i++, zoneType, new DropZone.Settings(canDrop, canDrag, settings.debugOn));
            }
        }
        
        /// <summary>
        /// The reporter is told about every drop, even with auto control off, and before any
        /// reparenting. canDrag decides whether the item stays draggable in its new zone.
        /// </summary>
        public void ItemDroppedInZone(DragHandler dragHandler, DropZone dropZone, bool canDrag) {
            if (settings.debugOn)
                Debug.Log(dragHandler.name + " Dropped on: " + dropZone.name);

            if (reporter != null)
                reporter.SendMessage(settings.itemDroppedInZoneMethod, new DropSet(dragHandler, dropZone));

            if (!settings.autoControl) return;

            // This passes when the type rule is off, or when it is on and the types match.
            if ((settings.dropOnSameZoneTypeOnly && HasTheSameZoneType(dragHandler, dropZone)) ||
                !settings.dropOnSameZoneTypeOnly) {
                // An occupied zone swaps: its current item moves to the dropped item's old zone and
                // is draggable as that zone allows; an item from outside any zone has nothing to
                // swap with and goes back. Otherwise the old zone, if any, is marked empty.
                if (dropZone.childDragHandler != null && dragHandler != dropZone.childDragHandler) {
                    if (dragHandler.parentZone == null) {
                        dragHandler.ReturnToStartParent();
                        return;
                    }
                    dropZone.childDragHandler.SetParentZone(dragHandler.parentZone, settings.hideDrops);
                    dropZone.childDragHandler.enabled = dragHandler.parentZone.settings.canDrag;
                }
                else if (dragHandler.parentZone != null)
                    dragHandler.parentZone.childDragHandler = null;

                dragHandler.SetParentZone(dropZone, settings.hideDrops);
                dragHandler.enabled = canDrag;

                CheckCompletion();
            } else {
                // A type mismatch under the type rule sends the item back to where its drag
                // started.
                dragHandler.ReturnToStartParent();
            }
        }

        public bool HasTheSameZoneType(DragHandler dragHandler, DropZone dropZone) {
            return dragHandler.zoneType == dropZone.zoneType;
        }

        public void CheckCompletion() {
            foreach (var sourceZone in sourceZones) {
            }
        }

        [Serializable]
        public class Settings
        {
            public bool   debugOn;
            public bool   autoControl;
            public bool   dropOnSameZoneTypeOnly;
            public bool   hideDrops;
            public float  destroyMessageTime;
            public string itemDroppedInZoneMethod;
        }

        /// <summary>
        /// Calls made while a message is still alive are ignored, so at most one message from this
        /// manager exists at a time.
        /// </summary>
        public void ShowMessage(bool enable) {
            if (!message) {
                message = true;
                var messageGo = Instantiate(messagePrefab, messageParent.transform);
                StartCoroutine(DestroyMessageSeq(messageGo, settings.destroyMessageTime));
            }
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so a time scale of zero keeps the message up.
        /// </summary>
        IEnumerator DestroyMessageSeq(GameObject go, float destroyMessageTime) {
            yield return new WaitForSeconds(destroyMessageTime);
            Destroy(go);
            message = false;
        }

        /// <summary>
        /// The lists are filled only when they are empty, so lists assigned in the inspector are
        /// kept.
        /// </summary>
        private void CheckReferences() {
            if (rootTransform == null)
                rootTransform = this.transform;

            if (!sourceZones.Any())
                sourceZones = Tools.ReturnChildListMonoBehaviour<DropZone>(sourceParent);
            if (!targetZones.Any())
                targetZones = Tools.ReturnChildListMonoBehaviour<DropZone>(targetParent);
        }
    }

}
