/*
 * Opens and closes a scroll graphic by raising or lowering the fill amount of one or two panel
 * images. Toggle records the target state and delay, then starts one coroutine. The coroutine
 * waits, plays the optional open or close sound, steps the fill each frame while the game state is
 * in activeStates, and finally reports the open state to reporter. A Toggle made while a sequence
 * runs only updates the target, which the running loop reads each frame. liveUpdate lets Update
 * trigger one Toggle when the fill disagrees with settings.open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
	public class ScrollGUI : MonoBehaviour
	{
		[Serializable]
		public class Settings
		{
			public bool open;

			public float startDelay;
			public float openSpeed;
			public float closeSpeed;

			public string sfxOpen;
			public string sfxClose;

			public List<GameState> activeStates = new List<GameState>();
		}

		public Image leftTopPanel;
		public Image rightBottomPanel;

		public GameObject reporter;
		public bool liveUpdate;

		public Settings settings = new Settings();

		private string reporterFunc;
		private Coroutine coroutine;
		private StateManager stateManager;
		private AudioManager audioManager;


		[Inject]
		public void Construct(StateManager stateManager, AudioManager audioManager)
		{
			this.stateManager = stateManager;
			this.audioManager = audioManager;
		}

		void Update()
		{
			if (gameObject.activeInHierarchy && liveUpdate)
			{
				// For example, fill at 0 with open set starts opening. liveUpdate is then cleared,
				// so this fires only once until it is set again.
				if ((IsClosed() && settings.open) || (IsOpen() && !settings.open))
				{
					liveUpdate = false;
					Toggle(settings.startDelay, settings.open);
				}
			}
		}

		/// <summary>
		/// Sets the fill directly, with no sound and no report. A running sequence sees its target
		/// reached and ends on its next frame.
		/// </summary>
		public void ToggleImmediate(bool enable)
		{
			settings.open = enable;
			SetScrollValue(enable ? 1 : 0);
		}

		public void Toggle(float delay, bool enable, string reporterFunc = null)
		{
			settings.open = enable;
			settings.startDelay = delay;

			this.reporterFunc = reporterFunc;
			
			if (coroutine == null)
				coroutine = StartCoroutine("ToggleSeq");
			else
				Debug.Log("Scroll coroutine active, prev: " + settings.open + ", next: " + enable);
		}
		
		// Deactivating the object stops the sequence, so the next Toggle starts a new one.
		void OnDisable()
		{
			coroutine = null;
		}

		IEnumerator ToggleSeq()
		{
			yield return new WaitForSeconds(settings.startDelay);

			if ((settings.open && !Tools.IsNullOrEmpty(settings.sfxOpen)) ||
							(!settings.open && !Tools.IsNullOrEmpty(settings.sfxClose)))
			{
				audioManager.PlayEffectClip(0.0f, settings.open ? settings.sfxOpen : settings.sfxClose, true);
			}
			
			// Outside activeStates no step is taken, but the loop keeps waiting. It also ends if
			// the object is deactivated.
			while (gameObject.activeSelf && ((settings.open && !IsOpen()) || (!settings.open && !IsClosed())))
			{
				if (settings.activeStates.Contains(stateManager.gameState))
				{
					FillScroll(settings.open);
				}

				yield return null;
			}
			
			ReportToggle();
			coroutine = null;
		}

		/// <summary>
		/// Speeds are fill per second: openSpeed 2 opens from 0 in 0.5 s. Unity clamps
		/// Image.fillAmount to 0..1, so the &gt;= 1 and &lt;= 0 checks are reached.
		/// </summary>
		public void FillScroll(bool enable)
		{
			if (enable)
			{
				if (leftTopPanel != null)
					leftTopPanel.fillAmount += settings.openSpeed * Time.deltaTime;

				if (rightBottomPanel)
					rightBottomPanel.fillAmount += settings.openSpeed * Time.deltaTime;
			}
			else
			{
				if (leftTopPanel != null)
					leftTopPanel.fillAmount -= settings.closeSpeed * Time.deltaTime;

				if (rightBottomPanel)
					rightBottomPanel.fillAmount -= settings.closeSpeed * Time.deltaTime;
			}
		}

		public void SetScrollValue(float value)
		{
			if (leftTopPanel != null)
				leftTopPanel.fillAmount = value;

			if (rightBottomPanel)
				rightBottomPanel.fillAmount = value;
		}
		
		/// <summary>
		/// Uses whichever panels are assigned. With none assigned, both IsOpen and IsClosed return
		/// false.
		/// </summary>
		public bool IsOpen()
		{
			if (leftTopPanel != null && rightBottomPanel != null)
				return leftTopPanel.fillAmount >= 1 && rightBottomPanel.fillAmount >= 1;

			if (leftTopPanel != null && rightBottomPanel == null)
				return leftTopPanel.fillAmount >= 1;
			
			if (leftTopPanel == null && rightBottomPanel != null)
				return rightBottomPanel.fillAmount >= 1;

			return false;
		}

		public bool IsClosed()
		{
			if (leftTopPanel != null && rightBottomPanel != null)
				return leftTopPanel.fillAmount <= 0 && rightBottomPanel.fillAmount <= 0;

			if (leftTopPanel != null && rightBottomPanel == null)
				return leftTopPanel.fillAmount <= 0;
			
			if (leftTopPanel == null && rightBottomPanel != null)
				return rightBottomPanel.fillAmount <= 0;

			return false;
		}

		private void ReportToggle()
		{
			// SendMessage calls the named method on the reporter's components with the open flag.
			// Nothing is sent when Toggle got no method name.
			if (reporter != null && reporterFunc != null)
				reporter.SendMessage(reporterFunc, IsOpen());
		}

		

	}
}
