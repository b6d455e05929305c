/*
 * Keeps game settings in four typed dictionaries keyed by name, and saves or loads them as one
 * object through an injected SaveUtility. The dictionaries must be set first, through
 * InitDefaultSettings, LoadSettingsFromDefaultFile or a JSON load, since the read, update, add,
 * remove and has methods dereference them. Audio defaults are seeded from a SoundSettings object
 * under the key names held in Settings, and UpdateSoundSettings copies the stored values back into
 * it.
 */
using System.Collections.Generic;
using System;
using Template.Helpers;
using Zenject;
using UnityEngine;
using Newtonsoft.Json;


public class GameSavedSettings : MonoBehaviour {

	/// <summary>
	/// The whole object is the save payload; one key may sit in more than one dictionary, because
	/// each add or update checks only the dictionary of its own type.
	/// </summary>
	[Serializable]
	public class SettingsDictionaries {
		public Dictionary<string, float> settingsFloat = new Dictionary<string, float> {};
		public Dictionary<string, int> settingsInt = new Dictionary<string, int> {};
		public Dictionary<string, bool> settingsBool = new Dictionary<string, bool> {};
		public Dictionary<string, string> settingsString = new Dictionary<string, string> {};

		public SettingsDictionaries(){
		}

		public SettingsDictionaries(Dictionary<string, float> settingsFloat,Dictionary<string, int> settingsInt,Dictionary<string, bool> settingsBool, Dictionary<string, string> settingsString){
			this.settingsFloat = settingsFloat;
			this.settingsInt = settingsInt;
			this.settingsBool = settingsBool;
			this.settingsString = settingsString;
		}
	
	
	}

	public Settings settings = new Settings();
	/// <summary>
	/// Key names for the four audio settings; debugOn, true by default, turns on logging and is
	/// passed on to SaveUtility.
	/// </summary>
	public class Settings {
		public bool debugOn = true;
		public string musicOn = "music-on";
		public string sfxOn = "sfx-on";
		public string musicVolume = "music-volume";
		public string sfxVolume = "sfx-volume";
	};
	SaveUtility saveUtility;
	[HideInInspector]
	public SettingsDictionaries settingsDictionaries;


	[Inject]	
	public void Construct(SaveUtility saveUtility){
		this.saveUtility = saveUtility;
	}


	/// <summary>
	/// Any dictionaries already held are dropped in favour of empty ones, so every audio key is
	/// then seeded from soundSettings.
	/// </summary>
	public void InitDefaultSettings(SoundSettings soundSettings){
		LoadSettingsDictionaries(new SettingsDictionaries(new Dictionary<string, float>(), new Dictionary<string, int>(), new Dictionary<string, bool>(), new Dictionary<string, string>()));
		UpdateDefaultAudioSettings(soundSettings);
	}

	/// <summary>
	/// A key is written only if no dictionary holds it, so values that were loaded survive. The
	/// overloads decide where it goes: the on flags go to the bool dictionary and the volumes to
	/// the float dictionary.
	/// </summary>
	public void UpdateDefaultAudioSettings(SoundSettings soundSettings){
		if(soundSettings == null){
			Debug.LogWarning("Missing soundSettings");
			return;
		}
		if (!HasSetting (settings.musicOn)) {
			UpdateSetting (settings.musicOn, soundSettings.musicOn);
		}
		if (!HasSetting (settings.musicVolume)) {
			UpdateSetting (settings.musicVolume, soundSettings.musicVolume);			
		}
		if (!HasSetting (settings.sfxOn)) {
			UpdateSetting (settings.sfxOn, soundSettings.effectsOn);
		}
		if (!HasSetting (settings.sfxVolume)) {
			UpdateSetting (settings.sfxVolume, soundSettings.effectsVolume);			
		}
	}

