/*
 * A serializable setting entry with a description, a text and a selected index. Subclasses can
 * override ItemCount and Debugger; the base reports zero items and logs an out-of-range warning.
 */
using System;
using UnityEngine;

namespace Template.Helpers
{

	[Serializable]
	public class SettingItem
	{
		public string description;
		public string text;
		public int selectedItemIndex;

		public virtual int ItemCount()
		{
			return 0;
		}

		public virtual void Debugger(int index, int listCount)
		{
			Debug.LogWarning("Index " + index + " out of list range: " + listCount);
		}
	}

}
