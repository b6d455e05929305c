/*
 * RectTransform helpers. They copy another rect's position, scale, size and pivot, measure
 * world-space width and height from the corners, and size a rect to the screen resolution.
 */
using UnityEngine;

namespace Template.Helpers
{
    public static class RectTransofrmExtensions
    {
        public static void MatchOther(this RectTransform rt, RectTransform other)
        {
            // The other rect's pivot is read first and applied last, after position, scale and
            // size have been copied.
            var piv = other.pivot;
            rt.position = other.position;
            rt.localScale = other.localScale;
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, other.rect.width);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, other.rect.height);
            rt.pivot = piv;
        }

        public static float ReturnWorldWidth(this RectTransform rt)
        {
            var worldCorners = new Vector3[4];
            rt.GetWorldCorners(worldCorners);
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order. Width is measured along the bottom edge and height along the left edge, so a
            // rotated rect does not give its bounding box.
            return worldCorners[3].x - worldCorners[0].x;
        }

        public static float ReturnWorldHeight(this RectTransform rt)
        {
            var worldCorners = new Vector3[4];
            rt.GetWorldCorners(worldCorners);
            return worldCorners[1].y - worldCorners[0].y;
        }

        public static void FitToScreenSize(this RectTransform rt)
        {
            // Screen.currentResolution is the display's resolution. sizeDelta matches the rect's
            // real size only when its anchors meet at one point.
            rt.sizeDelta = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
        }

    }
}
