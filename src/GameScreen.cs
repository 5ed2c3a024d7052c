/*
 * Runs the play screen for one level. init gathers every distinct box and boat prefab used by the
 * level's games and parks them under levelAssets as named templates. buildGame then clones the
 * current game's boxes from those templates and moves its boat into play. A round runs in order:
 * the task fades in, the boxes report in, a 0.5 s boat delay passes, and the boat arrives, which
 * shows the buttons. finishGame plays fireworks, and 1.5 s after the boat leaves, startNextGame
 * advances gameIndex until the GameEnd screen. Timers are polled in Update, and shared state is
 * static so the static finishGame coroutine can reach the live screen through instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class GameScreen : MonoBehaviour {

	public Grid grid;
	public Transform boxHolder; 
	public Transform gameTransform; 
	public ScreenManager screenManager;

	public GameObject btnBack;
	public GameObject btnReset;
	public GameObject levelAssets;
	public LevelData dat;
	public int gameIndex;

	/// <summary>
	/// Static, so they can be read without a reference; each Start overwrites instance, so only the
	/// most recently started GameScreen is reachable.
	/// </summary>
	public static TaskPanel taskPanel;
	public static Boat currentBoat;
	/// <summary>
	/// True only from onBoatArrive until the next reset, back or next game; onEndDelay moves on
	/// only while it is set.
	/// </summary>
	public static bool isInit = false;
	public static bool isFinished;
	/// <summary>
	/// Set by init and cleared by the first startNextGame; while set, buildGame and openScene add
	/// delays before opening the scene and showing the task.
	/// </summary>
	public static bool isFirstGame = false;
	public static GameScreen instance;

	public static int task;
	public static int gameCount;
	private GameData game;
	private float boxDelay = 0;

	private GameObject boat;
	private static List<GameObject> firework;
	 
	/// <summary>
	/// Timer flags polled by Update; a start time of -1 marks an idle timer.
	/// </summary>
	private bool startEndDelay;
	private float startTime;

	private bool startBoatDelay;
	private float boatStartTime;

	/// <summary>
	/// Counts onAddBoxes calls since addBoxes or onReset cleared it.
	/// </summary>
	private int boxCount;

	/// <summary>
	/// Set by onReset because the boat is already in place, so fadeInBoat goes straight to
	/// onBoatArrive instead of calling moveIn.
	/// </summary>
	private bool resetGame;

	/// <summary>
	/// Makes onBack run once per game; buildGame clears it.
	/// </summary>
	private bool setBack = false;

	private List<string> boxNameList;
	private List<BoxBase> boxBaseList;

	private List<string> boatNameList;
	private List<Boat> boatList;

	private List<BoxBase> boxes;

	public int gameID;

	public virtual void Start () {
		instance = this; 
		screenManager = ScreenManager.GetInstance();
		taskPanel = transform.Find("TaskPanel").GetComponent<TaskPanel>();
		taskPanel.init ( this);
		btnBack.transform.position = new Vector3(-(Main.screenWidth - 0.64f), btnBack.transform.position.y, btnBack.transform.position.z);
		btnReset.transform.position = new Vector3(Main.screenWidth - 0.64f, btnReset.transform.position.y, btnReset.transform.position.z);

		btnReset.SetActive(false);
		btnBack.SetActive(false);

		// The panel stays inactive until init calls showPanel, and reactivating it triggers
		// OnEnable.
		hidePanel();
	}

	//levels are loaded before game is initialized
	public virtual void init(LevelData data) {
		taskPanel.reset();
		isFirstGame = true;
		isFinished = false;
		isInit = false;
		btnReset.SetActive(false);
		btnBack.SetActive(false);
		boxDelay = 0;
		screenManager.game.clearGame();
		dat = data;
		if(boxNameList!=null)
			boxNameList.Clear();
		else
			boxNameList = new List<string>();

		if(boatNameList!=null)
			boatNameList.Clear();
		else
			boatNameList = new List<string>();
		deleteLevelAssets();

		// Collects distinct names across all games of screenManager.CurrentLevel, so each prefab
		// is loaded once however many games use it.
		for(int i=0;i<screenManager.CurrentLevel.games.Count;i++){
			GameData g = screenManager.CurrentLevel.games[i];
			string boxName = g.boat.name;
			if(!boatNameList.Contains(boxName))
				boatNameList.Add(boxName);
			
			for(int j=0;j<g.assets.Count;j++){
				GameAssetData a = g.assets[j];
				if(!boxNameList.Contains(a.name))
					boxNameList.Add(a.name);
			}
		}

		for(int i = 0; i < boxNameList.Count; i++) {
			string boxName = boxNameList[i];
			var go = Utils.GetGameObject("Boxes/"+boxName);
			// The bare name lets buildGame and preloadBoxes find this template with
			// GameObject.Find; box templates sit at x = 20 and boat templates at -20.
			go.name = boxName;
			go.transform.SetParent(levelAssets.transform);
			Vector3 v = go.transform.position;
			v.x = 20;
			go.transform.position = v;
		}

		for(int i = 0; i < boatNameList.Count; i++) {
			string boxName = boatNameList[i];
			var go = Utils.GetGameObject("boats/"+boxName);
			go.name = boxName;
			go.transform.SetParent(levelAssets.transform);
			Vector3 v = go.transform.position;
			v.x = -20;
			go.transform.position = v;
		}

		// onAssetsComplete schedules startBuildGame 0.2 s later; because dat is set before
		// showPanel, the OnEnable it triggers has reset gameIndex to 0.
		screenManager.game.addAsset(new LockPanel.CallbackAdapter(onAssetsComplete));
		screenManager.game.resetSky();
		showPanel();
	}

	/// <summary>
	/// Templates with a BoxBase go through deleteItem; anything else is destroyed directly.
	/// </summary>
	private void deleteLevelAssets() {
		foreach (Transform child in levelAssets.transform) {
			var c = child.GetComponent<BoxBase>();
			if(c)
				c.deleteItem();
			else
				Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Places four fireworks around the task panel with scales 0.4, 0.7, 1.2, 0.8 and delays 0.2,
	/// 0.45, 0.7, 1.0 s; ran mirrors the whole pattern left or right.
	/// </summary>
	public static IEnumerator finishGame() {
		instance.btnReset.SetActive(false);
		instance.btnBack.SetActive(false);
		isFinished = true;
		taskPanel.fadeOut();
		SoundEffects.playSound ("triangle");
		float ranX;
		float ranY;
		Vector3 position;
		Vector3 scale;
		float delay;
		List<Vector3> positions = new List<Vector3>();
		List<Vector3> scales = new List<Vector3>();
		List<float> delays = new List<float>();


		// Integer Random.Range excludes the upper bound, so ran is 0 or 1.
		int ran = Random.Range(0,2);
		ranX = Random.Range(0,1f);
		ranY = Random.Range(0,1f);
		if(ran == 0)
			position = new Vector3(taskPanel.transform.position.x-(1.5f+ranX),taskPanel.transform.position.y-(1.5f+ranY), 0);
		else
			position = new Vector3(taskPanel.transform.position.x+(1.5f+ranX),taskPanel.transform.position.y-(1.5f+ranY), 0);
		scale = new Vector3(0.4f, 0.4f, 0.4f);
		delay = 0.2f;
		positions.Add(position);
		scales.Add(scale);
		delays.Add(delay);

		ranX = Random.Range(0,1f);
		ranY = Random.Range(0,1f);
		if(ran == 0)
			position = new Vector3(taskPanel.transform.position.x+(1+ranX),taskPanel.transform.position.y-(2+ranY), 0);
		else
			position = new Vector3(taskPanel.transform.position.x-(1+ranX),taskPanel.transform.position.y-(2+ranY), 0);
		scale = new Vector3(0.7f, 0.7f, 0.7f);
		delay += 0.25f;
		positions.Add(position);
		scales.Add(scale);
		delays.Add(delay);

		ranX = Random.Range(0,0.5f);
		ranY = Random.Range(0,0.5f);
		if(ran == 0)
			position = new Vector3(taskPanel.transform.position.x-(1+ranX),taskPanel.transform.position.y+(0+ranY), 0);
		else
			position = new Vector3(taskPanel.transform.position.x+(1+ranX),taskPanel.transform.position.y+(0+ranY), 0);
		scale = new Vector3(1.2f, 1.2f, 1.2f);
		delay += 0.25f;
		positions.Add(position);
		scales.Add(scale);
		delays.Add(delay);

		ranX = Random.Range(0,0.2f);
		ranY = Random.Range(0,0.2f);
		// The fourth burst is offset from the third rather than the panel: with ran 0 and both
		// random values 0.1, it lands 0.9 left of and 0.3 below the third.
		if(ran == 0)
			position = new Vector3(position.x-(0.8f+ranX),position.y-(0.2f+ranY), 0);
		else
			position = new Vector3(position.x+(0.8f+ranX),position.y-(0.2f+ranY), 0);
		
		scale = new Vector3(0.8f, 0.8f, 0.8f);
		delay += 0.3f;
		positions.Add(position);
		scales.Add(scale);
		delays.Add(delay);

		firework = new List<GameObject>();
		for(int i = 0; i <= 3; i ++) {
			var tempFirework = Instantiate(GameObject.Find("Instances/Firework"));
			tempFirework.SetActive(false);
			tempFirework.transform.SetParent(taskPanel.transform.parent.transform);
			tempFirework.transform.position =  new Vector3 (positions[i].x, positions[i].y, 0);
			tempFirework.transform.localScale = scales[i];
			tempFirework.GetComponent<Firework>().init(delays[i], i);
			firework.Add(tempFirework);

			delay += 0.25f;
		}
		// After one second the boat leaves, and the 1.5 s end delay starts; when it expires,
		// Update calls onEndDelay.
		yield return new WaitForSeconds(1);
		if(currentBoat)
			currentBoat.leaveHabour();
		instance.setEndDelay();

	}

	private void deleteFirework() {
		if(firework!=null) {
			for(int i=0;i<firework.Count;i++)
				Destroy(firework[i]);
		}
	}

	private void resetEndDelay() {
		startEndDelay = false;
		startTime = -1;
	}

	private void setEndDelay() {
		resetGame = false;
		startEndDelay = true;
		startTime = Time.time;
	}

	private void resetBoatDelay() {
		startBoatDelay = false;
		boatStartTime = -1;
	}

	/// <summary>
	/// Does nothing unless isInit is still set. The boat goes back under levelAssets with the other
	/// templates before the next game is built.
	/// </summary>
	private void onEndDelay() {
		if(isInit) {
			deleteFirework();
			taskPanel.reset();
			if(currentBoat) {
				currentBoat.resetBoat();
				boat.transform.SetParent(levelAssets.transform);
				startNextGame();
			}
		}
	}

	public virtual void hidePanel() {
		gameObject.SetActive(false);
	}

	public virtual void showPanel() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Tears down timers, fireworks, templates, grid and boat, saves pending data, and opens
	/// ThemeSelection.
	/// </summary>
	public virtual void onBack() {
		if(!setBack) {
			setBack = true;
			CancelInvoke("onLeaveHabour");
			resetGame = false;
			deleteLevelAssets();
			resetEndDelay();
			resetBoatDelay();
			deleteFirework();
			if(screenManager.dataToSave)
				screenManager.checkSave();
			screenManager.gameEndScreen.clearCharge();
			screenManager.game.clearGame();
			screenManager.game.removeSceneAnimation();
			screenManager.AddScreen("ThemeSelection", null, false);
			clearGrid();
			if(currentBoat) {
				currentBoat.deleteBoat();
				currentBoat=null;
			}
			if(boxes!=null)
				boxes.Clear();
			taskPanel.reset();
			isInit = false;
		}
	}

	/// <summary>
	/// Ignored once finishGame has set isFinished. Rebuilds and reshows the current game's boxes,
	/// and resetGame makes the later boat step skip moveIn.
	/// </summary>
	public virtual void onReset() {
		if(!isFinished) {
			resetGame = true;
			resetEndDelay();
			resetBoatDelay();
			deleteFirework();
			CancelInvoke("onLeaveHabour");
			currentBoat.clearCharge();
			clearGrid();
			isFinished = false;
			isInit = false;
			boxDelay = 0;
			boxCount = 0;
			preloadBoxes(true);

			for(int i=0;i<boxes.Count;i++){
				BoxBase b = boxes[i];
				b.startShowBoxBase();
			}
		}
	}

	public virtual void clearGrid() {
		// Children with neither a BoxBase nor a HighlightLabel are left in place.
		foreach (Transform child in boxHolder) {
			BoxBase c = child.GetComponent<BoxBase>();
			HighlightLabel h = child.GetComponent<HighlightLabel>();
			if(c)
				c.deleteItem();
			if(h)
				h.deleteItem();
		}

		grid.resetGrid();
	}

	public virtual void OnEnable() {
		// Resets only when a level is loaded, so enabling through init's showPanel starts each
		// level at game 0.
		if(dat != null) {
			gameIndex = 0;
			gameCount = 0;
		}
	}

	/// <summary>
	/// With 3 games, gameIndex 2 becomes 3, so GameEnd opens and checkSave is set as the callback
	/// for when its blend closes.
	/// </summary>
	public virtual void startNextGame() {
		CancelInvoke("onLeaveHabour");
		resetEndDelay();
		resetBoatDelay();

		clearGrid();
		isFirstGame = false;
		isInit=false;
		isFinished = false;
		btnReset.SetActive(false);
		btnBack.SetActive(false);
		resetGame = false;
		boxDelay = 1;
		screenManager.game.clearGame();

		gameIndex ++;
		gameCount = gameIndex;
		if(gameIndex < dat.games.Count)
			buildGame(gameIndex);
		else {
			screenManager.AddScreen("GameEnd", dat, true);
			screenManager.blendCloseCallback = new LockPanel.CallbackAdapter(screenManager.checkSave);
		}
	}

	public virtual void onAssetsComplete() {
		// A one-shot call after 0.2 s.
		Invoke("startBuildGame", 0.2f);
	}

	public virtual void startBuildGame() {
		buildGame(gameIndex);
	}


	public virtual void buildGame(int index) {
		gameID = index;
		setBack = false;

		// An empty games list builds nothing. The boat template is found by name, searched for its
		// Boat, and moved under gameTransform.
		if(dat.games.Count > 0) {
			game = dat.games[index];
			task = game.task;
			screenManager.CurrentGame = game;
			screenManager.gameStarted = false;

			taskPanel.prepare(task);

			boat = GameObject.Find(game.boat.name);
			getBoat(boat.transform);

			boat.transform.SetParent(gameTransform);
			
			preloadBoxes(true);

			// On the first game of a level, the scene animation and openScene wait one second;
			// later games open at once.
			if(isFirstGame)
				Invoke("addSceneAnimation", 1);
			if(isFirstGame ) {
				currentBoat.setToDefaultPosition();
				Invoke("openScene", 1);
			}
			else
				openScene();
		}
	}

	public virtual void getBoat(Transform parentTrans) {
		// Depth-first: a child holding a Boat is not searched further, but its siblings still are,
		// so the last Boat found becomes currentBoat, and each one found gets init.
		foreach(Transform trans in parentTrans) {
			var b = trans.transform.GetComponent<Boat>();
			if(b) {
				currentBoat = b;
				currentBoat.init();
			} else
				getBoat(trans);
		}
	}

	private void prepareScene() {
		taskPanel.reset();
		if(currentBoat)
			currentBoat.setToStartPosition();
		for(int i=0;i<boxes.Count;i++){
			BoxBase b = boxes[i];
			b.setToStartPosition();
		}
	}

	private void openScene() {
		prepareScene();
		screenManager.fadeOut();
		if(isFirstGame)
			Invoke("addTask",0.5f);
		else
			addTask();
	}

	public virtual void addTask() {
		taskPanel.fadeIn(task);
	}

	public virtual void addBoxes() {
		boxCount = 0;
		for(int i=0;i<boxes.Count;i++){
			BoxBase b = boxes[i];
			b.startShowBoxBase();
		}
	}

	/// <summary>
	/// With 3 boxes, the third call starts the boat timer, and Update calls fadeInBoat 0.5 s later;
	/// any later call restarts the timer.
	/// </summary>
	public virtual void onAddBoxes() {
		boxCount ++;
		if(boxCount >= boxes.Count) {
			startBoatDelay = true;
			boatStartTime = Time.time;
		}
	}

	public virtual void fadeInBoat() {
		if(!resetGame)
			currentBoat.moveIn();
		else
			onBoatArrive();
	}

	public virtual void onBoatArrive() {
		isInit=true;
		btnReset.SetActive(true);
		btnBack.SetActive(true);
	}

	public virtual void addSceneAnimation() {
		screenManager.game.addSceneAnimation();
	}

	/// <summary>
	/// Positions subtract 0.5 from x when x &gt; 0 and add 0.5 otherwise, and y is negated: x 3, y
	/// 2 gives (2.5, -2.5), and x 0 gives 0.5. timeOffset grows by 0.15 per asset, including assets
	/// without a BoxBase, which are cloned but not listed.
	/// </summary>
	private void preloadBoxes(bool visible) {
		if(boxes!=null)
			boxes.Clear();
		else
			boxes = new List<BoxBase>();
		float timeOffset = 0;
		for(int i=0;i<game.assets.Count;i++){
			GameAssetData d = game.assets[i];
			GameObject g = Instantiate(GameObject.Find(d.name)) as GameObject;
			g.SetActive(visible);
			g.transform.SetParent(boxHolder);
			float xOffset;
			if(d.x > 0)
				xOffset = d.x-0.5f;
			else
				xOffset = d.x+0.5f;
			g.transform.position = new Vector2(xOffset,-(d.y+0.5f));
			BoxBase b = g.GetComponent<BoxBase>();
			if(b) {
				b.init(true, d, game, timeOffset);
				boxes.Add(b);
			}
			timeOffset += 0.15f;
		}
	}

	/// <summary>
	/// Each timer is cleared before its handler runs, so it fires once.
	/// </summary>
	public virtual void Update() {
		if(startEndDelay) {
			if((Time.time >= startTime+1.5f)) {
				resetEndDelay();
				onEndDelay();
			}
		}

		if(startBoatDelay) {
			if((Time.time >= boatStartTime+0.5f)) {
				resetBoatDelay();
				fadeInBoat();
			}
		}
	}
}