	//overwrites ambient with music, and UI with effects
	public void UpdateSoundSettings(SoundSettings soundSettings){
		if(soundSettings == null){
			Debug.LogWarning("Missing soundSettings");
			return;
		}
		// The chained assignment gives ambient the same value as music. A missing key gives -1f.
		soundSettings.musicVolume = soundSettings.ambientVolume = ReturnSettingFloat (settings.musicVolume);
		soundSettings.effectsVolume = soundSettings.uiVolume = ReturnSettingFloat (settings.sfxVolume);
		// The casts need both bool keys to be present, for example after
		// UpdateDefaultAudioSettings; a null bool? cast to bool throws InvalidOperationException.
		soundSettings.musicOn = (bool)ReturnSettingBool (settings.musicOn);
		soundSettings.effectsOn = (bool)ReturnSettingBool (settings.sfxOn);
	}


	public void SaveSettingsToDefaultFile(){
		if (settingsDictionaries == null) {
			Debug.LogWarning ("Missing settingsDictionaries");
			return;
		}
		if (saveUtility == null) {
			Debug.LogWarning ("Missing SaveUtility");
			return;
		}
		// The null fourth argument is passed through to SaveUtility.Save as given.
		saveUtility.Save<SettingsDictionaries> (settingsDictionaries, SaveFileType.settings, this.settings.debugOn, null);
	}

	public void LoadSettingsFromDefaultFile(){
		if (saveUtility == null) {
			Debug.LogWarning ("Missing SaveUtility");
			return;
		}
		// The current dictionaries are replaced by whatever SaveUtility returns.
		settingsDictionaries = saveUtility.Load<SettingsDictionaries>(SaveFileType.settings, settings.debugOn, null);
	}


	/// <summary>
	/// A null argument only logs, so the dictionaries held before stay in use.
	/// </summary>
	public void LoadSettingsDictionaries(SettingsDictionaries settingsDictionaries){
		if (settingsDictionaries == null) {
			Debug.LogWarning ("Missing settingsDictionaries");
			return;
		}
		this.settingsDictionaries = settingsDictionaries;
		if (settings.debugOn) {
			Debug.Log("GameSaveSettings: " + JsonConvert.SerializeObject(settingsDictionaries.settingsFloat, Formatting.Indented) + JsonConvert.SerializeObject(settingsDictionaries.settingsInt, Formatting.Indented) + JsonConvert.SerializeObject(settingsDictionaries.settingsBool, Formatting.Indented) + JsonConvert.SerializeObject(settingsDictionaries.settingsString, Formatting.Indented));
		}
	}


	/// <summary>
	/// -1 stands for a missing key, and it can't be told apart from a stored -1.
	/// </summary>
	public int ReturnSettingInt(string key){
		if (settingsDictionaries.settingsInt.ContainsKey (key)) {
			return settingsDictionaries.settingsInt [key];
		} else {
			Debug.LogWarning ("Game Setting key " + key + " not found in settingsInt");
			return -1;
		}
	}

	public float ReturnSettingFloat(string key){
		if (settingsDictionaries.settingsFloat.ContainsKey (key)) {
			return settingsDictionaries.settingsFloat [key];
		} else {
			Debug.LogWarning ("Game Setting key " + key + " not found in settingsFloat");
			return -1f;
		}
	}

	/// <summary>
	/// Returns null for a missing key, which lets callers tell absence apart from false.
	/// </summary>
	public bool? ReturnSettingBool(string key){
		if (settingsDictionaries.settingsBool.ContainsKey (key)) {
			return settingsDictionaries.settingsBool [key];
		} else {
			Debug.LogWarning ("Game Setting key " + key + " not found in settingsBool");
			return null;
		}
	}

	public string ReturnSettingString(string key){
		if (settingsDictionaries.settingsString.ContainsKey (key)) {
			return settingsDictionaries.settingsString [key];
		} else {
			Debug.LogWarning ("Game Setting key " + key + " not found in settingsString");
			return null;
		}
	}


