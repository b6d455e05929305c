/*
 * A drop target that passes accepted drops on to a DropZoneManager. OnDrop ignores drops while the
 * zone is inactive or its settings forbid dropping. Otherwise it finds a DragHandler on the
 * dragged object and, when a manager is set and the handler is active, hands the handler, this
 * zone and the canDrag flag to ItemDroppedInZone. Init replaces the whole settings object, not
 * single flags.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Template.Helpers
{
	public class DropZone : MonoBehaviour, IDropHandler
	{
		public DropZoneManager dropZoneManager;
		public int id;
		public ZoneType zoneType;
		public bool active;
		public DragHandler childDragHandler;
		
		public Settings settings = new Settings();

		[Serializable]
		public class Settings
		{
			public bool debugOn;
			public bool canDrop;
			public bool canDrag;
			
			public Settings(){}

			public Settings(bool canDrop, bool canDrag, bool debugOn)
			{
				this.canDrop = canDrop;
				this.canDrag = canDrag;
				this.debugOn = debugOn;
			}
		}

		public void Init(DropZoneManager dropZoneManager, int id, ZoneType zoneType, DropZone.Settings settings)
		{
			this.dropZoneManager = dropZoneManager;
			this.id = id;
			this.zoneType = zoneType;
			this.settings = settings;
		}

		public void OnDrop(PointerEventData eventData)
		{
			if (settings.debugOn)
			{
				Debug.Log("Drop on: " + gameObject.name);
			}
			
			if (!active || !settings.canDrop)
			{
				return;
			}

			// pointerDrag is the object the pointer started dragging; the handler may sit on it or
			// on any of its children.
			DragHandler dragHandler = eventData.pointerDrag.GetComponentInChildren<DragHandler>();
			if (dropZoneManager != null && dragHandler != null && dragHandler.active)
			{
				if (settings.debugOn)
				{
					Debug.Log(dragHandler.gameObject.name + " dropped on " + dragHandler.gameObject.name == null ? "" : dragHandler.gameObject.name + " dropped on " + gameObject.name);
				}
				dropZoneManager.ItemDroppedInZone(dragHandler, this, settings.canDrag);
			}
		}
	}
}
