/*
 * Fills one final results row through Tools.UpdateText and UpdateSprite. These skip any field that
 * is not assigned, so a row may show only some of its parts.
 */
using Template.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>One unit's row of the final results: its result, badge bonus and badge.</summary>
    public class FinalResultItem : MonoBehaviour
    {
        public TextMeshProUGUI resultTxt;
        public TextMeshProUGUI badgeBonusTxt;
        public Image badgeImage;

        public void UpdateContent(string resultText, string badgeBonusText, Sprite sprite)
        {
            Tools.UpdateText(resultTxt, resultText);
            // A null bonus text is shown as empty text.
            Tools.UpdateText(badgeBonusTxt, badgeBonusText ?? "");
            Tools.UpdateSprite(badgeImage, sprite);
        }

        public class Factory : PlaceholderFactory<FinalResultItem>
        {
        }
    }
}
