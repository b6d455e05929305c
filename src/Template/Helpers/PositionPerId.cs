/*
 * Moves one object to the point whose id list contains a given id, using the first such point.
 * When isOn is set, this happens with selectedId every time the component is enabled. An unknown
 * id or an unassigned object leaves everything in place.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Template.Helpers
{
	public class PositionPerId : MonoBehaviour
	{
		public List<TransformListIdSet> points = new List<TransformListIdSet>();

		public GameObject gameObjectToPosition;
		public bool isOn;
		public int selectedId;

		void OnEnable()
		{
			if (isOn)
				UpdatePosition(selectedId);
		}

		public void UpdatePosition(int id)
		{
			var pointSet = points.FirstOrDefault(item => item.ids.Contains(id));
			if (pointSet != null && gameObjectToPosition != null)
				Tools.PositionToParent(gameObjectToPosition.transform, pointSet.transform, 1.0f);
		}
	}
}
