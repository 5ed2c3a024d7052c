/*
 * Runs the results screen shown after a level. init clears the previous content, tints the
 * background, builds the harbour's _result prefab, and then takes one of two routes: a present
 * reveal or convoy summary when the level is not the harbour's last, or a medal sequence when it
 * is. The present route hides the title and buttons, moves the new box to x 10 and hands this
 * screen to Present; addPresent later returns the box, and level selection turns the view into the
 * convoy. The medal route chains Invoke and coroutine delays by method name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GameEndScreen : MonoBehaviour
{
	public ScreenManager screenManager;

	public WaterReflection waterReflection;

	public Convoy convoy;

	public GameObject medalObject;

	public Transform boxHolder;

	public LevelData dat;

	public GameObject btnCheck;

	public GameObject btnNextLevel;

	public GameObject btnReplay;

	public GameObject btnLevelSelection;

	public GameObject highLightAnim;

	public GameObject titleHolder;

	public Text title;

	public int status;

	public List<StaticBoxBase> chargeList;

	private GameObject bgAsset;

	private int harbourID;

	private DataTheme currentTheme;

	private SeeSawingBoat defaultBoat;

	private SeeSawingBoat activeBoat;

	private PresentBox presentBox;

	private Present present;

	private bool setNewBox;

	private DataHarbour currentHarbour;

	private LevelData currentLevel;

	private LevelData lastLevel;

	private Color32 bgColor;

	private string entryAnimName;

	private string medalName;

	private float presentXPos;

	public GameEndScreen()
	{
		chargeList = new List<StaticBoxBase>();
	}

	public virtual void Start()
	{
		// boxHolder is looked up by child name, overriding any inspector value; the panel starts
		// hidden.
		boxHolder = transform.Find("BoxHolder").transform;
		hidePanel();
	}

	public virtual void hidePanel()
	{
		gameObject.SetActive(false);
	}

	public virtual void showPanel()
	{
		gameObject.SetActive(true);
	}

	public virtual void resetPanel()
	{
		if (bgAsset)
		{
			UnityEngine.Object.Destroy(bgAsset);
		}
		if (activeBoat)
		{
			UnityEngine.Object.Destroy(activeBoat);
		}
		if (defaultBoat)
		{
			UnityEngine.Object.Destroy(defaultBoat);
		}
		convoy.deleteConvoy();
	}

	public virtual void init(LevelData data)
	{
		screenManager.unloadUnusedAssets();
		dat = data;
		resetPanel();
		if (!string.IsNullOrEmpty(dat.newBox))
		{
			setNewBox = true;
		}
		else
		{
			setNewBox = false;
		}
		if (present)
		{
			present.deleteItem();
		}
		currentTheme = screenManager.CurrentTheme;
		currentHarbour = screenManager.CurrentHarbour;
		currentLevel = screenManager.CurrentLevel;
		// The harbour's level list must be non-empty; its last entry marks the level that earns a
		// medal.
		lastLevel = currentHarbour.Level[currentHarbour.Level.Count - 1];
		bgColor = Utils.getColor(currentHarbour.colorTheme, "bgColor");
		SpriteRenderer bgRenderer = transform.Find("bg").GetComponent<SpriteRenderer>();
		bgRenderer.color = bgColor;
		if (bgAsset)
		{
			UnityEngine.Object.Destroy(bgAsset);
		}
		bgAsset = Utils.GetGameObject(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Worlds/", currentHarbour.assets.name), "_result"));
		bgAsset.transform.SetParent(transform);
		Color32 bgAssetColor = Utils.getColor(currentHarbour.colorTheme, "bgAssetColor");
		SpriteRenderer bgAssetRenderer = bgAsset.transform.Find("image").GetComponent<SpriteRenderer>();
		bgAssetRenderer.sortingLayerName = "back";
		bgAssetRenderer.sortingOrder = 1;
		bgAssetRenderer.color = bgAssetColor;
		// harbourID becomes the 1-based position of the current harbour in the theme, so the third
		// harbour gives 3; if none matches, it keeps its previous value.
		for (int i = 0; i < currentTheme.Harbours.Count; i++)
		{
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(currentHarbour, currentTheme.Harbours[i]))
			{
				harbourID = i + 1;
			}
		}
		screenManager.game.clearGame();
		screenManager.game.removeSceneAnimation();
		// Resets the medal to its blank animation before either route starts.
		medalPlayAnimation("blank");
		if (!currentTheme.finished || !currentTheme.finalStatus || (currentTheme.finished && currentTheme.finalStatus))
		{
			// Levels before the harbour's last, or any level once the theme is finished with final
			// status, take the box or convoy route; the last level of an unfinished harbour takes
			// the medal route.
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(currentLevel, lastLevel) || (currentTheme.finished && currentTheme.finalStatus))
			{
				if (setNewBox)
				{
					screenManager.nextLoopName = "paketLoop";
					screenManager.SaveData();
					GameObject boxObject = Utils.GetGameObject(Boo.Lang.Runtime.RuntimeServices.op_Addition("Boxes/", dat.newBox));
					// The box prefab's BoxBase is swapped for a PresentBox, which is initialised
					// with the background colour.
					UnityEngine.Object.Destroy(boxObject.GetComponent<BoxBase>());
					presentBox = boxObject.AddComponent<PresentBox>();
					presentBox.init(bgColor);
					// The box's own x is kept in presentXPos and restored by addPresent; until
					// then it sits at x 10.
					presentXPos = presentBox.transform.position.x;
					Vector3 boxPosition = presentBox.transform.position;
					boxPosition.x = 10;
					presentBox.transform.position = boxPosition;
					hideTitle();
					bgAsset.SetActive(false);
					hideButtons();
					GameObject presentObject = Utils.GetGameObject("Present");
					presentObject.transform.SetParent(transform);
					present = presentObject.GetComponent<Present>();
					present.init(this);
				}
				else
				{
					showTitle();
					bgAsset.SetActive(true);
					showButtons();
					initConvoy();
				}
			}
			else
			{
				// Both boats are placed at the convoy origin; the active one starts hidden and is
				// faded in over the default one when the medal lands.
				waterReflection.init(bgColor);
				GameObject boatObject = Utils.GetGameObject(Boo.Lang.Runtime.RuntimeServices.op_Addition("Boats/", currentHarbour.boats.activeBoat));
				boatObject.transform.SetParent(convoy.transform);
				boatObject.transform.localPosition = Vector3.zero;
				activeBoat = boatObject.GetComponent<SeeSawingBoat>();
				activeBoat.hideBoat();
				boatObject = Utils.GetGameObject(Boo.Lang.Runtime.RuntimeServices.op_Addition("Boats/", currentHarbour.boats.defaultBoat));
				boatObject.transform.SetParent(convoy.transform);
				boatObject.transform.localPosition = Vector3.zero;
				defaultBoat = boatObject.GetComponent<SeeSawingBoat>();
				title.gameObject.SetActive(false);
				btnNextLevel.SetActive(false);
				btnReplay.SetActive(false);
				btnLevelSelection.SetActive(false);
				highLightAnim.SetActive(false);
				btnCheck.SetActive(false);
				// Only the third harbour, the gold medal, sets the theme's final status, moves the
				// theme panel on and saves.
				if (harbourID == 3)
				{
					currentTheme.finalStatus = true;
					screenManager.themesPanel.moveToNextTheme();
					screenManager.SaveData();
				}
				screenManager.game.clearAsset();
				playMedalAnimation();
			}
		}
		else
		{
			btnNextLevel.SetActive(true);
			btnReplay.SetActive(true);
			btnLevelSelection.SetActive(true);
			highLightAnim.SetActive(true);
			btnCheck.SetActive(false);
		}
		// Runs once after 0.7 seconds.
		Invoke("fadeOutBlend", 0.7f);
	}

	private void fadeOutBlend()
	{
		screenManager.fadeOut();
	}

	private void hideButtons()
	{
		btnNextLevel.SetActive(false);
		btnReplay.SetActive(false);
		btnLevelSelection.SetActive(false);
		btnCheck.SetActive(false);
	}

	private void showButtons()
	{
		btnNextLevel.SetActive(true);
		btnReplay.SetActive(true);
		btnLevelSelection.SetActive(true);
		btnCheck.SetActive(false);
	}

	/// <summary>
	/// Each element starts at scale 0.001 and grows with easeOutQuad, staggered by delay: the title
	/// at 0, the highlight at 0.1, then next level at 0.5, replay at 0.8 and level selection at 1.1
	/// seconds.
	/// </summary>
	private void fadeInButtons()
	{
		btnCheck.SetActive(false);
		SoundEffects.playSound("bomb");
		titleHolder.transform.localScale = new Vector3(0.001f, 0.001f, 0f);
		titleHolder.SetActive(true);
		iTween.ScaleTo(titleHolder, iTween.Hash("x", 1, "y", 1, "z", 1, "easeType", "easeOutQuad", "speed", 10, "delay", 0));
		// The highlight's own scale is captured before shrinking, so it grows back to that size
		// instead of to 1.
		Vector3 localScale = highLightAnim.transform.localScale;
		highLightAnim.transform.localScale = new Vector3(0.001f, 0.001f, 0f);
		highLightAnim.SetActive(true);
		iTween.ScaleTo(highLightAnim, iTween.Hash("x", localScale.x, "y", localScale.y, "z", localScale.z, "easeType", "easeOutQuad", "speed", 6, "delay", 0.1f));
		btnNextLevel.transform.localScale = new Vector3(0.001f, 0.001f, 0f);
		btnNextLevel.SetActive(true);
		iTween.ScaleTo(btnNextLevel, iTween.Hash("x", 1, "y", 1, "z", 1, "easeType", "easeOutQuad", "speed", 6, "delay", 0.5f));
		btnReplay.transform.localScale = new Vector3(0.001f, 0.001f, 0f);
		btnReplay.SetActive(true);
		iTween.ScaleTo(btnReplay, iTween.Hash("x", 1, "y", 1, "z", 1, "easeType", "easeOutQuad", "speed", 6, "delay", 0.8f));
		btnLevelSelection.transform.localScale = new Vector3(0.001f, 0.001f, 0f);
		btnLevelSelection.SetActive(true);
		iTween.ScaleTo(btnLevelSelection, iTween.Hash("x", 1, "y", 1, "z", 1, "easeType", "easeOutQuad", "speed", 6, "delay", 1.1f));
	}

	private void initConvoy()
	{
		List<string> boatNames = new List<string>();
		// Boat names are gathered in the order of the level's games.
		for (int i = 0; i < dat.games.Count; i++)
		{
			GameData gameData = dat.games[i];
			boatNames.Add(gameData.boat.name);
		}
		convoy.init(boatNames, currentLevel, chargeList);
		waterReflection.init(bgColor);
		// Runs after the convoy is set up, deleting every StaticBoxBase under boxHolder and
		// emptying chargeList.
		clearCharge();
	}

	private void hideTitle()
	{
		title.gameObject.SetActive(false);
		highLightAnim.SetActive(false);
	}

	private void showTitle()
	{
		XmlNodeList childNodes = global::Main.contentData.ChildNodes[0].SelectSingleNode(Boo.Lang.Runtime.RuntimeServices.op_Addition(global::Main.lan, "/label[@id=\"resultTitle\"]")).ChildNodes;
		// The int Range excludes its upper bound, so any title node may be chosen.
		int index = UnityEngine.Random.Range(0, childNodes.Count);
		title.text = childNodes[index].InnerText;
		title.gameObject.SetActive(true);
		highLightAnim.SetActive(true);
	}

	/// <summary>
	/// Expects the box route of init to have run, since presentBox and presentXPos are set there.
	/// </summary>
	public virtual void addPresent()
	{
		Vector3 position = presentBox.transform.position;
		position.x = presentXPos;
		presentBox.transform.position = position;
		btnCheck.transform.localScale = new Vector3(0.001f, 0.001f, 0f);
		btnCheck.SetActive(true);
		iTween.ScaleTo(btnCheck, iTween.Hash("x", 1, "y", 1, "z", 1, "easeType", "easeOutQuad", "speed", 6, "delay", 0.6f));
		screenManager.loopTracker.toggleLoop("resultLoop");
	}

	/// <summary>
	/// Leaves the present view: it deletes the box, then shows a random title, the animated
	/// buttons, the result background and the convoy.
	/// </summary>
	public virtual void setConvoyScreen()
	{
		presentBox.deleteItem();
		showTitle();
		fadeInButtons();
		bgAsset.SetActive(true);
		initConvoy();
	}

	public virtual void addCharge(StaticBoxBase boxBase)
	{
		chargeList.Add(boxBase);
		boxBase.transform.SetParent(boxHolder);
	}

	public virtual void clearCharge()
	{
		foreach (Transform child in boxHolder)
		{
			StaticBoxBase charge = child.GetComponent<StaticBoxBase>();
			if (charge)
			{
				charge.deleteItem();
			}
		}
		if (chargeList != null)
		{
			chargeList.Clear();
		}
	}

	/// <summary>
	/// Medal timing runs 0.5 s to playMedalEntry, 0.2 s to startPlayEntry, 1.2 s to insertMedal and
	/// 0.6 s inside onInsertMedalComplete, so the boat swap and check button start about 2.5 s
	/// after this call. Each step is invoked by method name, so renaming one breaks the chain
	/// without a compile error.
	/// </summary>
	public virtual void playMedalAnimation()
	{
		Invoke("playMedalEntry", 0.5f);
	}

	public virtual void playMedalEntry()
	{
		// harbourID picks the entry animation from the previous medal and the medal earned; any
		// other value keeps the names from the last run.
		if (harbourID == 1)
		{
			entryAnimName = "entry_blank";
			medalName = "get_bronze";
		}
		else if (harbourID == 2)
		{
			entryAnimName = "entry_bronze";
			medalName = "get_silver";
		}
		else if (harbourID == 3)
		{
			entryAnimName = "entry_silver";
			medalName = "get_gold";
		}
		Invoke("startPlayEntry", 0.2f);
	}

	public virtual void startPlayEntry()
	{
		medalPlayAnimation(entryAnimName);
		SoundEffects.playSound("blendSwoosh");
		Invoke("insertMedal", 1.2f);
	}

	public virtual void medalPlayAnimation(object animName)
	{
		// SendMessage uses DontRequireReceiver, so components without playAnimation raise no
		// error.
		Component[] components = medalObject.GetComponents(typeof(Component));
		foreach (Component component in components)
		{
			component.SendMessage("playAnimation", animName, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void insertMedal()
	{
		Component[] components = medalObject.GetComponents(typeof(Component));
		foreach (Component component in components)
		{
			component.SendMessage("playAnimation", medalName, SendMessageOptions.DontRequireReceiver);
		}
		SoundEffects.playSound("triangle");
		StartCoroutine_Auto(onInsertMedalComplete());
	}

	public virtual IEnumerator onInsertMedalComplete()
	{
		yield return new WaitForSeconds(0.6f);
		defaultBoat.fadeOut();
		StartCoroutine_Auto(activeBoat.fadeIn());
		btnCheck.transform.localScale = new Vector3(0.001f, 0.001f, 0f);
		btnCheck.SetActive(true);
		iTween.ScaleTo(btnCheck, iTween.Hash("x", 1, "y", 1, "z", 1, "easeType", "easeOutQuad", "speed", 6, "delay", 0.5f));
		SoundEffects.playSound("tusch");
	}

	public virtual void onReplay()
	{
		screenManager.AddScreen("Game", dat, true);
		Invoke("resetPanel", 0.5f);
	}

	public virtual void onNextLevel()
	{
		if (!currentTheme.finished)
		{
			LevelData level = screenManager.CurrentLevel;
			DataHarbour harbour = screenManager.CurrentHarbour;
			// nextIndex is the position after the current level, so a level at index 2 gives 3; if
			// the level is not found, it stays 0 and the first level opens.
			int nextIndex = 0;
			for (int i = 0; i < harbour.Level.Count; i++)
			{
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(level, harbour.Level[i]))
				{
					nextIndex = i + 1;
				}
			}
			LevelData nextLevel = harbour.Level[nextIndex];
			screenManager.CurrentLevel = nextLevel;
			screenManager.AddScreen("Game", nextLevel, true);
		}
		else
		{
			// A finished theme plays a random level instead of advancing.
			screenManager.setRandomLevel(currentTheme);
		}
		// resetPanel runs by name half a second after the next screen is requested.
		Invoke("resetPanel", 0.5f);
	}

	public virtual void onLevelSelection()
	{
		// After a present reveal, the first press shows the convoy view instead of leaving;
		// clearing setNewBox makes the next press open theme selection.
		if (!setNewBox)
		{
			screenManager.AddScreen("ThemeSelection", null, false);
			Invoke("resetPanel", 0.5f);
		}
		else
		{
			setConvoyScreen();
			setNewBox = false;
		}
	}
}
