/*
 * Shows one page of the theme selector and keeps it in step with its DataTheme. init links the
 * page to its owning ThemesPanel and ScreenManager and renames its "Medal" child. It then calls
 * createLevelButton, which picks the current harbour and sets up the flag, background, boat,
 * headline and level buttons. lockTheme and unlockTheme then show or hide the parts of the page.
 * unlockTheme reads currentHarbour, so createLevelButton must run before it. resetDataTheme and
 * updateView reload data along the same path. setMedal depends on the startCount value that
 * createLevelButton leaves behind.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class Themee : MonoBehaviour 
{
	
	/// <summary>
	/// Owning strip, told via setPanelActive when this page starts a level.
	/// </summary>
	private ThemesPanel scope;
	public GameObject levelHook;
	public GameObject randomButton;
	public GameObject boatHook;
	public GameObject levelPrefab;
	public Text headline;
	public GameObject bg;
	public WaterReflection waterReflection;
	public GameObject lockSprite;
	public List<LevelButton> buttons;
	public Color32 bgColor;
	public int id;
	
	
	private DataTheme dataTheme;
	private SpriteRenderer bgRenderer;
	private ScreenManager screenManager;
	private DataHarbour currentHarbour;
	private bool isInit;
	private GameObject flag;
	private GameObject boat;
	private bool isFinished;
	/// <summary>
	/// Offset added to level labels: 0, 10 or 20, set by the position of the current harbour;
	/// setMedal maps it to a medal.
	/// </summary>
	private int startCount;
	private GameObject medalObject;

	public void init(ThemesPanel scp, int panelID, DataTheme data, ScreenManager scrManager)
	{
		scope = scp;
		id = panelID;
		dataTheme = data;
		screenManager = scrManager;
		bgRenderer = bg.GetComponent<SpriteRenderer>();
		// Renamed before the lookup so the next line finds the child under its per-id name.
		gameObject.transform.Find("Medal").name = "medal_" + id;
		medalObject = gameObject.transform.Find("medal_"+ id).gameObject;
		
		createLevelButton();
		
		if (dataTheme.status == 0)
			lockTheme();
		else
			unlockTheme();
	}

	public void resetDataTheme(DataTheme data)
	{
		dataTheme = data;
		createLevelButton();

		if (dataTheme.status == 0)
			lockTheme();
		else
			unlockTheme();
		
	}


	public void openPreviewPanel()
	{
	}
	
	
	public void lockTheme()
	{
		levelHook.SetActive(false);
		randomButton.SetActive(false);
		medalObject.gameObject.SetActive(false);
		waterReflection.hidePanel();
		lockSprite.SetActive(true);
	}
	
	public void unlockTheme()
	{
		// A finished theme offers the random-level button instead of the level buttons.
		if (!dataTheme.finished)
		{
			levelHook.SetActive(true);
			randomButton.SetActive(false);
		}
		else
		{
			levelHook.SetActive(false);
			randomButton.SetActive(true);
		}
		
		lockSprite.SetActive(false);
		medalObject.SetActive(true);
		waterReflection.showPanel();
		// Needs currentHarbour, which createLevelButton assigns.
		bgColor = Utils.getColor(currentHarbour.colorTheme,"bgColor");
		waterReflection.init(bgColor);
	}
	
	
	public void createLevelButton()
	{

		currentHarbour = null;
		startCount=0;
		
		// The first harbour with status 0 becomes current. For example, if harbour 0 has status 1
		// and harbour 1 has status 0, then currentHarbour is harbour 1, startCount is 10, and the
		// buttons read 11, 12 and so on.
		for (int i = 0; i < dataTheme.Harbours.Count; i++)
		{
			if (currentHarbour == null && dataTheme.Harbours[i].status == 0)
			{
				currentHarbour = dataTheme.Harbours[i];
				if(i == 0){
					startCount = 0;	
				}else if(i == 1){
					startCount = 10;
				}else if(i == 2){
					startCount = 20;
				}
			} 	
		}
		// A finished theme shows its last harbour no matter what the loop chose.
		if (dataTheme.finished)
			currentHarbour = dataTheme.Harbours[dataTheme.Harbours.Count - 1];
		

		// isInit is set at the end of this method, so the flag is created only on the first call
		// and later refreshes do not add more flags. The prefab name is the part of colorTheme
		// before the first underscore.
		if (!isInit)
		{
			string[] colorTheme = currentHarbour.colorTheme.Split("_"[0]);
			flag = Utils.GetGameObject ("Flags/"+colorTheme[0]);
			flag.transform.SetParent(transform);
			flag.transform.position = transform.Find("FlagPosition").transform.position;
		}
		
		bgColor = Utils.getColor(currentHarbour.colorTheme,"bgColor");
		bgRenderer.color = bgColor;
		
		float bgWidth = bgRenderer.sprite.bounds.size.x;
		// Stretches the background horizontally so the sprite spans the screen. For example, a
		// sprite 10 units wide on a 20-unit screen gets x scale 2.
		float ratio = Utils.getScreenSize().x / bgWidth;
		
		Vector3 bgScale = bg.transform.localScale;
		bgScale.x = ratio;
		bg.transform.localScale = bgScale;
		
		// The previous boat is removed so repeated refreshes do not stack boats.
		if (boat != null)
			Destroy(boat);

		if (dataTheme.status == 1)
		{
			boat = Utils.GetGameObject("boats/"+ currentHarbour.boats.defaultBoat);
			boat.GetComponent<SpriteRenderer>().sortingOrder = 10;
			boat.transform.SetParent(boatHook.transform);
			boat.transform.localPosition = Vector3.zero;
		}
		
		if (!string.IsNullOrEmpty(dataTheme.title))
		{
			string headTitle = Utils.getLocatedLabel(dataTheme.title);
			if (!string.IsNullOrEmpty(headTitle))
				headline.text = headTitle.ToUpper();
		}

		// Status of the previous level, which decides whether an unfinished level is playable.
		int lastStatus = 0;
		
		if (dataTheme.status == 1)
			unlockTheme();
		if(!dataTheme.finished)
		{
			
		for (int i = 0; i < buttons.Count; i++)
		{
			if (i < currentHarbour.Level.Count)
			{
				buttons[i].gameObject.SetActive(true);
				LevelButton lb = buttons[i];
				LevelData lv = currentHarbour.Level[i];
				// Displayed number, 1-based and offset by startCount.
				string t = (i+startCount+1).ToString();

				lb.setThemeData(this, lv, currentHarbour, dataTheme, t, screenManager);
				

				// For statuses 1,1,0,0 the buttons become unlocked, unlocked, active, locked. An
				// unfinished level is playable only if it is first or directly follows a completed
				// level.
				if ((lv.status == 0 && i == 0) || (lv.status == 0 && lastStatus == 1))
				{
					lb.activateButton();
				}
				
				if (lv.status == 0 && i > 0 && lastStatus == 0)
					lb.lockButton();
				
				if (lv.status == 1)
				{

					lb.unlockButton ();
				}
				
				lastStatus = lv.status;
			}
			else
				buttons[i].gameObject.SetActive(false);
		}
		}else{
			levelHook.SetActive(false);
			randomButton.SetActive(true);
			
		}
		isInit = true;
	}

	/// <summary>
	/// Chooses the medal from startCount (0 blank, 10 bronze, 20 silver, 30 gold), or gold for a
	/// finished theme. It is sent to every component on the medal object; components without
	/// playAnimation ignore it.
	/// </summary>
	public void setMedal(){

		string status = null;

		if (!dataTheme.finished) {
			if (startCount == 0) {
				status = "idle_blank";
			}else if (startCount == 10){
				status = "idle_bronze";
			}else if (startCount == 20){
				status = "idle_silver";
			}else if (startCount == 30){
				status = "idle_gold";
			}
		} else {
			status = "idle_gold";
		}
		Component[] allMyScripts = medalObject.GetComponents(typeof(Component));
		foreach (Component component in allMyScripts) 
			component.SendMessage ("playAnimation", status, SendMessageOptions.DontRequireReceiver);
	}
	
	
	public void updateView (DataTheme dat)
	{
		dataTheme = dat;
		createLevelButton();
	}
	
	public void setPanelActive()
	{
		scope.setActivePanel(this);
	}

	public void playRandomLevel(){
		// Registers this page as active before asking the ScreenManager for a random level.
		setPanelActive ();
		screenManager.setRandomLevel(dataTheme);

	}
	
}
