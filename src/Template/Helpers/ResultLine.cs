/*
 * A result row with label and value texts. Show toggles the row and its texts, can set the value,
 * and can fade the texts in to a given alpha.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Template.Helpers
{
	public class ResultLine : MonoBehaviour
	{
		public string description;
		public TextMeshProUGUI labelTxt;
		public TextMeshProUGUI valueTxt;
	
		private List<TextMeshProUGUI> texts;


		public void UpdateLabel(string txt)
		{
			Tools.UpdateText(labelTxt, txt);	
		}
		public void UpdateValue(string txt)
		{
			Tools.UpdateText(valueTxt, txt);
		}
		
		/// <summary>
		/// A null value leaves the current value text unchanged.
		/// </summary>
		public void Show(bool enable, string value = null, bool fade = true, float alpha = 1.0f, float duration = 0.5f)
		{
			gameObject.SetActive(enable);
			if (value != null)
				UpdateValue(value);

			ShowTexts(enable, fade, alpha, duration);

		}
		
		public void ShowTexts(bool enable, bool fade = true, float alpha = 1.0f, float duration = 0.5f)
		{
			// The list is rebuilt on each call, so it always holds the current label and value
			// references.
			texts = new List<TextMeshProUGUI>()
			{	labelTxt,
				valueTxt
			};

			foreach (var text in texts)
			{
				if (text == null)
					continue;

				text.gameObject.SetActive(enable);

				if (fade)
				{
					// Alpha first jumps to 0 at once and then fades to the target alpha over
					// duration, so each call restarts the fade from invisible.
					text.CrossFadeAlpha(0.0f, 0.0f, true);
					text.CrossFadeAlpha(alpha, duration, true);
				}
			}
		}

	}
}
