/*
 * Animates a progress text by appending repeatTxt every cooldown seconds while active, and
 * starting over once repeats copies are shown. Enabling the object clears the text, resets both
 * counters and restores active from startActive.
 */
using System;
using TMPro;
using UnityEngine;

namespace Template.Helpers
{
	public class ProgressTextUI : MonoBehaviour
	{
		[Serializable]
		public class Settings
		{
			public bool debugOn;
			public bool startActive;
			public string repeatTxt;
			public float cooldown;
			public int repeats;
		}

		public Settings settings = new Settings();

		public TextMeshProUGUI progressTxt;
		public bool active;
		private float cooldownCounter;
		private int repeatCounter;

		void OnEnable()
		{
			progressTxt.text = "";
			active = settings.startActive;

			cooldownCounter = 0;
			repeatCounter = 0;
		}

		void Update()
		{
			if (gameObject.activeInHierarchy && gameObject.activeSelf && active)
			{
				cooldownCounter += Time.deltaTime;

				if (cooldownCounter > settings.cooldown)
				{
					// With repeats 3, the ticks show 1, 2 and 3 copies. The fourth tick clears the
					// text and shows one copy again, with the counter restarted at 1 to count it.
					if (++repeatCounter > settings.repeats)
					{
						progressTxt.text = "";
						repeatCounter = 1;
					}

					progressTxt.text += settings.repeatTxt;

					cooldownCounter = 0;
				}
			}
		}


	}
}
