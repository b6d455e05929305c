using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
    public class ArrowsGUI : MonoBehaviour
    {
        public Settings settings = new Settings();
        [System.Serializable]
        public class Settings
        {
            public float pingPongSpeed = 0;
            public float pingPongDistance = 0;
        }

        public Image leftArrow;
        public Image rightArrow;
        public bool active = false;

        private float startingPoint;
        private float counter;
        private void Awake()
        {
            startingPoint = leftArrow.transform.localPosition.x;
        }

        public void Activate(bool enable)
        {
            active = enable;
        }

        private void FixedUpdate()
        {
            if (!active) return;

            // Moves the left arrow between 0 and distance and the right arrow between 0 and
            // -distance, so they bounce toward and away from each other. Each keeps its own y, and
            // startingPoint is not used.
            leftArrow.rectTransform.anchoredPosition = new Vector2(Mathf.PingPong((Time.time * settings.pingPongSpeed), settings.pingPongDistance), leftArrow.rectTransform.anchoredPosition.y);
            rightArrow.rectTransform.anchoredPosition = new Vector2(-Mathf.PingPong((Time.time * settings.pingPongSpeed), settings.pingPongDistance), rightArrow.rectTransform.anchoredPosition.y);
        }
    }
}
