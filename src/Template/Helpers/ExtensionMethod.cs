/*
 * When fading to full alpha, CrossFadeAlphaFixed first sets the colour's alpha to 1 and instantly
 * cross-fades to 0, so the fade runs from transparent to fully opaque.
 */
using UnityEngine.UI;

namespace Template.Helpers
{
    public static class ExtensionMethod 
    {
        public static void CrossFadeAlphaFixed(this Graphic img, float alpha, float duration, bool ignoreTimeScale)
        {
            if(alpha == 1)
            {
                var col = img.color;
                col.a = 1; //fixes potential leftover alpha inaccuracy
                img.color = col;
                img.CrossFadeAlpha(0, 0, true);
            }
            img.CrossFadeAlpha(alpha, duration, ignoreTimeScale);
        }
    }
}
