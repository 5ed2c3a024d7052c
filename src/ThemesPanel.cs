/*
 * Builds and drives a horizontally swipeable strip of theme pages. renderPanel creates one Themee
 * per DataTheme, one screen width apart under contentPanel, and restores the saved scroll
 * position. Each frame Update sends editor mouse input or device touches through setStartPosition,
 * movePanel and stopMove. stopMove snaps to a page with iTween and writes the target x into
 * gameSettings.themePanelPosition. endPos holds that snapped x, and the page index is its absolute
 * value divided by the screen width. renderPanel must run first, because other methods rely on
 * dataMain, themeCollection and maxX.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ThemesPanel : MonoBehaviour 
{
	
	public ScreenManager screenManager;
	public NaviDots naviDots;
	public GameObject btnBack;
	public GameObject themePrefab;
	public Transform contentPanel;
	[System.NonSerialized]
	public static bool clickEnable = true;
	

	DataMain dataMain;
	
	/// <summary>
	/// Gap between pointer x and panel x at press, so the panel keeps its grab point while dragged.
	/// </summary>
	float offsetX;
	float panelOffset;
	/// <summary>
	/// 1 when the pointer last moved left (toward later pages), -1 when it moved right.
	/// </summary>
	int swipDirection;
	int lastSwipDirection;
	bool isMoving;
	float startXPos;
	
	
	Vector2 mousePos;
	Vector2 lastMousePos;
	float lastSwipePos;
	
	/// <summary>
	/// Press time, used by setEndPosition to tell a quick flick from a slow drag.
	/// </summary>
	float startTime;
	
	
	/// <summary>
	/// Snap target x: 0 or a negative multiple of the screen width.
	/// </summary>
	float endPos;
	float speed = 1.5f;
	/// <summary>
	/// Leftmost allowed x. For example, 4 themes on a 10-unit screen give -30.
	/// </summary>
	float maxX;
	Themee activePanel;
	/// <summary>
	/// Dragging is ignored until showPanel enables it.
	/// </summary>
	bool moveEnable = false;
	List<Themee> themeCollection = new List<Themee>();


	
	// Use this for initialization
	public void Start () 
	{
		float posX = -(Main.screenWidth - 0.64f);
		Vector3 btnPos = btnBack.transform.position;
		btnPos.x = posX;
		btnBack.transform.position = btnPos;
		contentPanel = transform.Find("ContentPanel");
		endPos = contentPanel.transform.position.x;

		// The strip sits at y 30 until showPanel moves it to y 0.
		float yPos = 30;
		Vector3 panelPos = transform.position;
		panelPos.y = yPos;
		transform.position = panelPos;
	}
	
	public void hidePanel()
	{
		// Stops any running tween and snaps to endPos, so hiding mid-animation does not leave the
		// strip between pages.
		moveEnable = false;
		iTween.Stop(contentPanel.gameObject);
		setToEndPos();
		gameObject.SetActive(false);

		
	}
	
	
	public void showPanel()
	{
		moveEnable = true;
		Vector3 panelPos = transform.position;
		panelPos.y = 0;
		gameObject.transform.position = panelPos;
		iTween.Stop(contentPanel.gameObject);
		
		
		gameObject.SetActive(true);

		// Medals are refreshed every time the strip is shown.
		foreach(Themee themee in themeCollection){
			themee.setMedal();
		}

		screenManager.fadeOut();
	}

	public void onBack()
	{
		screenManager.AddScreen("Start", null, false);
	}
	
	public void resetDataMain (DataMain data)
	{
		dataMain = data;

		// Matches pages to themes by index, so DataThemes must have the same order and at least as
		// many entries as renderPanel created.
		for (int i = 0; i < themeCollection.Count; i++)
		{
			Themee panel = themeCollection [i];
			panel.resetDataTheme (dataMain.DataThemes [i]);
		}
	}
	
	public void renderPanel (DataMain data)
	{
		dataMain = data;
		float posX = 0;
		int count = 0;
		int finishCount = 0;
		foreach (DataTheme dt in dataMain.DataThemes)
		{	
			if(dt.finished)
			  finishCount++;
			GameObject go = GameObject.Instantiate (themePrefab) as GameObject;
			go.transform.SetParent(contentPanel);
			// Pages sit at x 0, w, 2w and so on, where w is the screen width.
			go.transform.position = new Vector3(posX, 0, 0);
			Themee panel = go.GetComponent<Themee>();
			panel.init(this, count, dt, screenManager);

			count += 1;
			
			posX += Utils.getScreenSize().x;
			
			naviDots.addDot();
			themeCollection.Add(panel);
		}

		float posx = dataMain.gameSettings.themePanelPosition;
		Vector3 contentPos = contentPanel.transform.position;
		contentPos.x = posx;
		contentPanel.transform.position = contentPos;
		endPos = contentPanel.transform.position.x;
		naviDots.setToCenter();
		// Dot index from position. For example, endPos -20 with width 10 gives dot 2.
		naviDots.setDot (Mathf.RoundToInt(Mathf.Abs(endPos / Utils.getScreenSize ().x)));

		maxX = -(Utils.getScreenSize().x * (dataMain.DataThemes.Count - 1));
		
	}
	
	
	public void setActivePanel (Themee panel)
	{
		activePanel = panel;
		}
	
	public void setToStartPosition()
	{
		Vector3 contentPos = contentPanel.transform.position;
		contentPos.x = 0;
		contentPanel.transform.position = contentPos;
		endPos = contentPanel.transform.position.x;
		naviDots.setDot(0);
		togglePanelVisibility();
	}
	
	public void moveToNextTheme ()
	{

		// Moves one page left, with no animation, only when a next theme exists and is unfinished.
		// The new position is saved.
		if (screenManager.currentThemeID < dataMain.DataThemes.Count - 1)
		{
			if (!dataMain.DataThemes[screenManager.currentThemeID + 1].finished)
			{
				endPos = contentPanel.transform.position.x - Utils.getScreenSize().x ;
				dataMain.gameSettings.themePanelPosition = endPos;
				Vector3 contentPos = contentPanel.transform.position;
				contentPos.x = endPos;
				contentPanel.transform.position = contentPos;
				naviDots.setDot (Mathf.RoundToInt(Mathf.Abs(endPos / Utils.getScreenSize ().x)));
			}

		}
	}
	
	public void updateThemeSelectionScreen()
	{
		int count = 0;
	
		// Walks the children in order and skips any without a Themee. count indexes DataThemes by
		// that order.
		foreach (Transform tf in contentPanel)
		{
			Themee panel = tf.GetComponent<Themee>();
			if(panel != null)
			{
			
			panel.updateView(dataMain.DataThemes[count]);

			count += 1;
			}
		}
	
		float posx = dataMain.gameSettings.themePanelPosition;
		Vector3 contentPos = contentPanel.transform.position;
		contentPos.x = posx;
		contentPanel.transform.position = contentPos;
		endPos = contentPanel.transform.position.x;
		naviDots.setDot (Mathf.RoundToInt(Mathf.Abs(endPos / Utils.getScreenSize ().x)));
		togglePanelVisibility();
	}
	
	// Update is called once per frame
	public void Update () 
	{
		if (Application.isEditor)
			UpdateEditor();
		else
			UpdateMobil();
		
	}
	
	void UpdateEditor()
	{
		if (Input.GetMouseButtonDown(0))
		{
			isMoving = false;
			mousePos = Camera.main.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
			lastSwipePos = mousePos.x;
			setStartPosition();
		}
		
		if (Input.GetMouseButton(0))
		{
			mousePos = Camera.main.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
			 movePanel();
			setSwipDirection();
			
			if (Time.frameCount % 8 == 0)
				lastMousePos = mousePos;
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			stopMove();
		}
		
	}
	
	void UpdateMobil()
	{
		// Every touch updates the same drag state, so several fingers act on one shared drag.
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				isMoving = false;
				mousePos = Camera.main.ScreenToWorldPoint(new Vector2(touch.position.x, touch.position.y));
				lastSwipePos = mousePos.x;

				setStartPosition();
			}
			if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				mousePos = Camera.main.ScreenToWorldPoint(new Vector2(touch.position.x, touch.position.y));
				movePanel();
				setSwipDirection();
				
				if (Time.frameCount % 8 == 0)
					lastMousePos = mousePos;
			}
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				stopMove();
			}
		}
	}
	
	void setStartPosition()
	{
		iTween.Stop(contentPanel.gameObject);
		setClickenable(true);
		startXPos = contentPanel.transform.position.x;
		// With this offset, mousePos.x minus offsetX equals the panel's x at press time.
		offsetX = mousePos.x - contentPanel.transform.position.x + panelOffset;
		lastMousePos = mousePos;
		startTime = Time.time;
		
	}
	
	
	public void setClickenable (bool myBool)
	{
		ThemesPanel.clickEnable = myBool;
	}
	
	void setSwipDirection()
	{
		// If the pointer has not moved, the previous direction is kept.
		if (mousePos.x > lastSwipePos)
		{
			swipDirection = -1;
		}
		else if (mousePos.x < lastSwipePos)
		{
			swipDirection = 1;
		}
		else if (mousePos.x == lastSwipePos)
		{
			swipDirection = lastSwipDirection;
		}
		lastSwipDirection = swipDirection;
		lastSwipePos = mousePos.x;
	}
	
	public void movePanel()
	{
		if (moveEnable)
		{
			float posX = mousePos.x - offsetX + panelOffset;
			// A move of more than 0.25 units from the start x counts as a drag and disables
			// clicks. Below that the strip stays put and clicks stay enabled, unless a drag has
			// already begun.
			if (Mathf.Abs(startXPos - posX) > 0.25f)
			{
				isMoving = true;
				setClickenable(false);
			}
			else if (!isMoving)
				setClickenable(true);
			
			
			if (isMoving)
			{
				Vector3 contentPos = contentPanel.transform.position;
				contentPos.x = posX;
				contentPanel.transform.position = contentPos;
			}
			
			
			
			togglePanelVisibility();
			setCameraBGColor(contentPanel.transform.position.x);
		}
	}

	void setCameraBGColor(float xPos)
	{
		// When dragged past either end, the end page is activated and its colour fills the camera
		// background.
		if (xPos >= 0)
		{
			themeCollection[0].gameObject.SetActive(true);
			Camera.main.backgroundColor = themeCollection[0].bgColor;
		}
		if (xPos <= maxX)
		{
			themeCollection[themeCollection.Count - 1].gameObject.SetActive(true);
			Camera.main.backgroundColor = themeCollection[themeCollection.Count - 1].bgColor;
		}
	}
	
	void togglePanelVisibility()
	{
		for (int i = 0; i < themeCollection.Count; i++)
		{
			Themee panel = themeCollection[i];

			// Pages more than two screen widths from world x 0 are deactivated.
			if (Mathf.Abs(panel.gameObject.transform.position.x) < Utils.getScreenSize().x * 2)
				panel.gameObject.SetActive(true);
			else
				panel.gameObject.SetActive(false);
		}
	}
	
	
	public void setToEndPos()
	{
		iTween.Stop(contentPanel.gameObject);
		Vector3 contentPos = contentPanel.gameObject.transform.position;
		contentPos.x = endPos;
		contentPanel.gameObject.transform.position = contentPos;
	}
	
	public void setEndPosition()
	{
		
		// Number of pages scrolled. For example, x -23 with width 10 gives val 2.3, ival 2 and
		// rest 0.3.
		float val = Mathf.Abs(contentPanel.transform.position.x / Utils.getScreenSize().x);
		int ival = (int)val;
		float rest = val - ival;
		int status = 0;


		
		// A flick shorter than 0.5 s follows the direction. In the example above, direction 1
		// snaps to page 3 and any other direction snaps to page 2.
		if (Time.time - startTime < 0.5f)
		{
			if (swipDirection > 0)
			{
				endPos = -(Utils.getScreenSize().x * (ival + 1));
				status = ival + 1;
			}
			else
			{
				endPos = -(Utils.getScreenSize().x * ival);
				status = ival;
			}
		}
		else
		{
			// On a slower drag, a left drag goes to the next page only if rest is at least 0.5,
			// and a right drag goes to page ival only if rest is at most 0.5. Otherwise endPos
			// keeps its previous value. For example, x -23 dragged left leaves endPos unchanged.
			if (contentPanel.transform.position.x < startXPos)
			{
				if (rest >= 0.5f)
				{
					endPos = -(Utils.getScreenSize().x * (ival + 1));
				}
			}
			else
			{
				if (rest <= 0.5f)
				{
					endPos = -(Utils.getScreenSize().x * ival);
				}
			}
		}
		
		// Clamps the target to the range from maxX to 0.
		if (contentPanel.transform.position.x > 0)
			endPos = 0;
		
		if (endPos < maxX)
			endPos = maxX;
	}
	
	public void stopMove()
	{
		// Only a press that became a drag snaps and saves; taps leave the position alone.
		if (isMoving)
		{
			isMoving = false;
			setEndPosition();
			setCameraBGColor(endPos);
			naviDots.setDot (Mathf.RoundToInt(Mathf.Abs(endPos / Utils.getScreenSize ().x)));
			// Animates over 0.5 s, while the target is saved right away.
			iTween.MoveTo(contentPanel.gameObject, iTween.Hash("x", endPos, "easeType", "easeOutExp", "time", 0.5f));
			dataMain.gameSettings.themePanelPosition = endPos; //save themes position 
		}
	}
	
	
}
