/*
 * Fills one leaderboard row from a user's data. The rank and avatar come from the caller.
 * LeaderboardPanel passes a 1-based rank and a sprite that can be null, and a null sprite clears
 * the image.
 */
using Template.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>One user's row on the leaderboard: rank, name, final score and avatar.</summary>
    public class LeaderboardItem : MonoBehaviour
    {
        public TextMeshProUGUI rankTxt;
        public TextMeshProUGUI usernameTxt;
        public TextMeshProUGUI scoreTxt;
        public Image avatarImage;

        public void UpdateContent(int rank, UserLeadData user, Sprite avatar)
        {
            Tools.UpdateText(rankTxt, rank.ToString());
            Tools.UpdateText(usernameTxt, user.username);
            Tools.UpdateText(scoreTxt, user.finalScore.ToString());
            Tools.UpdateSprite(avatarImage, avatar);
        }

        public class Factory : PlaceholderFactory<LeaderboardItem>
        {
        }
    }
}
