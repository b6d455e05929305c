/*
 * Keeps this RectTransform at the leading edge of an image's fill, so a marker rides along the end
 * of a filled bar. The image's width and position are cached on enable. Example: the image is at x
 * 0, width 200, fill 0.25 and offset 0. The marker goes to 0 − 100 + 50 = −50, and y follows the
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
    public class FillImageEdge : MonoBehaviour
    {
        public bool  enable;
        public Image image;
        public float offset;

        private Vector2       imagePoint;
        private RectTransform imageRect;
        private float         imageLength;

        private void OnEnable() {
            imageRect   = image.GetComponent<RectTransform>();
            // Cached once, so a resize or move of the image while this is enabled is not picked
            // up.
            imageLength = imageRect.rect.width;
            imagePoint  = imageRect.anchoredPosition;
        }

        private void Update() {
            if (gameObject.activeInHierarchy && enable) {
                GetComponent<RectTransform>().anchoredPosition = new Vector2(imagePoint.x - imageLength / 2 + image.fillAmount * imageLength + offset,
                                                                             imagePoint.y);
            }
        }
    }
}
