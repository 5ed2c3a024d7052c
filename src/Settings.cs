/*
 * Holds game and rating state in static fields and persists it to settings.xml in
 * Application.persistentDataPath through XmlSerializer and SettingData. init must run first: it
 * loads the file and copies the first GameSettings entry into the statics, or writes a default
 * file when that fails. Each setter then takes or creates that first entry, updates it together
 * with the matching statics and saves the whole file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

[System.Serializable]
public class Settings: object {

	[System.NonSerialized]
	public static object gameSettings;
	[System.NonSerialized]
	public static string gameMode = "normalMode";	
	[System.NonSerialized]
	public static SettingData data;
	[System.NonSerialized]
	public static int score;

	[System.NonSerialized]
	public static bool errorEnable;
	[System.NonSerialized]
	public static bool soundEnable = true;
	[System.NonSerialized]
	public static int maxErrors = 3;
	[System.NonSerialized]
	public static bool isFinished;

	[System.NonSerialized]
	public static float lastPosition;
	[System.NonSerialized]
	public static string updateVersion = "0";
	[System.NonSerialized]
	public static bool rated;
	[System.NonSerialized]
	public static int sessions;
	[System.NonSerialized]
	public static bool rateApp = true;
	[System.NonSerialized]
	public static bool firstRating = true;

	public static void init(){
		// Any exception, such as a missing or malformed file or a GameSettings list that is absent
		// or empty, leads to a default document being written; the statics then keep their initial
		// values.
		try {
			data = LoadSettings();
			initGameSettingData();
		} catch(System.Exception) {
			XmlSerializer xs = new XmlSerializer(typeof(SettingData));
			var xmlData = "<Data xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><LevelList></LevelList></Data>";
			data = xs.Deserialize(new StringReader(xmlData)) as SettingData;
			SaveSettings();
		}
		// Reloads in both paths; this call is outside the try, so a failure here propagates to the
		// caller.
		data = LoadSettings();
	}

	public static void SaveSettings(){
		XmlSerializer xs = new XmlSerializer(typeof(SettingData));
		// FileMode.Create replaces any existing file, so each save rewrites the whole document.
		Stream writer = new FileStream(System.IO.Path.Combine(Application.persistentDataPath, "settings.xml"), FileMode.Create);
		xs.Serialize(writer, data);
		writer.Close();
	}

	public static SettingData LoadSettings(){
		XmlSerializer xs = new XmlSerializer(typeof(SettingData));
		SettingData instance;
		// FileMode.Open throws when the file is missing, and init then writes the defaults.
		using (Stream reader = new FileStream(System.IO.Path.Combine(Application.persistentDataPath, "settings.xml"), FileMode.Open)) {
			instance = xs.Deserialize(reader) as SettingData;
		}
		return instance;
	}

	public static void initGameSettingData(){
		// Only the first entry is read; an empty or null list throws here and sends init to its
		// default path.
		var settingData = data.GameSettingList[0];
		firstRating = settingData.firstRating;
		
		// A changed app version resets rated, sessions and rateApp and adopts the new version;
		// e.g. a stored "0" against Main.updateVersion "0" restores the saved values instead.
		if(settingData.updateVersion != Main.updateVersion){
			rated = false;
			sessions = 0;
			updateVersion = Main.updateVersion.ToString();
			rateApp = true;
		}else{
			rated = settingData.rated;
			sessions = settingData.sessions;
			updateVersion = settingData.updateVersion;
			rateApp = settingData.rateApp;
		}
	}

    /// <summary>
    /// Keeps the mode in memory only and writes the five rating values back into the first entry
    /// before saving.
    /// </summary>
    public static void setGameSettings(string mode){
    	gameMode = mode;
		GameSettings gameSettings;

		if(data.GameSettingList.Count <= 0){
			gameSettings = new GameSettings();
			data.GameSettingList.Add(gameSettings);
		}else
			gameSettings = data.GameSettingList[0];

		gameSettings.rated = rated;
		gameSettings.sessions = sessions;
		gameSettings.updateVersion = updateVersion;
		gameSettings.rateApp = rateApp;
		gameSettings.firstRating = firstRating;
		
		SaveSettings();
	}

    public static void setRated(){
		GameSettings gameSettings;

		if(data.GameSettingList.Count <= 0){
			gameSettings = new GameSettings();
			data.GameSettingList.Add(gameSettings);
		}else
			gameSettings = data.GameSettingList[0];	

    	gameSettings.rated = true;
    	rated = true;
    	gameSettings.firstRating = false;
    	firstRating = false;
		SaveSettings();
    }

    public static void deactiveRateApp(){
		GameSettings gameSettings;

		if(data.GameSettingList.Count <= 0){
			gameSettings = new GameSettings();
			data.GameSettingList.Add(gameSettings);
		}else
			gameSettings = data.GameSettingList[0];	

    	gameSettings.rateApp = false;
    	rateApp = false;
		SaveSettings();
    }

    public static void setSessions(){
		GameSettings gameSettings;

		if(data.GameSettingList.Count <= 0){
			gameSettings = new GameSettings();
			data.GameSettingList.Add(gameSettings);
		}else
			gameSettings = data.GameSettingList[0];	

    	// Counts one more session and persists the new total.
    	sessions = sessions + 1;
    	gameSettings.sessions = sessions;
		SaveSettings();
    }
}

[System.Serializable]
[XmlRoot("Data")]
public class SettingData {
	/// <summary>
	/// Entries are written inside a GameSettings element under the Data root; Settings only reads
	/// and writes the first entry.
	/// </summary>
	[XmlArray("GameSettings")]
	public List<GameSettings> GameSettingList;
	
	/// <summary>
	/// Writes this object to the given path, replacing any file there.
	/// </summary>
	public virtual void Save(string path){
		var serializer = new XmlSerializer(typeof(SettingData));
		Stream writer = new FileStream(path, FileMode.Create);
		serializer.Serialize(writer, this);
		writer.Close();
	}
}
