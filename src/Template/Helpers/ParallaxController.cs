/*
 * Shifts background layers in proportion to how far an origin transform has moved since the last
 * accepted move. Other code must call OriginMoved. It ignores moves whose x change is below
 * minStep, scales the full delta by each layer's offset, and only then stores the new origin
 * position. Small moves therefore add up until their total passes the threshold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Template.Helpers
{
	public class ParallaxController : MonoBehaviour
	{
		[Serializable]
		public class ParallaxLayer
		{			
			public Transform transfrom;
			public Vector3 offset;
		}

		[Serializable]
		public class Settings
		{
			public bool debugOn;
			public float minStep;
			public bool useStandardOffsetStep;
			public Vector3 standardOffsetStep;
		}

		public Transform origin;
		public List<ParallaxLayer> layers;

		public Settings settings;

		/// <summary>
		/// Set in Start and updated only after a move that passes the threshold.
		/// </summary>
		private Vector3 lastOriginPosition = new Vector3();


		void Start()
		{
			lastOriginPosition = origin.position;
		}

		public void OriginMoved()
		{
			if (origin == null)
			{
				Debug.LogWarning("Missing Parallax Origin");
				return;
			}

			var originDeltaMovement = origin.position - lastOriginPosition;

			// Only the x component is tested: with minStep 0.1, a delta of (0.05, 2, 0) is skipped
			// despite the large y change.
			if (Mathf.Abs(originDeltaMovement.x) < settings.minStep)
				return;

			if (settings.debugOn)
				Debug.Log("Parallax moved: " + originDeltaMovement.x);

			foreach (var layer in layers)
			{
				if (layer == null)
					continue;

				ParallaxEffect(layer, originDeltaMovement);
			}

			lastOriginPosition = origin.position;
		}

		private void ParallaxEffect(ParallaxLayer layer, Vector3 deltaMovement)
		{
			var offsetToUse = ReturnLayerOffset(layer);

			if (settings.debugOn)
				Debug.Log("Layer " + layers.IndexOf(layer) + " offset: " + offsetToUse);

			layer.transfrom.position += new Vector3(
				deltaMovement.x * offsetToUse.x,
				deltaMovement.y * offsetToUse.y,
				deltaMovement.z * offsetToUse.z);
		}

		/// <summary>
		/// With the standard step, the layer at index i gets one minus i times the step. For step
		/// (0.2, 0.2, 0), index 2 gets (0.6, 0.6, 1) and so moves 60% of the origin's x and y.
		/// IndexOf uses the first equal entry.
		/// </summary>
		private Vector3 ReturnLayerOffset(ParallaxLayer layer)
		{
			return settings.useStandardOffsetStep ? 
				Vector3.one - (layers.IndexOf(layer) * settings.standardOffsetStep) : layer.offset;
		}
	}
}
