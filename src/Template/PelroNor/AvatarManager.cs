/*
 * Holds the avatar list from injected settings, together with the login and game settings.
 * Together these resolve the active user's avatar sprite. Construct must run through injection
 * before either method is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Template.Helpers;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>The avatars a player can pick, and the sprite of the active user's avatar.</summary>
    public class AvatarManager
    {
        [Serializable]
        public class Settings : BaseSettings
        {
            public List<AvatarItem.Settings> avatars = new List<AvatarItem.Settings>();
        }

        private Settings settings;
        private LoginManager loginManager;
        private GameManager.Settings gameManagerSettings;

        [Inject]
        public void Construct(Settings settings, LoginManager loginManager, GameManager.Settings gameManagerSettings)
        {
            this.settings = settings;
            this.loginManager = loginManager;
            this.gameManagerSettings = gameManagerSettings;
        }

        public List<AvatarItem.Settings> ReturnAvatarItems()
        {
            return settings.avatars;
        }

        /// <summary>The default user avatar until the user has chosen one.</summary>
        public Sprite ReturnCurrentAvatarSprite()
        {
            // This is -1 when there is no active user or no custom data.
            int avatarId = loginManager.activeUserData?.userCustomData?.avatarId ?? -1;
            // The first avatar with the matching id is used. If no avatar has that id, for example
            // the id -1, the game's default avatar sprite is returned.
            AvatarItem.Settings avatar = settings.avatars.FirstOrDefault(item => item.id == avatarId);
            return avatar != null ? avatar.sprite : gameManagerSettings.defaultUserAvatar;
        }
    }
}
