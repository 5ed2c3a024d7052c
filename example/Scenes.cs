// The host's scenes, "Logo" and "Game", as Unity's scene files would give them: only the objects the game's code finds
// by name, reads through a field or loads by a Resources path, each with the components and values that code reads.
// Art is blank.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The camera's orthographicSize is half of this, so the view is exactly this many world units
	/// tall. Host.OnScreen uses half of it as its vertical limit: 7.68 each way.
	/// </summary>
	public const float WorldHeight = 15.36f;

	/// <summary>
	/// Each name becomes a child of "SoundEffects" carrying its own AudioSource.
	/// </summary>
	public static readonly string[] SoundNames = { "buttonClick", "triangle", "woosh", "firework", "bomb", "blendSwoosh", "tusch", "clave",
		"connect", "cut", "cutStopped", "error", "hideBox", "hitGround", "insertBox", "touchBox", "wellDone", "snare" };

	/// <summary>
	/// Host.Start hands this method to Engine as its scene builder. A name other than "Logo" or
	/// "Game" still runs BeginBuild and EndBuild, with nothing built between them.
	/// </summary>
	public static void Build(string scene)
	{
		Engine.BeginBuild();
		if (scene == "Logo") Logo();
		else if (scene == "Game") Game();
		Engine.EndBuild();
	}

	static void Logo()
	{
		Add<LogoAnimation>(Obj("logo"));
	}

	/// <summary>
	/// The order matters. Prefabs.Register must come before the "assets/Tutorial" load, and
	/// GameScreen must exist before GameHolder reads its BoxHolder and sets its grid.
	/// </summary>
	static void Game()
	{
		Prefabs.Register();
		GameObject camera = Obj("Main Camera", null, 0, 0);
		// Obj set z to 0; the camera is then moved back to z -10.
		camera.transform.position = new Vector3(0, 0, -10);
		Add<Camera>(camera).orthographicSize = WorldHeight / 2;

		XMLLoader loader = Add<XMLLoader>(Obj("XMLLoader"));
		GameObject promo = Obj("Promo");
		PromoPage promoPage = Add<PromoPage>(Obj("PromoPage", promo));
		promoPage.loader = loader;
		// At y 20 the lock panel is outside OnScreen's band, so Host lists it only once it is
		// moved into view.
		GameObject lockObject = Obj("LockPanel", promo, 0, 20);
		LockPanel lockPanel = Add<LockPanel>(lockObject);
		Label("Label", Obj("Text", lockObject));

		GameObject sounds = Obj("SoundEffects");
		foreach (string sound in SoundNames) Add<AudioSource>(Obj(sound, sounds));

		GameObject screens = Obj("ScreenManager");
		ScreenManager manager = Add<ScreenManager>(screens);
		manager.blend = Obj("ScreenBlend");
		Sprite(manager.blend, WorldWidth(), WorldHeight);
		// The blend is a full-screen sprite whose x and y scale start at 0, so it covers nothing
		// at first.
		manager.blend.transform.localScale = new Vector3(0, 0, 1);
		// The icon starts inactive because of the last argument.
		manager.icon = Obj("icon", null, 0, 0, false);
		Sprite(manager.icon);
		manager.promoPage = promoPage;
		manager.loopTracker = Loops();

		manager.startScreen = StartScreen(manager);
		manager.settingsScreen = SettingsScreen(manager, lockPanel);
		manager.themesPanel = ThemesPanel(manager);
		manager.tutorial = Instantiate<LevelInfoScreen>("assets/Tutorial");
		manager.tutorial.screenManager = manager;
		manager.gameScreen = GameScreen(manager);
		manager.gameEndScreen = GameEndScreen(manager);
		manager.unlockPanel = UnlockPanel(manager);
		GameHolder(manager);
		Prefabs.Instances();

		// Main is built last and cross-linked with the manager in both directions.
		Main main = Add<Main>(Obj("Main"));
		main.screenManager = manager;
		manager.scope = main;
	}

	/// <summary>
	/// The product is taken before the division, so this stays in float. A 1920 by 1080 screen
	/// gives 15.36 * 1920 / 1080 ≈ 27.31.
	/// </summary>
	public static float WorldWidth() { return WorldHeight * Screen.width / Screen.height; }

	static LoopTracker Loops()
	{
		GameObject holder = Obj("Loops");
		LoopTracker tracker = Add<LoopTracker>(holder);
		tracker.startLoop = Loop("startLoop", holder);
		tracker.menuLoop = Loop("menuLoop", holder);
		tracker.gameLoop1 = Loop("gameLoop1", holder);
		tracker.gameLoop2 = Loop("gameLoop2", holder);
		tracker.resultLoop = Loop("resultLoop", holder);
		tracker.paketLoop = Loop("paketLoop", holder);
		return tracker;
	}

	static AudioLoop Loop(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		AudioLoop loop = Add<AudioLoop>(go);
		loop.sound = Add<AudioSource>(go);
		return loop;
	}

	static StartScreen StartScreen(ScreenManager manager)
	{
		GameObject go = Obj("StartScreen");
		StartScreen screen = Add<StartScreen>(go);
		screen.screenManager = manager;
		GameObject bg = Obj("bg", go);
		Sprite(bg, WorldWidth(), WorldHeight);
		// The full-screen background carries the tap, so a tap anywhere on the start screen fires
		// "onClick".
		Wiring.Wire(bg, screen, "onClick");
		GameObject settings = Obj("btnSettings", Obj("UIElements", go), 0, 6.5f);
		Sprite(settings);
		Wiring.Wire(settings, screen, "onClickSettings");
		return screen;
	}

	static SettingsScreen SettingsScreen(ScreenManager manager, LockPanel lockPanel)
	{
		GameObject go = Obj("SettingsScreen");
		SettingsScreen screen = Add<SettingsScreen>(go);
		screen.screenManager = manager;
		screen.lockPanel = lockPanel;
		screen.btnBack = Obj("btnBack", go, 0, 6.5f);
		Wiring.Wire(screen.btnBack, screen, "onBack");
		screen.title = Label("Title", go, 0, 5);
		screen.labelSFX = Label("btnSFX", go, 0, 2);
		// The tappable objects are the Text labels themselves. Their "btn" names also give each
		// one a ButtonClick.
		Wiring.Wire(screen.labelSFX.gameObject, screen, "toggleSFX");
		screen.checkSFX = Add<Image>(Obj("check", screen.labelSFX.gameObject));
		screen.labelMusic = Label("btnMusic", go, 0, 0);
		Wiring.Wire(screen.labelMusic.gameObject, screen, "toggleMusic");
		screen.checkMusic = Add<Image>(Obj("check", screen.labelMusic.gameObject));
		screen.labelReset = Label("btnReset", go, 0, -2);
		Wiring.Wire(screen.labelReset.gameObject, screen, "startResetLevelData");
		// Reset's check is a bare object, while the SFX and music checks are Images.
		screen.check = Obj("check", screen.labelReset.gameObject);
		return screen;
	}

	static ThemesPanel ThemesPanel(ScreenManager manager)
	{
		GameObject go = Obj("ThemesPanel");
		ThemesPanel panel = Add<ThemesPanel>(go);
		panel.screenManager = manager;
		panel.btnBack = Obj("btnBack", go, 0, 6.5f);
		Wiring.Wire(panel.btnBack, panel, "onBack");
		panel.contentPanel = Obj("ContentPanel", go).transform;
		GameObject dots = Obj("NaviDots", go, 0, -7);
		panel.naviDots = Add<NaviDots>(dots);
		panel.naviDots.dotPrefab = Prefabs.NaviDot();
		panel.themePrefab = Prefabs.ThemePage();
		return panel;
	}

	static GameScreen GameScreen(ScreenManager manager)
	{
		GameObject go = Obj("GameScreen");
		GameScreen screen = Add<GameScreen>(go);
		screen.screenManager = manager;
		// At y 9 the task panel starts above the visible band.
		GameObject taskObject = Obj("TaskPanel", go, 0, 9);
		TaskPanel task = Add<TaskPanel>(taskObject);
		task.label = Label("Label", taskObject);
		task.anim = Prefabs.Anim(taskObject);
		screen.btnBack = Obj("btnBack", go, 0, 6.5f);
		Wiring.Wire(screen.btnBack, screen, "onBack");
		// Back and reset share a position; Host.Tap tells them apart by path name.
		screen.btnReset = Obj("btnReset", go, 0, 6.5f);
		Wiring.Wire(screen.btnReset, screen, "onReset");
		screen.levelAssets = Obj("LevelAssets", go);
		screen.boxHolder = Obj("BoxHolder", go).transform;
		screen.gameTransform = Obj("GameTransform", go).transform;
		return screen;
	}

	static GameEndScreen GameEndScreen(ScreenManager manager)
	{
		GameObject go = Obj("GameEndScreen");
		GameEndScreen screen = Add<GameEndScreen>(go);
		screen.screenManager = manager;
		Obj("BoxHolder", go);
		Sprite(Obj("bg", go), WorldWidth(), WorldHeight);
		screen.waterReflection = Prefabs.WaterReflection(go, "WaterReflection");
		screen.convoy = Add<Convoy>(Obj("Convoy", go, 0, -3));
		screen.convoy.waterReflection = screen.waterReflection;
		screen.medalObject = Obj("Medal", go, 0, 3);
		screen.btnCheck = Obj("btnCheck", go, 0, -6);
		// btnCheck and btnLevelSelection call the same method.
		Wiring.Wire(screen.btnCheck, screen, "onLevelSelection");
		screen.btnNextLevel = Obj("btnNextLevel", go, 3, -6);
		Wiring.Wire(screen.btnNextLevel, screen, "onNextLevel");
		screen.btnReplay = Obj("btnReplay", go, 0, -6);
		Wiring.Wire(screen.btnReplay, screen, "onReplay");
		screen.btnLevelSelection = Obj("btnLevelSelection", go, -3, -6);
		Wiring.Wire(screen.btnLevelSelection, screen, "onLevelSelection");
		screen.highLightAnim = Obj("HighlightAnim", go, 0, 4);
		screen.titleHolder = Obj("TitleHolder", go, 0, 4);
		screen.title = Label("Title", screen.titleHolder);
		return screen;
	}

	static UnlockPanel UnlockPanel(ScreenManager manager)
	{
		GameObject go = Obj("UnlockPanel");
		UnlockPanel panel = Add<UnlockPanel>(go);
		panel.screenManager = manager;
		panel.bg = Sprite(Obj("bg", go), WorldWidth(), WorldHeight);
		panel.waterReflection = Prefabs.WaterReflection(go, "WaterReflection");
		panel.boatHolder = Obj("BoatHolder", go, 0, -3);
		panel.lockClose = Obj("LockClose", go, 0, 1);
		panel.lockAnim = Prefabs.Anim(Obj("Lock", go, 0, 1));
		panel.btnCheck = Obj("btnCheck", go, 0, -6);
		Wiring.Wire(panel.btnCheck, panel, "onLevelSelection");
		panel.highlights = Obj("Highlights", go, 0, 2);
		Higlights highlights = Add<Higlights>(panel.highlights);
		highlights.anim = Prefabs.Anim(panel.highlights);
		// Higlights.getTextPosition copies this child's local position into
		// AnimationInterface.textPosition.
		highlights.text = Obj("Text", panel.highlights).transform;
		return panel;
	}

	static void GameHolder(ScreenManager manager)
	{
		manager.gameHolder = Obj("GameHolder");
		GameObject gameObject = Obj("Game", manager.gameHolder);
		manager.game = Add<Game>(gameObject);
		manager.game.screenManager = manager;
		manager.game.gameHook = gameObject;
		// The game and the GameScreen share one BoxHolder transform.
		manager.game.boxHolder = manager.gameScreen.boxHolder;
		manager.game.reflectionBlend = Sprite(Obj("ReflectionBlend", manager.gameHolder, 0, -7));
		manager.gameScreen.grid = Add<Grid>(Obj("Grid", manager.gameHolder, 0.5f, 6.5f));
		Obj("waterline", manager.gameHolder, 7, 0);
		Prefabs.WaterReflection(manager.gameHolder, "GameWaterReflection").autoPlay = true;
		GameObject piet = Obj("Piet", manager.gameHolder, -8, -1.5f);
		Add<Piet>(piet).anim = Prefabs.Anim(piet);
		// The mask matches the layer Prefabs.Cell puts each box cell on.
		Add<TouchManager>(Obj("TouchManager", manager.gameHolder)).layerMask = LayerMask.GetMask("Boxes");
	}

	// ---- building blocks

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		// With false as the second argument, the local values are kept as given. Setting
		// localPosition afterwards makes x and y relative to the parent, or world coordinates when
		// the parent is null.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	public static SpriteRenderer Sprite(GameObject go, float width = 1, float height = 1)
	{
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		// The blank sprite only carries bounds, centred on the origin, width by height; the
		// default is 1 by 1.
		renderer.sprite = new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0)) };
		return renderer;
	}

	public static Text Label(string name, GameObject parent, float x = 0, float y = 0)
	{
		return Add<Text>(Obj(name, parent, x, y));
	}

	static T Instantiate<T>(string path) where T : Component
	{
		// The prefab is loaded by its Resources path and cloned, and the clone's component of type
		// T is returned.
		return ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(path, typeof(GameObject)))).GetComponent<T>();
	}
}