	/// <summary>
	/// Each UpdateSetting overload overwrites the key in its own typed dictionary or adds it there,
	/// without checking the other three.
	/// </summary>
	public void UpdateSetting(string key, int value){
		if (settingsDictionaries.settingsInt.ContainsKey (key)) {
			settingsDictionaries.settingsInt [key] = value;
		} else {
			AddSetting (key, value);
		}
	}

	public void UpdateSetting(string key, float value){
		if (settingsDictionaries.settingsFloat.ContainsKey (key)) {
			settingsDictionaries.settingsFloat [key] = value;
		} else {
			AddSetting (key, value);
		}
	}

	public void UpdateSetting(string key, bool value){
		if (settingsDictionaries.settingsBool.ContainsKey (key)) {
			settingsDictionaries.settingsBool [key] = value;
		} else {
			AddSetting (key, value);
		}
	}

	public void UpdateSetting(string key, string value){
		if (settingsDictionaries.settingsString.ContainsKey (key)) {
			settingsDictionaries.settingsString [key] = value;
		} else {
			AddSetting (key, value);
		}
	}


	/// <summary>
	/// Dictionary.Add throws ArgumentException on a duplicate key; UpdateSetting checks for the key
	/// first to avoid this.
	/// </summary>
	public void AddSetting(string key, int value){
		if (this.settings.debugOn) {
			Debug.Log ("AddSetting Int Key: " + key + "Value: " + value);
		}		
		settingsDictionaries.settingsInt.Add (key, value);
	}

	public void AddSetting(string key, float value){
		if (this.settings.debugOn) {
			Debug.Log ("AddSetting Float Key: " + key + "Value: " + value);
		}
		settingsDictionaries.settingsFloat.Add (key, value);
	}

	public void AddSetting(string key, bool value){
		if (this.settings.debugOn) {
			Debug.Log ("AddSetting Bool Key: " + key + "Value: " + value);
		}
		settingsDictionaries.settingsBool.Add (key, value);
	}

	public void AddSetting(string key, string value){
		if (this.settings.debugOn) {
			Debug.Log ("AddSetting String Key: " + key + "Value: " + value);
		}
		settingsDictionaries.settingsString.Add (key, value);
	}




	/// <summary>
	/// The debug flag is passed as the second argument of the resource loader.
	/// </summary>
	public void LoadSettingsFromResources(string filePath){
		LoadSettingsFromJsonText(Tools.LoadResourceTextAsset(filePath, this.settings.debugOn, false));
	}

	public void LoadSettingsFromJsonText(string jsonText){
		// A null result is ignored by LoadSettingsDictionaries, so the current settings remain.
		SettingsDictionaries settingsDictionaries = JsonConvert.DeserializeObject <SettingsDictionaries> (jsonText);
		LoadSettingsDictionaries (settingsDictionaries);
	}

	/// <summary>
	/// Only the first dictionary holding the key is cleared, checked in the order bool, string,
	/// int, float; a key stored under two types needs two calls.
	/// </summary>
	public void RemoveSetting(string key){
		if (HasSetting (key)) {
			if (settingsDictionaries.settingsBool.ContainsKey (key)) {
				settingsDictionaries.settingsBool.Remove (key);
			}  
			else if (settingsDictionaries.settingsString.ContainsKey (key)) {
				settingsDictionaries.settingsString.Remove (key);
			} 
			else if(settingsDictionaries.settingsInt.ContainsKey (key)) {
				settingsDictionaries.settingsInt.Remove (key);
			} 
			else if(settingsDictionaries.settingsFloat.ContainsKey (key)) {
				settingsDictionaries.settingsFloat.Remove (key);
			}
		}
	}

	/// <summary>
	/// True when any of the four dictionaries holds the key.
	/// </summary>
	public bool HasSetting(string key){
		return settingsDictionaries.settingsFloat.ContainsKey (key) ||
		settingsDictionaries.settingsInt.ContainsKey (key) ||
		settingsDictionaries.settingsBool.ContainsKey (key) ||
		settingsDictionaries.settingsString.ContainsKey (key);
	}


}
