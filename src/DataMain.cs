/*
 * Defines the progress tree that ScreenManager reads and writes with XmlSerializer. The root data
 * element holds game settings and a collection of themes. Each theme holds harbours, each harbour
 * holds levels, and each level holds games with one boat and a list of assets. The attributes fix
 * the XML names, which often differ from the member names. The constructors create the child
 * objects and lists, so they start non-null before any XML fills them.
 */
using System;
using UnityEngine;
using UnityScript;
using Boo.Lang.Runtime;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
public class DataColor
{
	[XmlAttribute("r")]
	public float r;
	[XmlAttribute("g")]
	public float g;
	[XmlAttribute("b")]
	public float b;
	[XmlAttribute("hex")]
	public string hex;
}

[Serializable]
public class DataColorTheme
{

	[XmlElement("color")]
	public List<DataColor> colors;

	public DataColorTheme()
	{
		this.colors = new List<DataColor>();
	}
}

[Serializable]
public class DataHarbour
{
	[XmlAttribute("status")]
	public int status;
	[XmlAttribute("colorTheme")]
	public string colorTheme;
	/// <summary>
	/// Maps to a single boat element, not a list.
	/// </summary>
	[XmlElement("boat")]
	public HarbourBoatData boats;
	[XmlElement("asset")]
	public HarbourAssetsData assets;
	/// <summary>
	/// Each level element becomes one entry; the member name Level differs from the element name.
	/// </summary>
	[XmlElement("level")]
	public List<LevelData> Level;

	public DataHarbour()
	{
		this.boats = new HarbourBoatData();
		this.assets = new HarbourAssetsData();
		this.Level = new List<LevelData>();
	}
}

[Serializable, XmlRoot("data")]
public class DataMain
{
	[XmlElement("gameSettings")]
	public GameSettings gameSettings;
    /// <summary>
    /// Themes sit inside a wrapping themeCollection element with one theme element each, unlike the
    /// flat repeated elements used for harbour levels and games.
    /// </summary>
    [XmlArray("themeCollection"), XmlArrayItem("theme")]
	public List<DataTheme> DataThemes;

	public DataMain()
	{
		this.gameSettings = new GameSettings();
		this.DataThemes = new List<DataTheme>();
	}

	/// <summary>
	/// Prints the incoming theme count, then, for each incoming index, that index and the current
	/// theme count; neither object is changed.
	/// </summary>
	public virtual void updateStructure(DataMain newData)
	{
		Boo.Lang.Builtins.print(newData.DataThemes.Count);
		for (int i = 0; i < newData.DataThemes.Count; i++)
		{
			Boo.Lang.Builtins.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(((object)i), " / "), ((object)this.DataThemes.Count)));
		}
	}
}

[Serializable]
public class DataTheme
{
	/// <summary>
	/// habourFlag and title have no XML attribute, so XmlSerializer writes them as child elements
	/// named after the fields.
	/// </summary>
	public string habourFlag;
	public string title;
	[XmlAttribute("status")]
	public int status;
	/// <summary>
	/// ScreenManager sets finished when the theme's last harbour is completed and sets the next
	/// theme's status to 1; finalStatus is set later, the first time a game is entered after that.
	/// </summary>
	[XmlAttribute("finished")]
	public bool finished;
	[XmlAttribute("finalStatus")]
	public bool finalStatus;
	[XmlArray("habourCollection"), XmlArrayItem("habour")]
	public List<DataHarbour> Harbours;
	
	public DataTheme()
	{
		this.Harbours = new List<DataHarbour>();
	}
}

[Serializable]
public class GameSettings
{
	[XmlAttribute("tutorial")]
	public bool tutorial;
	/// <summary>
	/// These initialisers give a new object its defaults; a loaded XML attribute replaces them, and
	/// an absent attribute leaves them in place.
	/// </summary>
	[XmlAttribute("enableMusic")]
	public bool enableMusic = true;
	[XmlAttribute("enableSFX")]
	public bool enableSFX = true;
	[XmlAttribute("rated")]
	public bool rated;
	[XmlAttribute("sessions")]
	public int sessions;
	[XmlAttribute("updateVersion")]
	public string updateVersion = "0";
	[XmlAttribute("rateApp")]
	public bool rateApp = true;
	[XmlAttribute("firstRating")]
	public bool firstRating = true;
	[XmlAttribute("themePanelPosition")]
	public float themePanelPosition;
}

[Serializable]
public class HarbourAssetsData
{
	[XmlAttribute("name")]
	public string name;

	public HarbourAssetsData()
	{
	}
}

[Serializable]
public class HarbourBoatData
{
	[XmlAttribute("defaultBoat")]
	public string defaultBoat;
	[XmlAttribute("activeBoat")]
	public string activeBoat;

	public HarbourBoatData()
	{
	}
}

[Serializable]
public class HarbourColorData
{
	[XmlAttribute("bgColor")]
	public string bgColor;
	[XmlAttribute("textColor")]
	public string textColor;
	[XmlAttribute("buttonColor")]
	public string buttonColor;
	[XmlAttribute("bgAssetColor")]
	public string bgAssetColor;
	[XmlAttribute("skyColor")]
	public string skyColor;
	[XmlAttribute("errorSkyColor")]
	public string errorSkyColor;
	[XmlAttribute("correctSkyColor")]
	public string correctSkyColor;
	[XmlAttribute("errorAssetColor")]
	public string errorAssetColor;
	[XmlAttribute("correctAssetColor")]
	public string correctAssetColor;

	public HarbourColorData()
	{
	}
}

[Serializable]
public class GameAssetData
{
	[XmlAttribute("name")]
	public string name;
	[XmlAttribute("type")]
	public string type;
	[XmlAttribute("onBoard")]
	public bool onBoard;
	[XmlAttribute("x")]
	public float x;
	[XmlAttribute("y")]
	public float y;

	public GameAssetData()
	{
	}
}

[Serializable]
public class GameBoatData
{
	[XmlAttribute("name")]
	public string name;
	/// <summary>
	/// The XML attribute charge fills chargeName and the attribute value fills chargeValue.
	/// </summary>
	[XmlAttribute("charge")]
	public string chargeName;
	[XmlAttribute("value")]
	public int chargeValue;

	public GameBoatData()
	{
	}
}

[Serializable]
public class GameData
{
	[XmlAttribute("task")]
	public int task;
	[XmlAttribute("hideNumber")]
	public bool hideNumber;
	[XmlElement("boat")]
	public GameBoatData boat;
	/// <summary>
	/// Each asset element adds one entry, so a game can have any number of assets.
	/// </summary>
	[XmlElement("asset")]
	public List<GameAssetData> assets;

	public GameData()
	{
		this.boat = new GameBoatData();
		this.assets = new List<GameAssetData>();
	}
}

[Serializable]
public class LevelData
{
	/// <summary>
	/// ScreenManager.checkSave raises this from 0 to 1 when the level's last game is reached.
	/// </summary>
	[XmlAttribute("status")]
	public int status;
	[XmlElement("game")]
	public List<GameData> games;
	[XmlAttribute("anim")]
	public string anim;
	[XmlAttribute("newBox")]
	public string newBox;

	public LevelData()
	{
		this.games = new List<GameData>();
	}
}
