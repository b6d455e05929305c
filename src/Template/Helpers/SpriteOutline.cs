/*
 * Drives an outline shader on a material chosen by targetType: a SpriteRenderer's shared material,
 * or a new material made for a UI Image. OnEnable finds the material and writes the configured
 * color and thickness to it. While isOn and blink are set, Update ping-pongs the outline alpha
 * between min and max each frame. Init can replace the settings with a copy. ActivateOutline and
 * FocusOutline change the color's alpha before writing it to the material.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Template.Helpers
{
	public class SpriteOutline : MonoBehaviour
	{
		public enum TargetType
		{
			Sprite,
			Image
		}

		[Serializable]
		public class Settings
		{
			public TargetType targetType;

			[Header("Outline properties")]

			[JsonIgnore]
			public Color outlineColor;

			public float fadeSpeed;

			public float outlineThickness;

			[Range(0, 1)]
			public float minOutlineAlpha;
			[Range(0, 1)]
			public float maxOutlineAlpha;

			[Header("Shader properties")]

			[Tooltip("Shader of the rendering material")]
			public string shader;

			public string spriteTintProperty;
			public string outlineColorProperty;
			public string outlineThicknessProperty;
		}

		/// <summary>
		/// Every method reads these settings, so they must come from the inspector or from Init
		/// before the component is enabled; Init ignores null.
		/// </summary>
		[SerializeField]
		private Settings settings = null;
		private Material spriteMaterial = null;
		/// <summary>
		/// FocusOutline uses this color when no focus color is given.
		/// </summary>
		private Color defaultColor;
		public bool isOn;
		public bool blink;

		void OnEnable()
		{
			CheckReferences();

			// Only outlineColorProperty is checked before both color and thickness are written.
			if (spriteMaterial != null && spriteMaterial.HasProperty(settings.outlineColorProperty))
			{
				SetColor(settings.outlineColor);
				SetThickness(settings.outlineThickness);
			}
			else
				Debug.LogError("There is no outline material on game object " + gameObject.name);
		}

		void Update()
		{
			if (isOn)
				FadeOutline(Time.time);
		}
		
		public void ActivateOutline(bool isActive, bool isBlinking = false)
		{
			CheckReferences();

			isOn = isActive;
			blink = isBlinking;

			// Hiding sets the alpha to 0 and showing sets it to maxOutlineAlpha; the color is then
			// written to the material.
			ShowSpriteAlpha(isOn);
			SetColor(settings.outlineColor);
		}

		public void Init(Settings settings, Color defaultColor = default(Color))
		{
			if (settings != null)
			{
				// Later color changes work on this copy. The JSON copy skips the outline color, so
				// it is copied by hand.
				this.settings = Tools.CloneJson(settings);
				this.settings.outlineColor = settings.outlineColor;
				this.defaultColor = defaultColor;
			}
		}

		public void ShowSpriteAlpha(bool isActive)
		{
			settings.outlineColor.a = isActive ? settings.maxOutlineAlpha : 0;
		}

		public Color GetColor()
		{
			return settings.outlineColor;
		}

		public void SetColor(Color newColor)
		{
			settings.outlineColor = newColor;
			spriteMaterial.SetColor(settings.outlineColorProperty, settings.outlineColor);
		}

		public void SetThickness(float thickness)
		{
			settings.outlineThickness = thickness;
			spriteMaterial.SetFloat(settings.outlineThicknessProperty, settings.outlineThickness);
		}

		private void FadeOutline(float time)
		{
			if (blink)
			{
				// With min 0.2, max 0.6 and fadeSpeed 1, alpha swings between 0.2 and 0.6 and back
				// every 0.8 seconds.
				settings.outlineColor.a = Mathf.Clamp(settings.minOutlineAlpha, 0, 1) + Mathf.PingPong(time * settings.fadeSpeed, settings.maxOutlineAlpha - Mathf.Clamp(settings.minOutlineAlpha, 0, 1));
				SetColor(settings.outlineColor);
			}
		}

		public void FocusOutline(bool onFocus, Color focusColor = default)
		{
			// default(Color) is transparent black, so passing that exact color also selects
			// defaultColor.
			if (focusColor == default(Color))
				focusColor = defaultColor;
			
			if (onFocus)
				focusColor.a = settings.maxOutlineAlpha;
			else
				focusColor.a = settings.minOutlineAlpha;

			SetColor(focusColor);
		}
		
		private void CheckReferences()
		{
			// The lookup runs only while no material is held, so a failed sprite lookup is retried
			// on the next call.
			if (spriteMaterial == null)
			{
				switch (settings.targetType)
				{
					case TargetType.Sprite:
						// Writes to a shared material affect every renderer that uses that
						// material asset.
						var renderer = GetComponent<SpriteRenderer>();
						if (renderer != null)
							spriteMaterial = renderer.sharedMaterial;
						break;
					case TargetType.Image:
						// Each Image gets its own material built from the named shader, so outline
						// values are per component.
						spriteMaterial = new Material(Shader.Find(settings.shader));
						var image = GetComponent<Image>();
						if (image != null)
							image.material = spriteMaterial;
						break;
					default:
						break;
				}
			}
		}

	}

}
