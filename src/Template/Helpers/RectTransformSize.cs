/*
 * Sets the RectTransform's size to (x, y) at one point chosen by executeOrder: injection
 * Construct, Initialize, Awake, OnEnable or Start. UpdateSize depends on rect, which only
 * Construct fetches.
 */
using Zenject;
using UnityEngine;

namespace Template.Helpers 
{
	[RequireComponent(typeof(RectTransform))]
	public class RectTransformSize : MonoBehaviour, IInitializable
	{
		public float x;
		public float y;

		public ExecuteOrder executeOrder;

		private RectTransform rect;
		

		[Inject]
		public void Construct()
		{
			CheckReferences();
			if (executeOrder == ExecuteOrder.construct)
				UpdateSize();
		}

		[Inject]
		public void Initialize()
		{
			if (executeOrder == ExecuteOrder.initialization)
				UpdateSize();
		}

		void Awake()
		{
			if (executeOrder == ExecuteOrder.awake)
				UpdateSize();
		}

		/// <summary>
		/// With the enable order, the size is reapplied on every enable.
		/// </summary>
		void OnEnable()
		{
			if (executeOrder == ExecuteOrder.enable)
				UpdateSize();
		}


		void Start()
		{
			if (executeOrder == ExecuteOrder.start)
				UpdateSize();
		}

		void UpdateSize()
		{
			rect.sizeDelta = new Vector2(x, y);
		}

		void CheckReferences()
		{
			rect = GetComponent<RectTransform>();
		}

	}
}
