using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
	public static class CanvasExtensions
	{
        public static Vector2 SizeToParent(this RawImage image, float padding = 0)
        {
            var parent = image.transform.parent.GetComponent<RectTransform>();
            var imageTransform = image.GetComponent<RectTransform>();

            if (!parent)
            {
                return imageTransform.sizeDelta;
            }

            //invert the padding to more handy percentage format
            padding = 1 - padding;

            float w = 0, h = 0;

            // check if there is more space w/h
            var ratio = (float)image.texture.width / (float)image.texture.height;

            var bounds = new Rect(0, 0, parent.rect.width, parent.rect.height);

            // At 90 or 270 degrees the image is shown sideways, so the bounds are swapped.
            if (Mathf.RoundToInt(imageTransform.localEulerAngles.z) % 180 == 90)
                bounds.size = new Vector2(bounds.height, bounds.width);

            //Size by height first
            h = bounds.height * padding;
            w = h * ratio;

            //If it doesn't fit, fallback to width;
            if (w > bounds.width * padding)
            {
                w = bounds.width * padding;
                h = w / ratio;
            }

            imageTransform.sizeDelta = new Vector2(w, h);

            return imageTransform.sizeDelta;
        }
	}
}
