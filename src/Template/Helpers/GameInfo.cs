/*
 * Loads a JSON game-info file once and keeps the string map for the current language. The file
 * maps language keys to key-value maps, such as an "en" map and a "fr" map. LoadInfoFiles picks
 * the map for dataManager.settings.language, or "en" when that key is absent, and logs a warning
 * and leaves entries null if the file is missing. ReturnEntry loads on first use and returns null
 * for a missing key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Newtonsoft.Json;

namespace Template.Helpers
{
	public class GameInfo
	{
		public Dictionary<string, string> entries;
		DataManager dataManager;

		
		public Settings settings = new Settings();
		
		[Serializable]
		public class Settings
		{
			public bool debugOn;
			public bool doubleLine;
		}

		[Inject]
		public void Construct(Settings settings, DataManager dataManager)
		{
			this.settings = settings;
			this.dataManager = dataManager;
		}
		
		public bool HasLoaded()
		{
			return entries != null;
		}

		public void LoadInfoFiles()
		{
			if (entries != null)
			{
				return;   
			}
			
			string jsonTxt = Tools.LoadResourceTextAsset(dataManager.ReturnFilePath(PathFileType.gameInfo), settings.debugOn, settings.debugOn);
			if (jsonTxt != null)
			{
				Dictionary<string, Dictionary<string, string>> newInfoObj = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(jsonTxt);		
				// If neither the language nor "en" is present, the indexer throws
				// KeyNotFoundException.
				entries = newInfoObj[newInfoObj.ContainsKey(dataManager.settings.language) ? dataManager.settings.language : "en"];
				if (settings.debugOn)
				{
					Debug.Log(ReturnGameInfoString(false));
				}
			}
			else
			{
				Debug.LogWarning("GameInfo file: " + dataManager.ReturnFilePath(PathFileType.gameInfo) + " not found");
			}
		}

		public string ReturnGameInfoString(bool doubleLine)
		{
			string returnTxt = "";
			if (entries != null)
			{
				foreach (KeyValuePair<string, string> entry in entries)
				{
					// Only values are joined, each followed by a newline, plus a blank line when
					// doubleLine is set; keys are left out.
					returnTxt += entry.Value + "\n" + (doubleLine ? "\n" : "");
				}
			}
			return returnTxt;
		}
		
		public string ReturnEntry(string key)
		{
			if (!HasLoaded())
			{
				LoadInfoFiles();
			}
			string returnTxt = "";
			entries.TryGetValue(key, out returnTxt);
			return returnTxt;
		}
	}
}
