/*
 * Builds resource folder and file paths from per-field settings, falling back on the public
 * default strings through Tools.OrDefault. Zenject calls Construct to inject the settings, and
 * only the two separator defaults are rewritten from them there. ReturnFolderPath puts the project
 * folder and a separator in front of a per-type folder chain. ReturnFilePath starts from the texts
 * folder, adds the file's subfolder and name, and may append a language suffix. No file extension
 * is ever added.
 */
using System;
using Zenject;

namespace Template.Helpers
{
	[Serializable]
	public class DataManager
	{
		public string defaultFileNameSeparator = "-";
		public string defaultFolderSeparator = "/";
		public string defaultLanguage = "en";
		public string defaultTextsFolder = "Texts";
		public string defaultImagesFolder = "Images";
		public string defaultSoundsFolder = "Sounds";
		public string defaultLocaleFolder = "Locale";
		public string defaultContentFolder = "Content";
		public string defaultSpeechFolder = "Speech";
		public string defaultContentFile = "content";
		public string defaultLocaleFile = "locale";
		public string defaultGameInfoFile = "gameInfo";
		public string defaultLanguagesFile = "languages";
		
		public Settings settings = new Settings();

		[Serializable]
		public class Settings
		{
			public bool debugFilenames;
			public bool debugContent;
			public string resourcesProjectFolder;
			public string language;
			public string fileNameSeparator;
			public string folderSeparator;
			public string textsFolder;
			public string imagesFolder;
			public string soundsFolder;
			public string speechFolder;
			public string localeFolder;
			public string contentFolder;
			public string localeFile;
			public bool localeFilenameLanguage;
			public string contentFile;
			public bool contentFilenameLanguage;
			public string gameInfoFile;
			public string languagesFile;
		}
		
		[Inject]
		public void Construct(Settings settings)
		{
			this.settings = settings;
			// From here on the separator defaults already hold any configured value, so code that
			// reads defaultFolderSeparator directly follows the setting.
			defaultFileNameSeparator = Tools.OrDefault(settings.fileNameSeparator, defaultFileNameSeparator);
			defaultFolderSeparator = Tools.OrDefault(settings.folderSeparator, defaultFolderSeparator);
		}
		
		public string ReturnFolderPath(PathFolderType pathFolderType)
		{
			// The root folder gets no default. A null root concatenates as empty, so the path
			// starts with the separator, for example "/Texts/".
			string rootFolder = settings.resourcesProjectFolder;
			string rootSeparator = defaultFolderSeparator;
			string path = "";
			// Each case ends in a separator so a file name can follow directly. A type with no
			// case leaves path empty, and the result is just the root plus a separator.
			switch (pathFolderType)
			{
				case PathFolderType.speech:
					path = Tools.OrDefault(settings.soundsFolder, defaultSoundsFolder) 
					       + defaultFolderSeparator
					       + Tools.OrDefault(settings.speechFolder, defaultSpeechFolder)
					       + defaultFolderSeparator;
					break;
				case PathFolderType.sounds:
					path = Tools.OrDefault(settings.soundsFolder, defaultSoundsFolder) + defaultFolderSeparator;
					break;
				case PathFolderType.images:
					path = Tools.OrDefault(settings.imagesFolder, defaultImagesFolder) + defaultFolderSeparator;
					break;
				case PathFolderType.texts:
					path = Tools.OrDefault(settings.textsFolder, defaultTextsFolder) + defaultFolderSeparator;
					break;
				case PathFolderType.content:
					path = Tools.OrDefault(settings.textsFolder, defaultTextsFolder) 
					       + defaultFolderSeparator
					       + Tools.OrDefault(settings.contentFolder, defaultContentFolder)
					       + defaultFolderSeparator;
					break;
				case PathFolderType.locale:
					path = Tools.OrDefault(settings.textsFolder, defaultTextsFolder)  
					       + defaultFolderSeparator
					       + Tools.OrDefault(settings.localeFolder, defaultLocaleFolder) 
					       + defaultFolderSeparator;
					break;
			}
			return rootFolder + rootSeparator + path;
		}
		
		/// <summary>
		/// Example: with root "Data", localeFilenameLanguage true, language "fr" and every other
		/// field yielding its default, locale gives "Data/" + "Texts/" + "Locale" + "/" + "locale"
		/// + "-fr", which is "Data/Texts/Locale/locale-fr".
		/// </summary>
		public string ReturnFilePath(PathFileType pathFileType)
		{
			switch (pathFileType)
			{
				// The languages file sits in the locale folder but never gets a language suffix.
				case PathFileType.languages:
					return 
						 ReturnFolderPath(PathFolderType.texts) +
						 Tools.OrDefault(settings.localeFolder, defaultLocaleFolder) +
						 Tools.OrDefault(settings.folderSeparator, defaultFolderSeparator) +
						 Tools.OrDefault(settings.languagesFile, defaultLanguagesFile);
				case PathFileType.locale:
					return 
						ReturnFolderPath(PathFolderType.texts) +
						Tools.OrDefault(settings.localeFolder, defaultLocaleFolder) +
						Tools.OrDefault(settings.folderSeparator, defaultFolderSeparator) +
						Tools.OrDefault(settings.localeFile, defaultLocaleFile) +
						(settings.localeFilenameLanguage ? Tools.OrDefault(settings.fileNameSeparator, defaultFileNameSeparator) +
						Tools.OrDefault(settings.language, defaultLanguage) : "");
				case PathFileType.gameInfo:
					return ReturnFolderPath(PathFolderType.texts) +
					       Tools.OrDefault(settings.gameInfoFile, defaultGameInfoFile);
				case PathFileType.content:
					return 
						ReturnFolderPath(PathFolderType.texts) +
						Tools.OrDefault(settings.contentFolder, defaultContentFolder) +
						Tools.OrDefault(settings.folderSeparator, defaultFolderSeparator) +
						Tools.OrDefault(settings.contentFile, defaultContentFile) +
						(settings.contentFilenameLanguage ? Tools.OrDefault(settings.fileNameSeparator, defaultFileNameSeparator) +
						                                    Tools.OrDefault(settings.language, defaultLanguage) : "");
			}
			// A type with no case yields an empty string instead of a path.
			return "";
		}
	}
}
