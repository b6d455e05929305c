/*
 * Jumps a ScrollRect to one end by setting normalizedPosition, where y is 1 at the top and 0 at
 * the bottom. Both methods also set x to 0, the left edge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
    public static class ScrollRectExtensions
    {
        public static void ScrollToTop(this ScrollRect scrollRect)
        {
            scrollRect.normalizedPosition = new Vector2(0, 1);
        }
        public static void ScrollToBottom(this ScrollRect scrollRect)
        {
            scrollRect.normalizedPosition = new Vector2(0, 0);
        }
    }
}
