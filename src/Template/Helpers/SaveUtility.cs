/*
 * Saves, loads and deletes JSON files in Application.persistentDataPath. Each path is built as the
 * data path, then folderSeparator, then the file name that Settings maps from a SaveFileType, then
 * an optional subtype suffix. Save serializes with Newtonsoft.Json and optionally encrypts with
 * AES before writing. Load reverses this by reading, decrypting and deserializing. The injected
 * Settings are copied into a private instance, so SetActiveUserFile changes only this utility's
 * file names.
 */
using Newtonsoft.Json;
using System.IO;
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    ///     Handles Save, Load and Delete file methods. 
    ///     Uses Newtonsoft.Json for json serializing / desirializing.
    /// </summary>
    public class SaveUtility // Needs PersistentDataPath
    {
        /// <summary>
        /// File names and encryption parameters. With useEncryption on, the same password, salt and
        /// IV must be used for saving and loading.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public string userDataFileName;
            public string settingsFileName;
            public string userListFileName;
            public string activationFileName;

            public bool useEncryption;
            public string encryptionPassword;
            public string encryptionSalt;

            [Tooltip("Needs to be 16 ASCII characters long")]
            public string encryptionInitialVector;

            /// <summary>
            /// Field-by-field copy, so later changes here never reach the injected original.
            /// </summary>
            public Settings(Settings settings)
            {
                userDataFileName = settings.userDataFileName;
                settingsFileName = settings.settingsFileName;
                userListFileName = settings.userListFileName;
                activationFileName = settings.activationFileName;

                useEncryption = settings.useEncryption;
                encryptionPassword = settings.encryptionPassword;
                encryptionSalt = settings.encryptionSalt;
                encryptionInitialVector = settings.encryptionInitialVector;
            }

            /// <summary>
            /// userData and userList have their own names. Every other type, including settings,
            /// maps to settingsFileName.
            /// </summary>
            public string ReturnFileNameFromType(SaveFileType saveFileType)
            {
                switch (saveFileType)
                {
                    case SaveFileType.userData:
                        return userDataFileName;

                    case SaveFileType.userList:
                        return userListFileName;

                    default:
                        return settingsFileName;
                }
            }
        }

        public Settings settings;
        public string folderSeparator = "/";

        [Inject]
        public SaveUtility(Settings settings) => this.settings = new Settings(settings);

        /// <summary>
        /// Later userData saves, loads and deletes use this name.
        /// </summary>
        public void SetActiveUserFile(string userName) => settings.userDataFileName = userName;

        // Save file with Newtoonsoft.Json serialization
        public bool Save<T>(T saveData, SaveFileType fileType, bool debugOn = true, string fileSubType = null)
        {
            // The subtype is appended directly with no separator. For example, data path "/data",
            // file "player1" and subtype ".bak" give "/data/player1.bak".
            string path         = Application.persistentDataPath + folderSeparator + settings.ReturnFileNameFromType(fileType) + (!Tools.IsNullOrEmpty(fileSubType) ? fileSubType : "");
            // The readable JSON is logged before encryption, so the log shows plain data.
            string json         = JsonConvert.SerializeObject(saveData, Formatting.Indented);

            if (debugOn)
                Debug.Log($"Saving {path}\n{json}");

            if (settings.useEncryption)
                json            = AES.Encrypt(json, settings.encryptionPassword, settings.encryptionSalt, settings.encryptionInitialVector);

            try
            {
                // Creates or truncates the file and closes the handle before WriteAllText reopens
                // it.
                File.CreateText(path).Close();
                File.WriteAllText(path, json);
                // Any exception from creating or writing is logged and reported as false.
                return true;
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
                return false;
            }       
        }

        // Load file with Newtoonsoft.Json desirilization
        public T Load<T>(SaveFileType fileType, bool debugOn = true, string fileSubType = null)
        {
            string fileData     = "";
            string path         = Application.persistentDataPath + folderSeparator + settings.ReturnFileNameFromType(fileType) + (!Tools.IsNullOrEmpty(fileSubType) ? fileSubType : "");

            if (debugOn)  
                Debug.Log($"Loading {path}");

            // A missing file returns default(T), which is null for reference types, and logs a
            // warning.
            if (File.Exists(path) == false)
            {
                Debug.LogWarning($"{path} not exists");
                return default;
            }

            // Only IOException is caught here. Other read errors, and errors from decryption or
            // deserialization below, propagate to the caller.
            try
            {
                fileData    = File.ReadAllText(path);
            }
            catch (IOException e)
            {
                Debug.LogError(e.Message);
                return default;
            }

            // Decryption must happen before JSON parsing, because encrypted content is not JSON.
            if (settings.useEncryption)
                fileData    = AES.Decrypt(fileData, settings.encryptionPassword, settings.encryptionSalt, settings.encryptionInitialVector);

            if (debugOn)
                Debug.Log($"Loaded file: \n{fileData}");

            T saveData      = JsonConvert.DeserializeObject<T>(fileData);

            if (debugOn)
                Debug.Log($"Serialized data: \n{JsonConvert.SerializeObject(saveData, Formatting.Indented)}");

            if (saveData == null)
                return default;

            return saveData;
        }

        /// <summary>
        /// Argument order differs from Save and Load, with fileSubType before debugOn.
        /// </summary>
        public bool Delete(SaveFileType fileType, string fileSubType = null, bool debugOn = false)
        {
            string path     = Application.persistentDataPath + folderSeparator + settings.ReturnFileNameFromType(fileType) + (!Tools.IsNullOrEmpty(fileSubType) ? fileSubType : "");

            if (File.Exists(path) == false)
            {
                Debug.LogWarning($"Delete path: {path} not exists");
                return false;
            }

            try
            {
                if (debugOn)
                    Debug.Log($"Delete file: {path}");

                File.Delete(path);
                return true;
            }
            catch (IOException e)
            {
                Debug.LogError(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Takes a raw file name instead of a SaveFileType, so it can check any user file without
        /// changing the active one.
        /// </summary>
        public bool UserFileExist(string fileName, string fileSubType = null, bool debugOn = false)
        {
            string path     = Application.persistentDataPath + folderSeparator + fileName + (!Tools.IsNullOrEmpty(fileSubType) ? fileSubType : "");

            return File.Exists(path);
        }
    }
}
