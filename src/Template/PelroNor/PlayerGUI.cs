/*
 * Writes the player's name, avatar, mentor name and mentor picture into the map's player bar
 * through the Tools helpers; the score is set separately and arrives already formatted as text.
 */
using Template.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Template.PelroNor
{
    /// <summary>The level map's player bar: name, avatar, mentor and score.</summary>
    public class PlayerGUI : MonoBehaviour
    {
        public TextMeshProUGUI userNameTxt;
        public Image avatarImage;
        public TextMeshProUGUI mentorNameTxt;
        public Image mentorImage;
        public TextMeshProUGUI scoreTxt;

        public void UpdateGUI(string userName, Sprite avatarSprite, string mentorName, Sprite mentorSprite)
        {
            Tools.UpdateText(userNameTxt, userName);
            Tools.UpdateSprite(avatarImage, avatarSprite);
            Tools.UpdateText(mentorNameTxt, mentorName);
            Tools.UpdateSprite(mentorImage, mentorSprite);
        }

        public void UpdateScore(string score)
        {
            Tools.UpdateText(scoreTxt, score);
        }
    }
}
