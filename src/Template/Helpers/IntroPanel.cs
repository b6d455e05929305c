/*
 * Drives an intro screen with fade and text animations timed by injected settings. Show(true)
 * activates the root, fades the image and plays the enter animation, then lifts the interaction
 * blocker after fadeInDuration. Show(false) plays the exit and, after the same delay, restores the
 * blocker and deactivates the root. IntroCompleted hides the panel and raises onComplete once that
 * delay has passed.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Template.Helpers
{
    public class IntroPanel : MonoBehaviour
    {
        [Header("Setup")]
        public GameObject rootObject;
        public EnterExitTxtAnimation enterExitAnimation;
        public FadeImage fadeImage;
        public Image interactionBlocker;
        public UnityEvent<MenuDialog.Settings> initDialog;
        public UnityEvent onStart;
        public UnityEvent onContinueButtonClick;
        public UnityEvent onComplete;

        [Tooltip("Init from InstallerSettings")]
        public Settings settings;
        
        [Inject]
        public void Construct(Settings settings)
        {
            this.settings = settings;
            // References are checked at injection time, before any Show call. rootObject falls
            // back to this object, and the text animation to one found among the children.
            CheckReferences();
        }

        public void InitDialog()
        {
            initDialog?.Invoke(settings.introDialog);
        }

        public void Show(bool enable)
        {
            if (settings.debugOn)
            {
                Debug.Log(settings.panelName + " - Show: " + enable.ToString());
            }

            if (enable)
            {
                ActivatePanel(true);
            }

            fadeImage.InitSettings(new FadeImage.Settings(settings.fadeOutDuration, settings.fadeInDuration));
            // The image is given the inverse of enable. The fade settings are rebuilt on every
            // call, so changed durations take effect on the next Show.
            fadeImage.ShowImageFaded(!enable);
            this.enterExitAnimation.PlayAnimation(enable);
            this.InvokeDelayed(() =>
            {
                SetInteraction(enable);
            }, settings.fadeInDuration);

			if (!enable)
            {
                // Deactivation waits for the fade, because switching the root off at once would
                // cut the exit animation short.
                this.InvokeDelayed(() => {ActivatePanel(enable);}, settings.fadeInDuration);
            }
        }

        public void ActivatePanel(bool enable)
        {
            rootObject?.SetActive(enable);
        }

        public void SetInteraction(bool enable)
        {
            interactionBlocker.raycastTarget = !enable;
        }

        public void StartIntro()
        {
            if (settings.debugOn)
            {
                Debug.Log(settings.panelName + " - Start Intro");
            }
            onStart?.Invoke();
        }

        public void ContinueButtonClicked()
        {
            if (settings.debugOn)
            {
                Debug.Log(settings.panelName + " - Continue Button Clicked");
            }
            onContinueButtonClick?.Invoke();
        }

        public void IntroCompleted()
        {
            // onComplete is scheduled before the panel is hidden and fires after the same
            // fadeInDuration delay as the root's deactivation.
            this.InvokeDelayed(() => { ClosePanelDelayed(true); }, settings.fadeInDuration);
            Show(false);
        }

        void ClosePanelDelayed(bool dummy)
        {
            onComplete?.Invoke(); 
        }
		
		void CheckReferences()
        {
            if(rootObject == null)
            {
                rootObject = gameObject;
            }
			if(enterExitAnimation == null)
			{
				enterExitAnimation = GetComponentInChildren<EnterExitTxtAnimation>();
			}
		}
		
		[System.Serializable]
		public class Settings : BaseSettings
		{
			public string panelName = "IntroPanel";
			public MenuDialog.Settings introDialog;
			public float fadeInDuration;
			public float fadeOutDuration;
		}
	}
}
