/*
 * Loads translated text tables and answers key lookups in the selected language, falling back to a
 * default language. The tables map language to key to text and come from resource JSON, either one
 * file holding all languages or one file per language named in a languages file. Construct runs
 * Init, which loads languages, loads locales, selects the language from DataManager and retries
 * from the single file if a table is missing. Txt then reads the current table first and the
 * default table second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Template.Helpers;
using UnityEngine;
using Zenject;


public class Localization : MonoBehaviour {

    [Serializable]
    public class Settings {
        public bool debugOn;
        public bool singleLocaleFile;
    }

    /// <summary>
    /// Filled from the languages file; LoadLocales uses only the keys, as language codes.
    /// </summary>
    public List<KeyValuePair<string, string>> languages = new List<KeyValuePair<string, string>>();
    public Settings settings = new Settings();

    public string selectedLanguage;
    private string localeFilename;
    private Dictionary<string, Dictionary<string, string>> localeDictionaries;
    private Dictionary<string, string> currentLocale;
    private Dictionary<string, string> defaultLocale;
    private DataManager dataManager;

    [Inject]
    public void Construct(Settings settings, DataManager dataManager) {
        this.settings = settings;
        this.dataManager = dataManager;
        Init();
    }

    /// <summary>
    /// The order matters: per-language locales need the language list, and SelectLocale needs the
    /// loaded tables.
    /// </summary>
    public void Init() {
        LoadLanguages();
        LoadLocales();
        SelectLocale(dataManager.settings.language);
        CheckLocale();
    }

    public void LoadLanguages() {
        // In single-file mode the language list isn't needed, because the file already holds every
        // language.
        if (!settings.singleLocaleFile) {
            LoadLanguagesFromFile(dataManager.ReturnFilePath(PathFileType.languages));
        }
    }

    public void LoadLanguagesFromFile(string fileName) {
        string fileText = Tools.LoadResourceTextAsset(fileName, dataManager.settings.debugFilenames, dataManager.settings.debugContent);
        LoadLanguagesFromJson(fileText);
    }

    public void LoadLanguagesFromJson(string jsonText) {
        Dictionary<string, string> dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonText);
        languages = dict.ToList();
    }

    public void LoadLocales() {
        if (settings.singleLocaleFile) {
            // localeFilename is set only here, and CheckLocale reloads from it.
            localeFilename = dataManager.ReturnFilePath(PathFileType.locale);
            LoadLocaleFromFile(localeFilename);
        }
        else {
            foreach (KeyValuePair<string, string> keyVal in languages) {
                AddLocaleLanguage(keyVal.Key);
            }
        }
    }

    /// <summary>
    /// When either table is missing, all tables are reloaded and the selected language is switched
    /// to the default one.
    /// </summary>
    public void CheckLocale() {
        if (currentLocale == null || defaultLocale == null) {
            LoadLocaleFromFile(localeFilename);
            SelectLocale(dataManager.defaultLanguage);
        }
    }

    public void LoadLocaleFromFile(string fileName) {
        string fileText = Tools.LoadResourceTextAsset(fileName, false, false);
        if (settings.debugOn) {
            Debug.Log(fileText);
        }
        LoadLocaleFromJson(fileText);
    }

    /// <summary>
    /// Replaces every loaded table with the file's contents.
    /// </summary>
    public void LoadLocaleFromJson(string jsonText) {
        localeDictionaries = JsonToDictionary(selectedLanguage, jsonText);
    }

    /// <summary>
    /// Languages already loaded are skipped. The file path is the locale path, then DataManager's
    /// separator, then the language code.
    /// </summary>
    private void AddLocaleLanguage(string language) {
        if (localeDictionaries == null || (localeDictionaries != null && !localeDictionaries.ContainsKey(language))) {
            string loadFilePath = dataManager.ReturnFilePath(PathFileType.locale) + dataManager.defaultFileNameSeparator + language;
            string fileText = Tools.LoadResourceTextAsset(loadFilePath, false, false);
            AddLocaleFromJson(fileText, language);
        }

    }

    /// <summary>
    /// Null or empty text is skipped silently, and a duplicate language only logs a warning.
    /// </summary>
    public void AddLocaleFromJson(string jsonText, string language) {
        if (!Tools.IsNullOrEmpty(jsonText)) {
            if (localeDictionaries == null) {
                localeDictionaries = new Dictionary<string, Dictionary<string, string>>();
            }
            else if (localeDictionaries.ContainsKey(language)) {
                Debug.LogWarning("Language: " + language + " already in locale");
                return;
            }
            if (settings.debugOn) {
                Debug.Log(jsonText);
            }
            // The file must itself be keyed by its language, for example {"en":{"hello":"Hello"}}
            // for "en"; otherwise the indexer throws KeyNotFoundException.
            localeDictionaries.Add(language, JsonToDictionary(language, jsonText)[language]);
        }
    }

    public void SelectLocale(string language) {
        selectedLanguage = language;
        // A default language that was not loaded leaves both tables null, so CheckLocale can retry
        // from the single file.
        defaultLocale = localeDictionaries != null && localeDictionaries.ContainsKey(dataManager.defaultLanguage) ? localeDictionaries[dataManager.defaultLanguage] : null;
        currentLocale = localeDictionaries != null && localeDictionaries.ContainsKey(selectedLanguage) ? localeDictionaries[selectedLanguage] : defaultLocale;
    }

    /// <summary>
    /// Returns an empty string when neither table has the key. The default table must exist
    /// whenever the current one lacks the key, because it is read without a null check.
    /// </summary>
    public string Txt(string key) {
        string returnString = "";
        if (currentLocale != null && currentLocale.ContainsKey(key)) {
            returnString = currentLocale[key];
        }
        else if (defaultLocale.ContainsKey(key)) {
            returnString = defaultLocale[key];
        }
        else {
            Debug.LogWarning("Locale " + key + " not exists");
        }
        return returnString;
    }

    /// <summary>
    /// Matches on a substring of the key, e.g. "menu" matches "menu-title" and "main-menu". Returns
    /// null, not an empty list, when no current table exists.
    /// </summary>
    public List<KeyValuePair<string, string>> ReturnEntries(string baseText) {
        List<KeyValuePair<string, string>> keys = new List<KeyValuePair<string, string>>();
        if (currentLocale != null) {
            keys = currentLocale.Where(item => item.Key.Contains(baseText)).ToList();
        }
        else {
            Debug.LogWarning("Missing current locale");
            keys = null;
        }
        return keys;
    }

    public Dictionary<string, Dictionary<string, string>> JsonToDictionary(string language, string jsonText) {
        return JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(jsonText);
    }

    /// <summary>
    /// A linear scan over the pairs; a null glossary counts as not containing the key.
    /// </summary>
    private bool GlossaryContainsKey(Dictionary<string, string> glossary, string key) {
        if (glossary == null) {
            return false;
        }
        return glossary.Where(t => t.Key == key).Any();
    }

    /// <summary>
    /// Gives null for a null glossary or a missing key, since the default KeyValuePair has a null
    /// Value.
    /// </summary>
    private string TextFromKey(Dictionary<string, string> glossary, string key) {
        if (glossary == null) {
            return null;
        }
        return glossary.Where(t => t.Key == key).FirstOrDefault().Value;
    }

}
