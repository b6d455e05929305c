/*
 * A draggable UI element driven by Unity's drag interfaces, with the active flag gating each drag.
 * At drag start it records its sibling index and can leave a placeholder in its old slot. It then
 * lifts itself onto the root transform and turns off raycasts so drop zones underneath get the
 * drop. While dragging it follows the pointer in world space. At drag end it notifies the reporter
 * through SendMessage and, if no zone has claimed it, can go back to its start parent. Zones claim
 * it through SetParentZone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Template.Helpers
{
	public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public Transform startParent;
		public Transform rootTransform;
		public Image image;
		public CanvasGroup canvasGroup;
		/// <summary>
		/// When this is unset, OnDrag projects through Camera.main instead.
		/// </summary>
		public Camera customCamera;
		
		public int id;
		public ZoneType zoneType;
		public bool active;
		public DropZone parentZone;
		public GameObject reporter;
		
		public Settings settings = new Settings();
		
		/// <summary>
		/// Captured at drag start and reapplied by ReturnToStartParent so the item returns to its
		/// old slot. It is 0 before any drag.
		/// </summary>
		int siblingIndex;
		PlaceHolderParent placeHolderParent;
		PlaceHolderChild emptyPlaceHolder;
		
		[Serializable]
		public class Settings
		{
			public bool debugOn;
			public bool preserveAspect;
			public bool setNativeSize;
			public bool useImageSizeModifier;
			public bool autoReturnToStartParent;
			public bool keepEmptySpaceWhileDragging;
			public bool keepEmptySpaceAfterDropping;
			public GameObject emptyPrefab;
		}

		void Awake()
		{
			CheckReferences();
		}

		/// <summary>
		/// Start runs after Awake. A start parent with no DropZone leaves parentZone null.
		/// </summary>
		void Start()
		{
			if (startParent == null)
			{
				startParent = transform.parent;
			}
			if (parentZone == null)
			{
				parentZone = startParent.GetComponent<DropZone>();
			}
		}

		public void Init(ZoneType zoneType, Transform rootTransform, bool debugOn)
		{
			this.zoneType = zoneType;
			this.rootTransform = rootTransform;
			settings.debugOn = debugOn;
		}
		
		/// <summary>
		/// This overload leaves the item inactive, so every drag callback is ignored until
		/// something sets active to true.
		/// </summary>
		public void Init(int id, Sprite sprite, ZoneType zoneType, Transform rootTransform)
		{
			image.sprite = sprite;
			if (settings.preserveAspect)
			{
				image.preserveAspect = true;
			}
			if (settings.setNativeSize)
			{
				image.SetNativeSize();
			}
			this.id = id;
			this.zoneType = zoneType;
			this.rootTransform = rootTransform;
			active = false;
		}

		public void SetImageSizeModifier(float imageSizeModifier)
		{
			if (settings.useImageSizeModifier)
			{
				image.gameObject.transform.localScale = Vector3.one * imageSizeModifier;
			}
		}

		public void UpdateImage(Sprite sprite)
		{
			Tools.UpdateSprite(image, sprite);
		}

		
		public void OnBeginDrag(PointerEventData eventData)
		{
			if (!active)
			{
				return;
			}
			if (settings.debugOn)
			{
				Debug.Log(gameObject.name + " BeginDrag");
			}
			
			siblingIndex = transform.GetSiblingIndex();
			// The placeholder keeps the vacated slot at the old sibling index, and the reporter is
			// told about it so it can track it.
			if (settings.keepEmptySpaceWhileDragging)
			{
				placeHolderParent = startParent.GetComponentInChildren<PlaceHolderParent>();
				if (placeHolderParent != null)
				{
					emptyPlaceHolder = placeHolderParent.CreateAndReturnChild();
					emptyPlaceHolder.transform.SetSiblingIndex(siblingIndex);
					if (reporter != null)
					{
						reporter.SendMessage("DragHandlerSetPlaceHolder", emptyPlaceHolder);
					}
				}
			}
			
			// Reparenting to the root while keeping the world position lifts the item out of its
			// layout without a visible jump.
			transform.SetParent(rootTransform, true);
			// With raycasts off, the pointer reaches the zone underneath, so that zone's OnDrop
			// can fire for this drag.
			image.raycastTarget = false;
			canvasGroup.blocksRaycasts = false;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!active)
			{
				return;
			}            

			Vector3 newPos = eventData.position;
			// ScreenToWorldPoint reads z as the distance from the camera. For a camera at z -10,
			// the distance is 10, which lands on world z 0 when the camera looks along +z.
			newPos.z = (customCamera != null ? customCamera.transform.position.z : Camera.main.transform.position.z) * -1;
			transform.position = (customCamera != null ? customCamera.ScreenToWorldPoint(newPos) : Camera.main.ScreenToWorldPoint(newPos));
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			// The log runs before the active check, so inactive items still log EndDrag.
			if (settings.debugOn)
			{
				Debug.Log(gameObject.name + " EndDrag");
			}
			
			if (!active)
			{
				return;
			}

			if (reporter != null)
			{
				reporter.SendMessage("DragHandlerOnEndDrag", eventData);
			}
			
			// Still under the root means no zone took the item; a zone that took it, or sent it back,
			// has already reparented it.
			if (transform.parent == rootTransform)
			{
				if (settings.autoReturnToStartParent)
				{
					ReturnToStartParent();
				}
			}			
			
			// Raycasts come back on whether the item was taken, returned or left under the root.
			image.raycastTarget = true;
			canvasGroup.blocksRaycasts = true;
		}

		public void ReturnToStartParent()
		{
			if (settings.debugOn)
			{
				Debug.Log(gameObject.name + " ReturnToStartParent: " + startParent.name);
			}
			
			// Any placeholder made at drag start is removed before the item takes its slot back.
			if (emptyPlaceHolder != null && placeHolderParent != null)
			{
				placeHolderParent.RemoveChild(emptyPlaceHolder);
			}
			transform.SetParent(startParent);
			transform.localPosition = Vector2.zero;
			if (settings.setNativeSize)
			{
				image.SetNativeSize();
			}
			transform.SetSiblingIndex(siblingIndex);
		}

		public void SetParentZone(DropZone parentZone, bool hide)
		{
			if (settings.debugOn)
			{
				Debug.Log(gameObject.name + " SetParentZone: " + parentZone.name);
			}
			this.parentZone = parentZone;
			parentZone.childDragHandler = this;
			// Setting worldPositionStays to false and zeroing the local position snaps the item
			// onto the zone's origin. Making the zone the start parent means later returns come
			// back here.
			transform.SetParent(parentZone.transform, false);
			transform.localPosition = Vector3.zero;
			startParent = parentZone.transform;
			if (settings.setNativeSize)
			{
				image.SetNativeSize();
			}
			if (hide)
			{
				// Hiding happens after the move, so the item stays registered as the zone's child
				// while it is inactive.
				gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Called from Awake to fill in missing references: the first child Image, the hierarchy
		/// root as the drag layer, and the object itself as the SendMessage reporter.
		/// </summary>
		void CheckReferences()
		{
			if (image == null)
			{
				image = GetComponentInChildren<Image>();
			}
			if (rootTransform == null)
			{
				rootTransform = transform.root;
			}
			if (reporter == null)
			{
				reporter = gameObject;
			}
		}
	}
}
