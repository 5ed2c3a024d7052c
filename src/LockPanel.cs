/*
 * Runs a lock panel that slides in and asks for a swipe in one of four directions before a stored
 * callback runs. openPanel resets state, picks a case, fills the label from the content XML, and
 * either creates a new overlay or reuses the one named "blend". Update feeds touch or mouse input
 * to checkDirection, which sets openLock on a matching swipe and then closes the panel. Closing
 * calls the callback only when the panel was unlocked.
 */
using UnityEngine;
using System;
using System.Xml;
using UnityEngine.UI;
using Boo.Lang;

[Serializable]
public class LockPanel : MonoBehaviour 
{

	PromoPage promoPage;
	float openPos;
	float defaultPos;
	int caseID;
	bool openLock = false;
	Text label;
	ICallable callback;
	Vector2 startPosition;
	Vector2 endPosition;
	bool twoTouches;
	bool closeAll = false;
	Blend blend;
	Image blendImage;
	bool enableFadeInBlend = false;
	float blendAlpha = 0;

	public bool isOpen = false;

	/// <summary>
	/// Wraps a plain Action as an ICallable so a C# method can serve as a Blend click callback;
	/// Call ignores its arguments.
	/// </summary>
	public class CallbackAdapter : ICallable
	{
		private readonly Action action;

		public CallbackAdapter(Action action) {
			this.action = action;
		}

		public object Call(object[] args) {
			action();
			return null;
		}
	}

	
	virtual public void init(GameObject scope)
	{
		promoPage = scope.GetComponent<PromoPage> ();
		defaultPos = gameObject.transform.position.y;
		openPos = Screen.height/2;
		label = (Text)GameObject.Find ("LockPanel/Text/Label").GetComponent (typeof(Text));
		gameObject.SetActive (false);	
	}

	virtual public void setCase () {
		openLock = false;
		// Random.Range with ints excludes the upper bound, so caseID is 1 to 4, each matching one
		// label id and one swipe direction in checkDirection.
		caseID = UnityEngine.Random.Range (1, 5);
		XmlNode node = Main.contentData.ChildNodes [0].SelectSingleNode (Main.lan + "/label[@id=\"lockText" + caseID + "\"]");
		string text = node.InnerText.Replace ("font color", "color");
		text = text.Replace ("font", "color");
		// The text is wrapped in a colour tag taken from the node's color attribute, after its
		// inner font tags have been renamed to colour tags.
		text = "<color=\"" + node.Attributes ["color"].InnerText + "\">" + text + "</color>";
		label.text = text;
	}

	virtual public void openPanel(ICallable callback, bool close) {
		openLock = false;
		isOpen = true;
		twoTouches = false;
		// -100000 marks a position as unset; checkDirection ignores the swipe while either point
		// still holds it.
		startPosition = new Vector2(-100000, -100000);
		endPosition = new Vector2(-100000, -100000);
		this.callback= callback;
		closeAll = close;
		gameObject.SetActive (true);
		setCase ();
		iTween.MoveTo (gameObject, iTween.Hash ("y", 0, "easeType", "easeOutQuad", "time", 0.25f));
		if( closeAll) setMainBlend();
		else setAppsBlend();
	}

	virtual public void setMainBlend() {
		// creating dark blend background for closeAll moment
		if(promoPage) {
			GameObject blend_obj = new GameObject ();
			blend_obj.AddComponent (typeof(Blend));
			blend = (Blend)blend_obj.GetComponent ("Blend");
			blend.createBlend (promoPage.transform, "blend", "front", 100, new Vector2 (21, 8), new Vector2 (0, 0), null);
			blend.fadeIn ();
		}
	}

	virtual public void setAppsBlend() {
		// Needs an existing object named blend. Order 600 lifts it above the content, and a click
		// on it schedules toggleBlend, which drops it back to 100.
		blend = (Blend)GameObject.Find ("blend").GetComponent (typeof(Blend));
		blend.setZIndex(600);
		blend.setCallback( new CallbackAdapter(closeAppsLockPanel));
	}

	virtual public void closeAppsLockPanel() {
		if(promoPage)
			Invoke("toggleBlend", 0.05f);
	}

	virtual public void toggleBlend() {
		blend.setZIndex(100);
	}

	virtual public void closePanel() {
		setCallback ();
		if( closeAll && blend) 
		{ 
			blend.deleteBlend();
			blend = null;
		}
	}

	virtual public void setCallback() {
		// Puts the panel back at the y it had in init, which the MoveTo in openPanel changed.
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, defaultPos, gameObject.transform.position.z);
		gameObject.SetActive (false);
		isOpen = false;
		if(openLock)
		 callback.Call(new object[0]);
		openLock = false;
		twoTouches = false;
		startPosition = new Vector2(-100000, -100000);
	}

	private void UpdateMobil() {
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) { 
				twoTouches = false;
				// Only a touch that begins while exactly two fingers are down records a start
				// point; twoTouches is set once such a touch moves.
				if(Input.touches.Length == 2) {
					startPosition = touch.position;
					endPosition = startPosition;
				}
			}
			if (touch.phase == TouchPhase.Moved) {
				if(Input.touches.Length == 2)
					twoTouches = true;
			}
			if (touch.phase == TouchPhase.Ended) {
				if(twoTouches)
					endPosition = touch.position;
				// Runs on every ended touch, so a one-finger tap closes the panel without
				// unlocking it.
				checkDirection();
			}
		}
	}

	private void UpdateEditor () {
		if (Input.GetMouseButtonDown(0))
			startPosition = Input.mousePosition;
		if (Input.GetMouseButtonUp(0)) {
			endPosition = Input.mousePosition;
			checkDirection();
		}
	}

	private void checkDirection() {
		if(startPosition.x > -100000 && endPosition.x > -100000) {
			// Example for case 2: start x 100 and end x 200 give diffX -100, which means right.
			// With diffY under 300 in size, the lock opens.
			int diffX = (int)(startPosition.x - endPosition.x);
			int diffY = (int)(startPosition.y - endPosition.y);
			string currDirectionX = null;
			string currDirectionY = null;
			if(diffX < 0)
				currDirectionX = "right";
			else if(diffX > 0)
				currDirectionX = "left";
			if(diffY < 0)
				currDirectionY = "top";
			else if(diffY > 0)
				currDirectionY = "bottom";
			if(caseID == 2 || caseID == 4) {
				if(Mathf.Abs(diffX) >= 30 && Mathf.Abs(diffY) < 300 ) {
					if((caseID == 2 && currDirectionX == "right") || (caseID == 4 && currDirectionX == "left"))
						openLock = true;
				}
			}
			if(caseID == 1 || caseID == 3) {
				if(Mathf.Abs(diffY) >= 30 && Mathf.Abs(diffX) < 300 ) {
					if((caseID == 1 && currDirectionY == "top") || (caseID == 3 && currDirectionY == "bottom"))
						openLock = true;
				}
			}
		}
		// Every call closes the panel, whether or not the swipe matched.
		if(closeAll) {
			if(promoPage)
				promoPage.closeLockPanel();
		}
		else
			closePanel();
	}


	public void Update () {
		if(gameObject.active) {
			if(!Application.isEditor) {
				UpdateMobil();
			}
			else if(Application.isEditor)
			{
				UpdateEditor();
			}
		}
	}
}
