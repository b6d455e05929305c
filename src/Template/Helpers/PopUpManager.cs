/*
 * Builds collectible pop-ups. Each one comes from the injected factory and is parented at a target
 * transform, placed at local origin and scaled by sizeMultiplier. It then gets the default
 * settings and, from the item configured for the collectible type, its text and icon. The text is
 * prefix, sign, absolute value and suffix, with empty per-item prefix or suffix falling back to
 * the defaults through Tools.OrDefault.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
	public class PopUpManager
	{
		[Serializable]
		public class Settings
		{
			public GameObject popUpPrefab;
			public CollectiblePopUp.Settings defaultSettings = new CollectiblePopUp.Settings();

			public List<CollectiblePopUpItem> popUpItems = new List<CollectiblePopUpItem>();

			public CollectiblePopUpItem ReturnItem(CollectibleType collectibleType)
			{
				return popUpItems.FirstOrDefault(item => item.collectibleType == collectibleType);
			}

			public float sizeMultiplier = 1.0f;
		}

		[Serializable]
		public class CollectiblePopUpItem
		{
			public CollectibleType collectibleType;
			public Sprite sprite;
			public AudioClip collectSound;
			public string prefix;
			public string suffix;
		}

		public Settings settings = new Settings();
		private CollectiblePopUp.Factory collectiblePopUpFactory;

		[Inject]
		public void Construct(Settings settings, CollectiblePopUp.Factory collectiblePopUpFactory)
		{
			this.settings = settings;
			this.collectiblePopUpFactory = collectiblePopUpFactory;
		}

		public CollectiblePopUp CreatePopUpAndReturn(Transform targetPoint, CollectibleType type, int value)
		{
			var collectiblePU = collectiblePopUpFactory.Create();

			collectiblePU.transform.SetParent(targetPoint);
			collectiblePU.transform.localPosition = Vector3.zero;
			// A sizeMultiplier of 1 keeps the prefab's scale relative to its new parent.
			collectiblePU.transform.localScale = Vector3.one * settings.sizeMultiplier;

			// Every pop-up receives the same defaultSettings object by reference.
			collectiblePU.UpdateSettings(settings.defaultSettings);

			// The first item for the type is used, and its fields are read directly below.
			CollectiblePopUpItem item = settings.ReturnItem(type);

			// A value of -5 with empty affixes gives "-5"; zero counts as positive and gives "+0".
			collectiblePU.Init(Tools.OrDefault(item.prefix, settings.defaultSettings.prefix) + (value >= 0 ? "+" : "-") 
					+ Mathf.Abs(value).ToString() + Tools.OrDefault(item.suffix, settings.defaultSettings.suffix), item.sprite);

			return collectiblePU;
		}

	}
}
