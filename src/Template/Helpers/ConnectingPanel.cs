/*
 * A status panel that shows a message and, once it has been active for a set delay, reveals the
 * retry and logout buttons. Show turns the GameObject on or off and sets the text. OnEnable hides
 * the buttons and resets the timer. Update adds frame time to the timer and shows both buttons
 * once the delay has passed. A retry click resets the buttons and timer before raising its event,
 * so the delay starts over; a logout click only raises its event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

namespace Template.Helpers
{
	public class ConnectingPanel : MonoBehaviour
	{
		[Header("Setup")]
		public Button retryCallButton;
		public Button logoutCallButton;
		public TextMeshProUGUI messageTxt;
		public UnityEvent retryButtonClicked;
		public UnityEvent logoutButtonClickd;
		
		float retryButtonShowCooldown;
		
		public Settings settings = new Settings ();

		[Serializable]
		public class Settings : BaseSettings
		{
			public float retryButtonShowDelay;
		}
		
		public void Show(bool enable, string messageTxt = null)
		{
			this.gameObject.SetActive(enable);
			UpdateMessageTxt(messageTxt);
		}

		void OnEnable()
		{
			ShowButtons(false);
			retryButtonShowCooldown = 0;
		}
		
		void Update()
		{
			if (!this.gameObject.activeInHierarchy)
			{
				return;
			}            
			
			if (retryCallButton != null)
			{
				retryButtonShowCooldown += Time.deltaTime;
				// The comparison is strictly greater, so with a delay of 0 the buttons appear on
				// the first frame with nonzero deltaTime. The activeSelf check stops them being
				// re-shown every frame, and the logout button is shown together with retry.
				if (retryButtonShowCooldown > settings.retryButtonShowDelay && !retryCallButton.gameObject.activeSelf)
				{
					ShowButtons(true);
				}
			}
		}

		void ShowButtons(bool enable)
		{
			retryCallButton?.gameObject.SetActive(enable);
			logoutCallButton?.gameObject.SetActive(enable);
		}

		public void UpdateMessageTxt(string txt)
		{
			messageTxt?.SetText(txt, true);
		}
		
		public void ResetButtons()
		{
			ShowButtons(false);
			retryButtonShowCooldown = 0;
		}

		public void RetryCallButtonClicked()
		{
			ResetButtons();
			retryButtonClicked?.Invoke();
		}
		
		public void LogoutCallButtonClicked()
		{
			logoutButtonClickd?.Invoke();
		}
	}
}
