/*
 * Round-trips a settings dictionary through SaveUtility with encryption on and checks three
 * things: the written file does not show the stored text, the same password reads it back, and a
 * different password throws.
 */
using System.Security.Cryptography;
using Template.Helpers;
using Xunit;

namespace Game.Tests
{
    public class SaveUtilityTests : SceneTest
    {
        /// <summary>
        /// The settings object is made without running any constructor, so only the fields set
        /// below have values and every other field keeps its default.
        /// </summary>
        static SaveUtility.Settings Settings(bool encrypt, string password)
        {
            var settings = (SaveUtility.Settings)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(SaveUtility.Settings));
            settings.settingsFileName = "settings";
            settings.useEncryption = encrypt;
            settings.encryptionPassword = password;
            settings.encryptionSalt = "salt-of-the-game";
            settings.encryptionInitialVector = "0123456789abcdef";
            return settings;
        }

        [Fact]
        public void EncryptedSaveHidesTheJsonAndNeedsTheSamePassword()
        {
            var data = new GameSavedSettings.SettingsDictionaries();
            data.settingsString["name"] = "Ann";
            Assert.True(new SaveUtility(Settings(true, "secret")).Save(data, SaveFileType.settings, false));
            // The base class pointed the persistent data path at saveFolder, so the file is read
            // from there under the settings file name.
            Assert.DoesNotContain("Ann", System.IO.File.ReadAllText(System.IO.Path.Combine(saveFolder, "settings")));
            Assert.Equal("Ann", new SaveUtility(Settings(true, "secret")).Load<GameSavedSettings.SettingsDictionaries>(SaveFileType.settings, false).settingsString["name"]);
            // Reading with another password throws a CryptographicException or a subtype of it.
            Assert.ThrowsAny<CryptographicException>(() => new SaveUtility(Settings(true, "wrong")).Load<GameSavedSettings.SettingsDictionaries>(SaveFileType.settings, false));
        }
    }
}
