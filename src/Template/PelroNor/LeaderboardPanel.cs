/*
 * Builds the leaderboard rows with the injected factory. Each row is placed under itemParent and
 * filled with a rank and the avatar sprite whose id matches the user's. The rows are kept in
 * items, so a later call can destroy them.
 */
using System;
using System.Collections.Generic;
using Template.Helpers;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>The leaderboard: one LeaderboardItem per user.</summary>
    public class LeaderboardPanel : MonoBehaviour
    {
        [Serializable]
        public class Settings : BaseSettings
        {
            public GameObject itemPrefab;
        }

        public Settings settings = new Settings();
        public Transform itemParent;
        public List<LeaderboardItem> items = new List<LeaderboardItem>();

        private LeaderboardItem.Factory itemFactory;
        private AvatarManager avatarManager;

        [Inject]
        public void Construct(Settings settings, LeaderboardItem.Factory itemFactory, AvatarManager avatarManager)
        {
            this.settings = settings;
            this.itemFactory = itemFactory;
            this.avatarManager = avatarManager;
        }

        public void CreateItems(LeaderboardData leaderboardData, bool clear)
        {
            // Without clear, new rows are added after the existing ones and their ranks continue:
            // with five rows already shown, three new users get ranks 6, 7 and 8.
            if (clear)
            {
                foreach (LeaderboardItem item in items)
                    Destroy(item.gameObject);
                items.Clear();
            }
            // Ranks follow the order of leaderboardData.users, because the panel does no sorting.
            foreach (UserLeadData user in leaderboardData.users)
            {
                LeaderboardItem item = itemFactory.Create();
                item.transform.PositionToParent(itemParent, 1f);
                // The rank is taken before the Add, which makes it 1-based. When no avatar has the
                // user's id, Find returns null and the row gets no sprite.
                item.UpdateContent(items.Count + 1, user, avatarManager.ReturnAvatarItems().Find(avatar => avatar.id == user.avatarId)?.sprite);
                items.Add(item);
            }
        }

        public void ShowPanel(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public void CloseButtonClicked()
        {
            ShowPanel(false);
        }
    }
}
