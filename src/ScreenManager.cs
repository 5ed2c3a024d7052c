/*
 * Loads and saves progress as XML, tracks the current theme, harbour and level, and switches
 * screens behind a scaling blend object. A screen change takes two steps. AddScreen grows the
 * blend and records the target screen and music loop; when the tween completes, onFadeIn runs any
 * blendCloseCallback and then AddScreenLate, which hides every panel and shows the target. fadeOut
 * shrinks the blend and switches to the pending music loop. The Current* setters work out their
 * numeric IDs by searching the parent collection, so the theme must be set before the harbour, and
 * the harbour before the level.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public class ScreenManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// AddScreen clears this first, so it has to be assigned after AddScreen is called if it should
	/// run when the blend closes.
	/// </summary>
	public ICallable blendCloseCallback;
	public Main scope;
	public UnityEngine.GameObject gameHolder;
	public DataMain dataMain;
	public DataMain updateDataMain;
	public StartScreen startScreen;
	public SettingsScreen settingsScreen;
	public ThemesPanel themesPanel;
	public LevelInfoScreen tutorial;
	public GameScreen gameScreen;
	public GameEndScreen gameEndScreen;
	public UnlockPanel unlockPanel;
	public Game game;
	public UnityEngine.GameObject blend;
	public UnityEngine.GameObject icon;
	public PromoPage promoPage;
	public LoopTracker loopTracker;
	private DataTheme _currentTheme;
	private DataHarbour _currentHarbour;
	private LevelData _currentLevel;
	private GameData _currentGame;
	public int currentLevelID;
	public int currentThemeID;
	public int currentHarbourID;
	public bool startCheckCharge;
	public bool gameStarted;
	public bool dataToSave;
	public bool saveLevelData = true;
	[NonSerialized]
	public static XMLLoader loader;
	[NonSerialized]
	private static ScreenManager defaultManager;
	[NonSerialized]
	public static bool enableSFX;
	[NonSerialized]
	public static bool enableMusic;
	private LevelData currentLevelData;
	private string currentScreenName;
	public string nextLoopName;
	private string currentLoopName;
	/// <summary>
	/// Makes the first AddScreen call skip the music fade.
	/// </summary>
	private bool firstBlend = true;

	public virtual void Awake()
	{
		ScreenManager.defaultManager = this;
	}

	/// <summary>
	/// Returns the instance registered in Awake, or creates a new object carrying this component if
	/// none is registered yet.
	/// </summary>
	public static ScreenManager GetInstance()
	{
		if(!ScreenManager.defaultManager)
		{
			UnityEngine.GameObject managerHolder = new UnityEngine.GameObject("ScreenManager");
			ScreenManager.defaultManager = (ScreenManager)managerHolder.AddComponent(typeof(ScreenManager));
		}
		return ScreenManager.defaultManager;
	}

	public virtual void init()
	{
		// Needs an object named XMLLoader in the scene.
		ScreenManager.loader = UnityEngine.GameObject.Find("XMLLoader").GetComponent<XMLLoader>();
		try
		{
		// If the saved file is missing or cannot be read, ResetData asks the loader to write the
		// bundled data and loading is tried once more. The retry needs that write to have finished
		// by then; a second failure is not caught.
		this.dataMain = this.loadData();
		}
		catch(Exception)
		{
			this.ResetData();
			this.dataMain = this.loadData();
		}
		// Bundled themes are merged in before the panel renders, so new themes show up on it.
		this.checkLevelDataUpdate();
		this.themesPanel.renderPanel(this.dataMain);
		UnityEngine.GameObject logo = UnityEngine.GameObject.Find("logo");
		if(logo)
		{
			UnityEngine.Object.Destroy(logo);
		}
		ScreenManager.enableSFX = this.dataMain.gameSettings.enableSFX;
		this.enableLoops(this.dataMain.gameSettings.enableMusic);
		this.loopTracker.startLoops();
		this.currentLoopName = "startloop";
		this.AddScreen("Start", null, false);
	}

	public virtual void unloadUnusedAssets()
	{
		UnityEngine.Resources.UnloadUnusedAssets();
	}

	public virtual void showIcon()
	{
		this.icon.SetActive(true);
	}

	public virtual void AddScreen(string screenName, LevelData data, bool setIcon)
	{
		this.blendCloseCallback = null;
		// Scales the blend up to 6 over 0.4 s; on completion iTween calls onFadeIn on this object,
		// which finishes the screen change.
		iTween.ScaleTo(this.blend, iTween.Hash(new object[]{"x", 6f, "y", 6f, "easeType", "easeOutQuad", "time", 0.4f, "onComplete", "onFadeIn", "onCompleteTarget", this.gameObject}));
		if(setIcon)
		{
			// A single delayed call that shows the icon after the blend has started growing.
			this.Invoke("showIcon", 0.15F);
		}
		else
		{
			this.icon.SetActive(false);
		}
		this.currentLevelData = data;
		this.currentScreenName = screenName;
		if(ScreenManager.enableMusic)
		{
			// Screen names not listed here leave nextLoopName unchanged.
			switch(screenName)
			{
				case  "Start" :
				{
					this.nextLoopName = "startLoop";
					break;
				}
				case  "Settings" :
				{
					this.nextLoopName = "startLoop";
					break;
				}
				case  "ThemeSelection" :
				{
					this.nextLoopName = "menuLoop";
					break;
				}
				case  "LevelInfo" :
				{
					if(this.dataMain.gameSettings.tutorial)
					{
						this.nextLoopName = "menuLoop";
					}
					else
					{
						this.nextLoopName = "gameLoop";
					}
					break;
				}
				case  "Game" :
				{
					this.nextLoopName = "gameLoop";
					break;
				}
				case  "GameEnd" :
				{
					this.nextLoopName = "resultLoop";
					break;
				}
				case  "UnlockPanel" :
				{
					this.nextLoopName = "resultLoop";
					break;
				}
				case  "RepeatGameEnd" :
				{
					this.nextLoopName = "resultLoop";
					break;
				}
			}
		}
		// Fades out the playing loop only when the target loop differs from it; fadeOut starts the
		// new loop afterwards.
		if(!this.firstBlend && ScreenManager.enableMusic && this.nextLoopName != this.currentLoopName)
		{
			this.loopTracker.fadeOutCurrentSound();
		}
		this.firstBlend = false;
	}

	public virtual void onFadeIn()
	{
		if(this.blendCloseCallback != null)
		{
			this.blendCloseCallback.Call(new object[0]);
		}
		this.AddScreenLate();
	}

	public virtual void fadeOut()
	{
		this.icon.SetActive(false);
		iTween.ScaleTo(this.blend, iTween.Hash(new object[]{"x", 0f, "y", 0f, "easeType", "easeOutQuad", "time", 0.35f}));
		if(ScreenManager.enableMusic && !String.IsNullOrEmpty(this.nextLoopName) && this.nextLoopName != this.currentLoopName)
		{
			this.loopTracker.toggleLoop(this.nextLoopName);
			this.currentLoopName = this.nextLoopName;
		}
	}

	public virtual void hideAllScreens()
	{
		this.game.resetPiet();
		this.startScreen.hidePanel();
		this.settingsScreen.hidePanel();
		// The themes panel is hidden only when its y is exactly 0.
		if(this.themesPanel.transform.position.y == 0)
		{
			this.themesPanel.hidePanel();
		}
		if(this.tutorial && this.tutorial.gameObject)
		{
			this.tutorial.hidePanel();
		}
		this.gameScreen.hidePanel();
		this.gameEndScreen.hidePanel();
		this.unlockPanel.hidePanel();
		this.gameHolder.SetActive(false);
	}

	public virtual void AddScreenLate()
	{
		this.hideAllScreens();
		// These are separate ifs, not else-ifs, so a branch can rename currentScreenName and hand
		// over to a later branch. LevelInfo without the tutorial becomes Game, and GameEnd can
		// become UnlockPanel.
		if(this.currentScreenName == "Start")
		{
			this.startScreen.showPanel();
			UnityEngine.Camera.main.backgroundColor = new UnityEngine.Color32(0, 0, 0, 255);
		}
		if(this.currentScreenName == "Settings")
		{
			this.settingsScreen.showPanel();
		}
		if(this.currentScreenName == "ThemeSelection")
		{
			this.unloadUnusedAssets();
			this.themesPanel.showPanel();
		}
		if(this.currentScreenName == "LevelInfo")
		{
			if(this.dataMain.gameSettings.tutorial)
			{
				UnityEngine.GameObject tutorialObject = Utils.GetGameObject("Tutorial");
				this.tutorial = (LevelInfoScreen)tutorialObject.GetComponent(typeof(LevelInfoScreen));
				this.tutorial.showPanel();
				this.tutorial.data = this.currentLevelData;
			}
			else
			{
				if(this.tutorial && this.tutorial.gameObject)
				{
					UnityEngine.Object.Destroy(this.tutorial.gameObject);
				}
				this.currentScreenName = "Game";
			}
		}
		if(this.currentScreenName == "Game")
		{
			if(this.dataMain.gameSettings.tutorial)
			{
				// The flag is cleared in memory here and written out on the next SaveData.
				this.dataMain.gameSettings.tutorial = false;
			}
			this.gameStarted = false;
			this.gameHolder.SetActive(true);
			this.gameScreen.init(this.currentLevelData);
			this.game.resetPiet();
			this.saveFinalStatus();
		}
		if(this.currentScreenName == "GameEnd")
		{
			bool checkToUnlockPanel = false;
			// Example: level index 4 in harbour 0 shows the unlock panel, unless the current theme
			// is the last one or the next theme already has status 1.
			if(this.currentLevelID == 4 && this.currentHarbourID == 0)
			{
				checkToUnlockPanel = true;
			}
			if(this.currentThemeID >= this.dataMain.DataThemes.Count - 1)
			{
				checkToUnlockPanel = false;
			}
			else if(this.dataMain.DataThemes[(this.currentThemeID + 1)].status == 1)
			{
				checkToUnlockPanel = false;
			}
			if(!checkToUnlockPanel)
			{
				this.gameEndScreen.showPanel();
				this.gameEndScreen.init(this.currentLevelData);
			}
			else
			{
				this.currentScreenName = "UnlockPanel";
			}
		}
		if(this.currentScreenName == "UnlockPanel")
		{
			this.unlockPanel.showPanel();
			this.StartCoroutine_Auto(this.unlockPanel.init());
		}
		if(this.currentScreenName == "RepeatGameEnd")
		{
			this.gameEndScreen.showPanel();
			this.gameEndScreen.init(this.currentLevelData);
		}
	}

	public virtual void saveFinalStatus()
	{
		// Runs only once per theme: finalStatus is set and saved the first time a game is entered
		// after the theme is finished.
		if(this.CurrentTheme.finished && !this.CurrentTheme.finalStatus)
		{
			this.CurrentTheme.finalStatus = true;
			this.SaveData();
		}
	}

	public virtual void setRandomLevel(DataTheme dataTheme)
	{
		// The integer Random.Range excludes its upper bound, so the harbour index runs from 1 to
		// Count-1 and harbour 0 is never picked. The level index runs from 0 to Count-1.
		int random = UnityEngine.Random.Range(1, dataTheme.Harbours.Count);
		DataHarbour harbour = dataTheme.Harbours[random];
		random = UnityEngine.Random.Range(0, harbour.Level.Count);
		LevelData level = harbour.Level[random];
		// Order matters: each setter searches the collection set by the one before it.
		this.CurrentTheme = dataTheme;
		this.CurrentHarbour = harbour;
		this.CurrentLevel = level;
		this.saveFinalStatus();
		this.AddScreen("Game", level, true);
	}

	public virtual LevelData CurrentLevel
	{
		get
		{
			return this._currentLevel;
		}
		set
		{
			this._currentLevel = value;
			// Keeps the last matching index. If the value is not in the list, currentLevelID keeps
			// its earlier value; the harbour and theme setters work the same way.
			for(int i = 0; i < this.CurrentHarbour.Level.Count; i++)
			{
				if(RuntimeServices.EqualityOperator(this._currentLevel, this.CurrentHarbour.Level[i]))
				{
					this.currentLevelID = i;
				}
			}
		}
	}

	public virtual GameData CurrentGame
	{
		get
		{
			return this._currentGame;
		}
		set
		{
			this._currentGame = value;
		}
	}

	public virtual DataHarbour CurrentHarbour
	{
		get
		{
			return this._currentHarbour;
		}
		set
		{
			this._currentHarbour = value;
			for(int i = 0; i < this.CurrentTheme.Harbours.Count; i++)
			{
				if(RuntimeServices.EqualityOperator(this._currentHarbour, this.CurrentTheme.Harbours[i]))
				{
					this.currentHarbourID = i;
				}
			}
		}
	}

	public virtual DataTheme CurrentTheme
	{
		get
		{
			return this._currentTheme;
		}
		set
		{
			this._currentTheme = value;
			for(int i = 0; i < this.dataMain.DataThemes.Count; i++)
			{
				if(RuntimeServices.EqualityOperator(this._currentTheme, this.dataMain.DataThemes[i]))
				{
					this.currentThemeID = i;
				}
			}
		}
	}

	public virtual void updateThemeSelectionScreen()
	{
		this.themesPanel.updateThemeSelectionScreen();
	}

	public virtual void unlockNextTheme(DataTheme dataTheme)
	{
		dataTheme.finished = true;
		this.game.resetCurrentAssetName();
		for(int i = 0; i < this.dataMain.DataThemes.Count; i++)
		{
			if(RuntimeServices.EqualityOperator(this.dataMain.DataThemes[i], dataTheme) && i + 1 < this.dataMain.DataThemes.Count)
			{
				this.dataMain.DataThemes[(i + 1)].status = 1;
			}
		}
	}

	public virtual void toggleSFX()
	{
		if(this.dataMain.gameSettings.enableSFX)
		{
			this.dataMain.gameSettings.enableSFX = false;
		}
		else
		{
			this.dataMain.gameSettings.enableSFX = true;
		}
		ScreenManager.enableSFX = this.dataMain.gameSettings.enableSFX;
	}

	public virtual void enableLoops(bool enable)
	{
		ScreenManager.enableMusic = enable;
	}

	public virtual void toggleMusic()
	{
		if(this.dataMain.gameSettings.enableMusic)
		{
			this.dataMain.gameSettings.enableMusic = false;
			this.enableLoops(false);
		}
		else
		{
			this.dataMain.gameSettings.enableMusic = true;
			this.enableLoops(true);
		}
		this.loopTracker.enableLoops(ScreenManager.enableMusic);
		// Resets the tracked loop name after a toggle, so the next fadeOut with music on switches
		// to nextLoopName whenever the two differ.
		this.currentLoopName = "startloop";
	}

	public virtual void checkSave()
	{
		if(this.saveLevelData)
		{
			int harbourID = 0;
			// Progress is recorded only at the level's last game. gameIndex is zero-based, so with
			// 3 games this runs at index 2.
			if(this.gameScreen.gameIndex + 1 >= this.currentLevelData.games.Count)
			{
				if(!this.CurrentTheme.finished)
				{
					if(this.CurrentLevel.status == 0)
					{
						this.CurrentLevel.status = 1;
					}
					if(RuntimeServices.EqualityOperator(this.CurrentLevel, this.CurrentHarbour.Level[(this.CurrentHarbour.Level.Count - 1)]))
					{
						this.CurrentHarbour.status = 1;
					}
					for(int i = 0; i < this.CurrentTheme.Harbours.Count; i++)
					{
						if(RuntimeServices.EqualityOperator(this.CurrentHarbour, this.CurrentTheme.Harbours[i]))
						{
							// harbourID is one-based here, so finishing the last level of the
							// third harbour, index 2, finishes the theme.
							harbourID = i + 1;
						}
					}
					if(harbourID == 3 && RuntimeServices.EqualityOperator(this.CurrentLevel, this.CurrentHarbour.Level[(this.CurrentHarbour.Level.Count - 1)]))
					{
						this.unlockNextTheme(this.CurrentTheme);
					}
					this.SaveData();
				}
				// For a finished theme, status changes and saving are skipped, but the selection
				// screen still refreshes.
				this.updateThemeSelectionScreen();
			}
		}
	}

	public virtual DataMain loadData()
	{
		XmlSerializer xs = new XmlSerializer(typeof(DataMain));
		// FileMode.Open throws if the file does not exist, and init catches that.
		Stream reader = new FileStream(Path.Combine(Application.persistentDataPath, "levelData.xml"), FileMode.Open);
		object o;
		try
		{
			o = xs.Deserialize(reader);
		}
		finally
		{
			reader.Close();
		}
		if(!(o is DataMain))
		{
			o = RuntimeServices.Coerce(o, typeof(DataMain));
		}
		return (DataMain)o;
	}

	public virtual void checkLevelDataUpdate()
	{
		XmlSerializer xs = new XmlSerializer(typeof(DataMain));
		TextAsset levelData = Resources.Load("appContent/levelData") as TextAsset;
		MemoryStream stream = new MemoryStream(levelData.bytes);
		object o = xs.Deserialize(stream);
		if(!(o is DataMain))
		{
			o = RuntimeServices.Coerce(o, typeof(DataMain));
		}
		DataMain newData = (DataMain)o;
		stream.Close();
		// Only themes beyond the saved count are appended; saved themes are kept as they are.
		// Example: 3 saved and 5 bundled add bundled indices 3 and 4, then save.
		if(newData.DataThemes.Count > this.dataMain.DataThemes.Count)
		{
			for(int i = 0; i < newData.DataThemes.Count; i++)
			{
				DataTheme theme = newData.DataThemes[i];
				if(i > this.dataMain.DataThemes.Count - 1)
				{
					this.dataMain.DataThemes.Add(theme);
				}
			}
			this.SaveData();
		}
	}

	public virtual void SaveData()
	{
		System.Type type = typeof(DataMain);
		XmlSerializer xs = new XmlSerializer(type);
		// FileMode.Create truncates any existing file, so the whole tree is rewritten each time.
		Stream writer = new FileStream(Path.Combine(Application.persistentDataPath, "levelData.xml"), FileMode.Create);
		xs.Serialize(writer, this.dataMain);
		writer.Close();
		this.dataToSave = false;
	}

	public virtual void ResetData()
	{
		// Both methods request the bundled XML through the loader. This one only writes it to
		// disk, while resetLevelData also reloads it into memory and resets the themes panel.
		ScreenManager.loader.loadInternalSettings("appContent/levelData", new CallableAction<XmlDocument>(this.saveResetData));
	}

	public virtual void resetLevelData()
	{
		ScreenManager.loader.loadInternalSettings("appContent/levelData", new CallableAction<XmlDocument>(this.ReloadData));
	}

	public virtual void ReloadData(XmlDocument xmlData)
	{
		this.saveResetData(xmlData);
		this.dataMain = this.loadData();
		this.themesPanel.resetDataMain(this.dataMain);
		this.themesPanel.setToStartPosition();
	}

	public virtual void saveResetData(XmlDocument xmlData)
	{
		xmlData.Save(Path.Combine(Application.persistentDataPath, "levelData.xml"));
	}

	public virtual void OnApplicationQuit()
	{
		// Stores the themes content panel's x position before the final save.
		this.dataMain.gameSettings.themePanelPosition = this.themesPanel.contentPanel.transform.position.x;
		this.SaveData();
	}

	public virtual void Update()
	{
		// Forces a full garbage collection on every 30th frame.
		if(UnityEngine.Time.frameCount % 30 == 0)
		{
			GC.Collect();
		}
	}

	public ScreenManager()
	{
	}
}
