/*
 * Manages a group of child Box objects as one draggable piece. setBoxes collects the boxes under
 * the "Boxes" child and derives their borders, center of mass and count. It also places the number
 * label, finds enclosed holes and registers the piece with the Grid. While the piece is dragged,
 * Update passes touch positions to the grid. move clamps the piece to the grid and, once it is
 * lifted above the ground line, raycasts down from the bottom boxes to look for a boat platform
 * whose expected charge matches. stopDrag either docks the piece on the boat, merging any static
 * box, or drops it back into the grid. sliceBoxes splits boxes off into a new BoxBase, and both
 * pieces then rebuild through setNewPosition and setBoxes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BoxBase : MonoBehaviour
{
	/// <summary>
	/// -1 sets every bit, so the hole raycasts in checkHoleByRayCasting test colliders on all
	/// layers.
	/// </summary>
	public LayerMask layerMask = -1;
	public GameObject number;
	public Text numberLabel;
	public Transform boxHolder;
	public Transform shadowHolder;
	[HideInInspector]
	public List<Box> boxes;
	[HideInInspector]
	public List<Box> bottomBoxes;
	[HideInInspector]
	public BoxBase boxClone;
	[HideInInspector]
	public BoxBase slicedBox;
	[HideInInspector]
	public BoxBase slicedBoxClone;
	[HideInInspector]
	public BoxBase newBoxBase;
	[HideInInspector]
	public int charge;
	[HideInInspector]
	public Box centerBox;
	[HideInInspector]
	public Vector3 lastPosition;
	[HideInInspector]
	public bool unbreakable;
	[HideInInspector]
	public bool isInit;
	[HideInInspector]
	public bool fadeIn = true;
	[HideInInspector]
	public bool isActive;
	[HideInInspector]
	public bool isInSky;
	[HideInInspector]
	public bool isOnGround;
	[HideInInspector]
	public float topBorder;
	[HideInInspector]
	public float bottomBorder;
	[HideInInspector]
	public float leftBorder;
	[HideInInspector]
	public float rightBorder;
	[HideInInspector]
	public string uid;
	[HideInInspector]
	public bool numberEnable = true;
	[HideInInspector]
	public bool isFalling;
	[HideInInspector]
	public float boxWidth;
	[HideInInspector]
	public float boxHeight;
	[HideInInspector]
	public Vector2 centerOfMass;
	bool isClosed;
	Animator anim;
	GameAssetData assetData;
	Grid grid;
	Vector3 offset;
	List<Box> stands;
	List<Box> bottomLine;
	float startDelay;
	Vector3 defaultPosition;
	bool animatedBox;
	Box animParentBox;
	Vector2 _bounds;
	Vector2 _boundsX;
	Vector2 _boundsY;
	/// <summary>
	/// Raycast results from bottom boxes that reported a platform; filtered into raycastResult.
	/// </summary>
	List<Boo.Lang.Hash> raycastSelection;
	/// <summary>
	/// Chosen landing contacts; a non-empty list at stopDrag means the piece docks on the boat.
	/// </summary>
	public List<Boo.Lang.Hash> raycastResult;
	List<Vector2> rayDirections;
	List<BoxHoleItem> holeItems;
	GameData gameData;
	ScreenManager screenManager;
	/// <summary>
	/// Makes setError and the error sound fire once per continuous stretch of mismatched charge,
	/// instead of every frame.
	/// </summary>
	bool wasError;
	GameObject holeItemHolder;
	UnityScript.Lang.Array dirStringList = new UnityScript.Lang.Array (new object[] {"top", "bottom", "left", "right"});
	/// <summary>
	/// touchDistance and boxDistance both restart at 100 in hideMarker and are recomputed by
	/// setDistances.
	/// </summary>
	public float touchDistance = 100;
	public float boxDistance = 100;
	public bool connectable;
	/// <summary>
	/// A negative value means no intro is pending; startShowBoxBase arms it and Update clears it.
	/// </summary>
	float startTime = -1;
	Vector2 touchPos;
	public float groundDistance;
	/// <summary>
	/// Horizontal offset from the boat's platform holder, recorded on docking and passed to the
	/// end-screen copy.
	/// </summary>
	float staticBoxPosition;
	StaticBoxBase boatBoxCopy;
	Vector2 boatBoxPos;
	public bool connecting;

	public virtual void Awake()
	{
		lastPosition = transform.position;

		// The grid is looked up by object name; every grid call below needs it to be found here.
		if (GameObject.Find ("Grid"))
			grid = GameObject.Find ("Grid").GetComponent<Grid>();

		// The hole item holder is made once per instance, and clearHoleItems destroys its children
		// on each rebuild.
		if (!holeItemHolder) {
			holeItemHolder = new GameObject ();
			holeItemHolder.transform.SetParent (transform);
			holeItemHolder.transform.localPosition = Vector3.zero;
			holeItemHolder.name = "holeItemHolder";
		}
		
		anim = transform.GetComponent<Animator> ();
		if(anim)
			anim.applyRootMotion = true;

		// These lookups overwrite whatever was assigned in the inspector with the children named
		// "Boxes" and "Shadows".
		boxHolder = transform.Find("Boxes");
		shadowHolder = transform.Find("Shadows");

		// A fresh identifier per instance; setBoxes gives it to any box that has none.
		uid = System.Guid.NewGuid ().ToString ();

		rayDirections = new List<Vector2> ();
		rayDirections.Add(Vector2.left);
		rayDirections.Add(Vector2.right);
		rayDirections.Add(Vector2.up);
		rayDirections.Add(Vector2.down);

		numberLabel.color = new Color32(0x16,0x28,0x42,0xff);
		screenManager = ScreenManager.GetInstance ();
	}

	public virtual void init(bool insertToGrid, GameAssetData adata, GameData gData, float delay)
	{
		assetData = adata;
		gameData = gData;
		startDelay = delay;
		setBoxes (insertToGrid);

		if (gameData != null && gameData.hideNumber)
			hideNumber ();

		defaultPosition = transform.position;
	}

	public virtual void setToStartPosition()
	{
		defaultPosition = transform.position;
		Vector3 pos = transform.position;
		pos.x = 10;
		transform.position = pos;
	}

	public virtual void startShowBoxBase()
	{
		startTime = Time.time;
	}

	public virtual void showBoxBase()
	{
		transform.position = defaultPosition;
		this.gameObject.SetActive (true);
		anim.Play ("BoxIntro");
		// Runs addDust once after 0.15 s.
		Invoke ("addDust", 0.15f);
		if(animParentBox)
			animParentBox.startAnimation ();
		SoundEffects.playSound ("insertBox");
	}

	/// <summary>
	/// Uses Invoke, so a pending fade is cancelled by the CancelInvoke call in deleteItem.
	/// </summary>
	public virtual void startFadeOut(float delay)
	{
		Invoke ("fadeOut", delay);
	}

	public virtual void fadeOut()
	{
		iTween.ScaleTo (gameObject, iTween.Hash ("x", 1.3F,"y", 1.3F,"z", 1.3F, "easeType", "easeInBack", "speed", 3, "onComplete", "hideBox", "onCompleteTarget", gameObject));
		addDust ();
	}

	public virtual void hideBox()
	{
		SoundEffects.playSound ("hideBox");
		number.SetActive (false);

		for (int i = 0; i < boxes.Count; i++) 
		{
			var box = boxes[i];
			box.hideBox ();
		}
		shadowHolder.gameObject.SetActive (false);
	}

	public virtual void setUnbreakable(string type)
	{
		unbreakable = true;

		for (int i = 0; i < boxes.Count; i++) 
		{
			var box = boxes[i];
			box.setUnbreakable();
		}
	}

	public virtual void hideNumber()
	{
		numberEnable = false;
		number.SetActive (false);
	}

	public virtual void setBoxes(bool insertToGrid)
	{
		topBorder = -1000;
		bottomBorder = 1000;
		leftBorder = 1000;
		rightBorder = -1000;
		number.transform.localPosition = new Vector2(0,0);
		animatedBox = false;

		// boxes must not be null here, because Clear is called on it before a new list replaces
		// it.
		boxes.Clear();

		boxes = new List<Box>();

		foreach (Transform current in boxHolder) 
		{
			Box box = current.GetComponent<Box>();

			if (box) {

				// A box keeps any uid it already has, so boxes moved in from another piece keep
				// that piece's uid.
				if (string.IsNullOrEmpty (box.uid))
					box.uid = uid;

				if (!boxes.Contains (box))
					boxes.Add (box);

				// Only the box at exactly local (0,0) becomes centerBox. Without one, the borders
				// keep their ±1000 start values while width, height and center of mass keep their
				// previous values.
				if (box.transform.localPosition.x == 0)
				if(box.transform.localPosition.y == 0)
					centerBox = box;

				box.init(this);

				// When several boxes are animated, the last one found in the holder becomes
				// animParentBox.
				if (box.boxAnimation) {
					box.setBoxAnimation ();
					animParentBox = box;
					animatedBox = true;
				}
			}
		}

		charge = boxes.Count;

		if (centerBox)
		{
			for (int i = 0; i < boxes.Count; i++) 
			{
				var box = boxes[i];

				// Each border only considers boxes on its own side of the center box. Because the
				// center box sits at 0, left stays at or below -0.5 and right at or above 0.5, so
				// the sum of absolute values below equals right minus left.
				if(box.transform.localPosition.y >= centerBox.transform.localPosition.y)
				if (box.transform.localPosition.y >= topBorder)
					topBorder = box.transform.localPosition.y + 0.5f;

				if(box.transform.localPosition.y <= centerBox.transform.localPosition.y)
				if (box.transform.localPosition.y <= bottomBorder)
					bottomBorder = box.transform.localPosition.y - 0.5f;

				if(box.transform.localPosition.x <= centerBox.transform.localPosition.x)
				if (box.transform.localPosition.x <= leftBorder)
					leftBorder = box.transform.localPosition.x - 0.5f;

				if(box.transform.localPosition.x >= centerBox.transform.localPosition.x)
				if (box.transform.localPosition.x >= rightBorder)
					rightBorder = box.transform.localPosition.x + 0.5f;
			}

			boxWidth = Mathf.Abs (leftBorder) + Mathf.Abs (rightBorder);
			boxHeight = Mathf.Abs (topBorder) + Mathf.Abs (bottomBorder);
			centerOfMass = new Vector2 (boxWidth / 2 + leftBorder, boxHeight / 2 + bottomBorder);
		}

		setHoleItems ();
		setNumber ();
		// The shadow row is moved down to the bottom border so it sits under the lowest boxes.
		shadowHolder.localPosition = new Vector3(shadowHolder.localPosition.x,bottomBorder,shadowHolder.localPosition.z);

		// Asset data is applied once and then cleared, so later rebuilds after slicing or merging
		// do not apply the unbreakable setting again.
		if (assetData != null) {
			if (assetData.type == "u")
				setUnbreakable (assetData.type );
			assetData = null;
		}
		
		insert (insertToGrid);

		// Shape detection only runs after the game screen is initialized, and only for 5 or 10
		// boxes, which are the two counts setHighlight has labels for.
		if (GameScreen.isInit)
		if (charge == 5 || charge == 10)
		{
			string shapeType = BoxShapDetection.detectShape (this, boxes);
			if (!string.IsNullOrEmpty (shapeType)) {
				setHighlight (shapeType);
				screenManager.game.letsDance ();
			}
		}	
	}

	void clearHoleItems()
	{
		if (holeItemHolder)
		foreach (Transform current in holeItemHolder.transform) 
		{
			Destroy (current.gameObject);
		}

		if (holeItems != null) 
		{
			for (int i = 0; i < holeItems.Count; i++) 
			{
				var item = holeItems [i];
				item.deleteItem ();
			}

			holeItems.Clear ();
		}
	}

	bool checkHoleByRayCasting(Vector2 pos)
	{
		var result = true;
		int i;

		Box box = null;

		for (i = 0; i < boxes.Count; i++) 
		{
			box = boxes [i];
			// Unity's Vector2 == compares with a small tolerance, so a box centre within that
			// tolerance counts as occupying pos.
			if (pos == (Vector2)box.transform.position) {
				result = false;
			}
		}

		if (result) {

			for (i = 0; i < rayDirections.Count; i++) {
				var ray2d = new Ray2D (new Vector2 (pos.x, pos.y), rayDirections [i]);
				var hit = Physics2D.Raycast (ray2d.origin, ray2d.direction, 10, layerMask);

				if (hit == false) {
					result = false;
				}
				else {
					box = hit.collider.transform.GetComponent<Box> ();
					if (box && box.boxBase != this)
						result = false;
				}
			}
		}

		return result;
	}

	void setHoleItems()
	{
		clearHoleItems ();

		holeItems = new List<BoxHoleItem>();

		float posY = 0;
		float posX = 0;

		posX = boundsX.x + 0.5f;
		posY = boundsY.x - 0.5f;
		var i = 0;
		var j = 0;

		for (i = 0; i < boxHeight; i++) {

			for (j = 0; j < boxWidth; j++) {
				var pos = new Vector2 (posX, posY);

				if (checkHoleByRayCasting (pos)) {
					GameObject g = (GameObject)GameObject.Instantiate (GameObject.Find("Instances/BoxHoleItem"));
					g.transform.position = pos;
					g.transform.SetParent (holeItemHolder.transform);
					BoxHoleItem item = g.transform.GetComponent<BoxHoleItem> ();

					item.init (pos);
					holeItems.Add (item);
				}

				posX += 1;

				// After the last column, x goes back to the left cell centre and y moves down one
				// row.
				if (j >= boxWidth - 1) {
					posX = boundsX.x + 0.5f;
					posY -= 1;
				}
			}
		}

		List<BoxHoleItem> holeItemToRemove = new List<BoxHoleItem>();

		for (i = 0; i < holeItems.Count; i++) {
			var holeItem = holeItems [i];
			int neighCount = holeItem.getNeighbor (boxes, holeItems);


			if (neighCount < 4) {
				holeItemToRemove.Add (holeItem);
				removeHoleItems (holeItem, holeItemToRemove);
			}
		}

		// Removal runs after the scan, so the holeItems list is not changed while the neighbor
		// counts above are read from it.
		for (i = holeItemToRemove.Count - 1; i >= 0; i--) 
		{
			var item = holeItemToRemove [i];

			item.deleteItem ();
			holeItems.Remove (item);
		}

		holeItemToRemove.Clear ();
		holeItemToRemove = null;
	}

	void removeHoleItems(BoxHoleItem holeItem, List<BoxHoleItem> holeItemToRemove)
	{
		for (int i = 0; i < holeItems.Count; i++) 
		{
			var item = holeItems [i];

			if (item != holeItem && !holeItemToRemove.Contains(item))
			{
				if (item.transform.position.y == holeItem.transform.position.y)
				if (item.transform.position.x == holeItem.transform.position.x-1 || item.transform.position.x == holeItem.transform.position.x+1) 
				{
					holeItemToRemove.Add (item);
					removeHoleItems (item, holeItemToRemove);
				}

				if (item.transform.transform.position.x == holeItem.transform.position.x) {

					if (item.transform.position.y == holeItem.transform.position.y - 1 || item.transform.position.y == holeItem.transform.position.y + 1) {
						holeItemToRemove.Add (item);
						removeHoleItems(item, holeItemToRemove);
					}
				}
			}
		}
	}

	void setNumber()
	{
		if (numberEnable) {
			numberLabel.text = charge.ToString ();
			setNumberPosition (centerOfMass);
		} else
			hideNumber ();
	}

	public virtual Vector2 boundsX
	{  
		get {
			float posX = transform.position.x + centerOfMass.x;
			_bounds = new Vector2(posX - boxWidth / 2, posX + boxWidth / 2);

			return _bounds;
		}
	}

	public virtual Vector2 boundsY
	{  
		get {
			float posY = transform.position.y + centerOfMass.y;
			_boundsY = new Vector2(posY + boxHeight / 2 , posY - boxHeight / 2);

			return _boundsY;
		}
	}

	public virtual Vector2 bounds
	{  
		get {
			float posX = transform.position.x + centerOfMass.x;
			_bounds = new Vector2(posX - boxWidth / 2, posX + boxWidth / 2);

			return _bounds;
		}
	}

	void setNumberPosition(Vector2 pos)
	{
		int count = 0;
		int maxCount = 2;
		Box resultBox = null;

		for (int i = 0; i < boxes.Count; i++) 
		{
			Box box = boxes [i];
			int posX = (int)pos.x;
			int posY = (int)pos.y;
			float intX = Mathf.Abs (pos.x - posX);
			float intY = Mathf.Abs (pos.y - posY);

			if (intX > 0 || intY > 0) {

				if (intX > 0 && intY == 0) {
					maxCount = 2;
					if (box.transform.localPosition.y == pos.y)
					if (box.transform.localPosition.x + 0.5f == pos.x || box.transform.localPosition.x - 0.5f == pos.x) {
						resultBox = box;
						count += 1;
					}
				} else if (intX == 0 && intY > 0) {
					maxCount = 2;
					if(box.transform.localPosition.x == pos.x)
					if (box.transform.localPosition.y + 0.5f == pos.y || box.transform.localPosition.y - 0.5f == pos.y) {
						resultBox = box;
						count += 1;
					}
				} else if (intX > 0 && intY > 0) {
					
					maxCount = 4;
					if (box.transform.localPosition.x + 0.5f == pos.x && box.transform.localPosition.y + 0.5f == pos.y || box.transform.localPosition.x + 0.5f == pos.x && box.transform.localPosition.y - 0.5f == pos.y || box.transform.localPosition.x - 0.5f == pos.x && box.transform.localPosition.y + 0.5f == pos.y || box.transform.localPosition.x - 0.5f == pos.x && box.transform.localPosition.y - 0.5f == pos.y) {
						resultBox = box;
						count += 1;
					}
				}
			}  else {
				if (box.transform.localPosition == (Vector3)pos) {
					resultBox = box;
					// A box exactly on an integer center sets count to 2, enough for either
					// maxCount in this case, so the label goes on the center.
					count = 2;
				}
			}
		}

		if (count >= maxCount) {
			number.transform.localPosition = centerOfMass;
		} else if (resultBox) {
			number.transform.localPosition = resultBox.transform.localPosition;
		} else if (count == 0) {
			float distance = 100f;
			Vector2 outPos = new Vector2 (0, 0);
			for (int i = 0; i < boxes.Count; i++) {
				Box box = boxes [i];
				float d = Vector3.Distance (box.transform.localPosition, centerOfMass);

				if (d <= distance) {
					outPos = box.transform.localPosition;
					distance = d;
				}

			}

			number.transform.localPosition = outPos;
		}
	}

	void setHighlight(string shapeType)
	{
		for (int i = 0; i < boxes.Count; i++) 
		{
			Box box = boxes [i];
			StartCoroutine (box.setHighlight ());
		}

		string labelText = null;

		if (charge == 5)
			labelText = Utils.getLocatedLabel ("Nice");
		if (charge == 10)
			labelText = Utils.getLocatedLabel ("Beautiful");

		if (!string.IsNullOrEmpty (labelText)) {

			// Both effects are copies of template objects looked up by path under "Instances".
			GameObject sprite = (GameObject)GameObject.Instantiate (GameObject.Find ("Instances/HighlightAnim"));
			HighlightAnim anim = sprite.GetComponent<HighlightAnim> ();
			anim.init (this);

			GameObject g = (GameObject)GameObject.Instantiate (GameObject.Find ("Instances/HighlightLabel"));
			HighlightLabel label = g.GetComponent<HighlightLabel> ();
			label.init (this, labelText);

			SoundEffects.playSound ("wellDone");
		}
	}

	public virtual void setDistances(Vector2 gridItemPos, Vector2 boxPos, Vector2 touchPos)
	{
		boxDistance = Vector3.Distance (gridItemPos, boxPos);

		float d = 100;

		for (int i = 0; i < boxes.Count; i++) 
		{
			Box box = boxes [i];

			float dt = Vector3.Distance (box.transform.position, touchPos);
			if (dt <= d)
				d = dt;
		}

		touchDistance = d;
	}

	void resetHighlight()
	{
		for (int i = 0; i < boxes.Count; i++) 
		{
			Box box = boxes [i];
			box.resetColor ();
		}
	}

	void insert(bool insertToGrid)
	{
		for (int i = 0; i < boxes.Count; i++) 
		{
			Box box = boxes [i];
			box.setNeighbors (boxes);
		}

		grid.addBox (this);

		// The grid inserts the piece only when there is a center box; without insertToGrid, only
		// grid.setGridData is called.
		if(insertToGrid)
		{
			grid.searchItems (this, transform.position, false);

			if (centerBox)
				grid.insertBox (this, true);
		} else 
			grid.setGridData();

		setBottomBoxes ();
		isInit = true;
	}

	void setBottomBoxes()
	{
		isOnGround = false;
		if(bottomBoxes != null)
			bottomBoxes.Clear();

		bottomBoxes = new List<Box>();
		stands = new List<Box> ();
		bottomLine = new List<Box> ();

		for (int i = 0; i < boxes.Count; i++) 
		{
			Box box = boxes [i];

			if (box.gridItem != null && box.gridItem.isGround)
				isOnGround = true;

			if (!box.getNeighbor ("bottom")) 
			{
				bool result = true;
				for (int j = 0; j < boxes.Count; j++) 
				{
					Box b = boxes [j];
					if (b != box)
						if (b.transform.position.x == box.transform.position.x)
							if (!(b.transform.position.y >= box.transform.position.y))
								result = false;
				}

				if (result)
					bottomBoxes.Add (box);
			}

			if (box.transform.localPosition.y - 0.5f == bottomBorder) {
				if(!box.getNeighbor("left"))
					stands.Add (box);
				if(!box.getNeighbor("right"))
					stands.Add (box);

				bottomLine.Add (box);
			}
		}
	}

	public virtual bool getClosed(Vector3 startTouchPos, Vector3 endTouchPos, string sliceDirection, string sliceStartPosition)
	{
		bool closed = false;

		if (holeItems != null) 
		{
			if (holeItems.Count >= 1) 
			{
				for (int i = 0; i < holeItems.Count; i++) 
				{
					BoxHoleItem hole = holeItems [i];
					Vector2 pos = hole.transform.position;

					if (sliceDirection == "vertical") {
						
						if (endTouchPos.x >= pos.x - 1 && endTouchPos.x <= pos.x + 1) {
							if (sliceStartPosition == "top") {

								if (endTouchPos.y + 2 >= pos.y) {
									closed = true;
								}

							} else if (sliceStartPosition == "bottom") {

								if (endTouchPos.y - 2 <= pos.y) {
									closed = true;
								}
							}
						}
					}

					if (sliceDirection == "horizontal") {
						if (endTouchPos.y >= pos.y - 1 && endTouchPos.y <= pos.y + 1) {
							if (sliceStartPosition == "left") {
								if (endTouchPos.x + 2 >= pos.x) {
									closed = true;
								}
							} else if (sliceStartPosition == "right") {
								if (endTouchPos.x - 2 <= pos.x) {
									closed = true;
								}
							}
						}
					}

					if (startTouchPos.x >= pos.x - 1 && startTouchPos.x <= pos.x + 1)
					if (startTouchPos.y >= pos.y - 1 && startTouchPos.y <= pos.y + 1)
						closed = true;
				}
			}
		}

		return closed;
	}

	void detectIslands(Box box, List<Box> boxList, List<Box> neighborBoxList, List<Box> resultList)
	{
		var directions = new Boo.Lang.List {"top", "bottom", "left", "right"};
		for (int i = 0; i < directions.Count; i++) 
		{
			var dir = (string)directions [i];
			var b = box.getNeighbor (dir);

			if (b && !resultList.Contains (b) && !neighborBoxList.Contains (b)) {
				resultList.Add (b);
				detectIslands (b, boxList, neighborBoxList, resultList);
			}
		}
	}

	public virtual void sliceBoxes(List<Box> sliceBoxCollection, List<Box> originalBoxRest, string sliceDirection, string slicePos, Vector2 sliceMarkerPosition)
	{
		bool boxInSky = false;
		int i;
		Box box = null;
		List<Box> sliceBoxCollectionRes = sliceBoxCollection;
		List<Box> originalBoxRestRes = originalBoxRest;

		List<Box> boxResult = new List<Box>();
		Box firstBox = originalBoxRest [0];
		boxResult.Add (firstBox);
		detectIslands (firstBox, originalBoxRest, sliceBoxCollection, boxResult);

		if (originalBoxRest.Count != boxResult.Count) {
			sliceBoxCollectionRes = boxResult;
			originalBoxRestRes = sliceBoxCollection;
		} else {
			boxResult = new List<Box>();
			firstBox = sliceBoxCollection [0];
			boxResult.Add (firstBox);
			detectIslands (firstBox, sliceBoxCollection, originalBoxRest, boxResult);

			if (sliceBoxCollection.Count != boxResult.Count) {
				sliceBoxCollectionRes = boxResult;
				originalBoxRestRes = originalBoxRest;
			}
		}

		for (i = 0; i < boxes.Count; i++) 
		{
			box = boxes [i];
			if (box.gridItem && box.gridItem.isSky)
				boxInSky = true;
		}

		// The new piece comes from Utils.GetGameObject and is placed under the same parent as this
		// one.
		GameObject boxBaseT = Utils.GetGameObject ("BoxesParts/BoxBase");
		boxBaseT.transform.SetParent (transform.parent);
		BoxBase boxBase = boxBaseT.GetComponent<BoxBase> ();
		if (!numberEnable)
			boxBase.hideNumber ();

		// A backup is taken only when the grid has none and some box sits on a sky cell. The clone
		// is made inactive and loses its hole holder before it is registered with the grid.
		if (!grid.boxBaseBackup)
		if (boxInSky) {
			grid.sliceBoxeCollction = new List<BoxBase> ();

			boxClone = (BoxBase)Object.Instantiate (this);
			var holeItemHold = boxClone.transform.Find ("holeItemHolder").gameObject;
			if(holeItemHold)
				Object.Destroy (holeItemHold);
			boxClone.transform.SetParent (transform.parent);
			boxClone.name = "back_" + name;
			boxClone.gameObject.SetActive (false);
			grid.setBoxBaseBackup (boxClone, boxBase, this);
		}

		// A piece is treated as in the sky unless one of its boxes sits on a non-sky cell, or on a
		// sky cell directly above a non-sky cell.
		boxBase.isInSky = true;
		grid.sliceBoxeCollction.Add (boxBase);

		if(!grid.sliceBoxeCollction.Contains(this))
			grid.sliceBoxeCollction.Add (this);
		
		for (i = 0; i < sliceBoxCollectionRes.Count; i++) {
			box = sliceBoxCollectionRes [i];
			if (box.gridItem && !box.gridItem.isSky)
				boxBase.isInSky = false;
			if (box.gridItem && box.gridItem.isSky && box.gridItem.neighborBottom && !box.gridItem.neighborBottom.isSky)
				boxBase.isInSky = false;
			
			// addBox reparents each moved box under the new piece's holder; it is then dropped
			// from this piece's list.
			boxBase.addBox (box);
			boxes.Remove (box);
		}

		isInSky = true;

		for (i = 0; i < boxes.Count; i++) 
		{
			box = boxes [i];
			if (box.gridItem && !box.gridItem.isSky)
				isInSky = false;
			if (box.gridItem && box.gridItem.isSky && box.gridItem.neighborBottom && !box.gridItem.neighborBottom.isSky)
				isInSky = false;
		}

		if (isInSky)
			hideShadow ();

		if (boxBase.isInSky)
			boxBase.hideShadow ();

		// Links the two halves and the backup to each other only when the piece started in the
		// sky.
		if (boxInSky) {
			slicedBox = boxBase;
			slicedBox.slicedBoxClone = boxClone;
			boxBase.slicedBox = this;
		}

		// Each half is re-anchored on its own boxes, and setNewPosition then rebuilds each one
		// through setBoxes(false).
		setNewPosition (sliceBoxCollectionRes, boxBase);
		setNewPosition (boxes, this);
		grid.setSliceEdge ();
	}

	public virtual void setSliceAnimations(Box firstBox, Box lastBox, string sliceDirection, string slicePos, string sliceStartPosition)
	{
		float startX = 0;
		float endX = 0;
		float startY = 0;
		float endY = 0;
		string startAlign = null;
		string endAlign = null;

		if (sliceDirection == "vertical") {

			if (slicePos == "left")
				startX = firstBox.transform.position.x - 0.5f;
			else
				startX = firstBox.transform.position.x + 0.5f;
			
			startY = firstBox.transform.position.y;
			endY = lastBox.transform.position.y;

			if (sliceStartPosition == "top") {
				startAlign = "top";
				endAlign = "bottom";
			} else {
				startAlign = "bottom";
				endAlign = "top";
			}

			setSliceAnimPosition (startAlign, new Vector2 (startX, startY));
			setSliceAnimPosition (endAlign, new Vector2 (startX, endY));
		} else {

			if (slicePos == "bottom")
				startY = firstBox.transform.position.y - 0.5f;
			else
				startY = firstBox.transform.position.y + 0.5f;
			
			startX = firstBox.transform.position.x;
			endX = lastBox.transform.position.x;

			if (sliceStartPosition == "left") {
				startAlign = "left";
				endAlign = "right";
			} else {
				startAlign = "right";
				endAlign = "left";
			}

			setSliceAnimPosition (startAlign, new Vector2 (startX, startY));
			setSliceAnimPosition (endAlign, new Vector2 (endX, startY));
		}
	}

	public virtual void setSliceAnimPosition(string align, Vector2 pos)
	{
		GameObject g = (GameObject)GameObject.Instantiate (GameObject.Find("Instances/BoxSlice"));
		BoxSlice slice = g.transform.GetComponent<BoxSlice> ();

		g.transform.SetParent (transform.parent.transform);
		g.transform.position = pos;

		if (align == "top") 
			g.transform.Rotate (new Vector3 (0, 0, 180));
		else if (align == "left")
			g.transform.Rotate (new Vector3 (0, 0, -90));
		else if (align == "right")
			g.transform.Rotate (new Vector3 (0, 0, 90));

		slice.playAnim ();
	}

	public virtual void setNewPosition(List<Box> boxSelection, BoxBase boxBase)
	{
		float x = 1000;
		float y = 1000;
		Box firstBox = null;

		for (int i = 0; i < boxSelection.Count; i++) 
		{
			Box box = boxSelection [i];
			if (box.transform.position.x < x || box.transform.position.y < y) {
				x = box.transform.position.x;
				y = box.transform.position.y;
				firstBox = box;
			}
		}

		if (firstBox) {
			Vector2 pos = (Vector2)firstBox.transform.localPosition;
			boxBase.transform.position = firstBox.transform.position;

			for (int i = 0; i < boxSelection.Count; i++) 
			{
				Box box = boxSelection [i];
				box.transform.localPosition -= (Vector3)pos;
				box.shadow.transform.position = box.transform.position;
			}

			boxBase.setBoxes (false);
		}
	}

	public virtual void addBox(Box box)
	{
		box.transform.SetParent (boxHolder);
		box.init (this);
	}

	public virtual void startDrag(Vector3 pos)
	{
		SoundEffects.playSound ("touchBox");

		hideMarker ();
		hideSliceEdge ();
		isFalling = false;
		wasError = false;
		number.GetComponent<Canvas> ().sortingOrder = 16;

		if(raycastResult != null)
			raycastResult.Clear ();

		isActive = true;
		offset = pos - transform.position;
		shadowHolder.localScale = new Vector3 (0.9f, 0.7f, 1);

		for (int i = 0; i < boxes.Count; i++) 
		{
			var box = boxes [i];
			// Colliders stay off for the whole drag; the grid branch of stopDrag turns them back
			// on.
			box.disableCollider ();
			box.detectedPlatform = false;

			if (box.gridItem) {
				box.setToFront ();
				box.gridItem.setInactive ();
			}
		}

		anim.Play ("BoxStartDrag");
		addDust ();
		grid.getBoxesInSky (this);
		grid.setSliceEdge ();
	}

	public virtual void move(Vector3 pos)
	{
		touchPos = pos;
		float posX = pos.x - offset.x;
		float posY = pos.y - offset.y;

		if (posY + (bottomBorder + 0.5f) < grid.bottomBorder)
			posY = grid.bottomBorder - (bottomBorder + 0.5f);

		if (posX + (leftBorder + 0.5f) < grid.leftBorder)
			posX = grid.leftBorder - (leftBorder + 0.5f);

		if (posX + (rightBorder - 0.5f) > grid.rightBorder)
			posX = grid.rightBorder - (rightBorder - 0.5f);

		Vector3 p = new Vector3 (posX, posY, pos.z);
		transform.position = p;

		// Lifting the bottom edge above y = 0.05 puts the piece in the sky. The charge must equal
		// GameScreen.task - Boat.chargeNum, so task 10 with chargeNum 6 accepts only a 4-box
		// piece.
		if (bottomBorder + transform.position.y > 0.05f) 
		{
			isInSky = true;

			if (GameScreen.task - Boat.chargeNum == charge) {
				GameScreen.currentBoat.resetPlatforms ();
				setBottomRaycasting ();
				wasError = false;
			} else {
				if (!wasError) {
					screenManager.game.setError (charge, GameScreen.task - Boat.chargeNum);
					SoundEffects.playSound ("error");
				}

				wasError = true;
			}
		} else {
			wasError = false;
			screenManager.game.resetSky ();

			if (isInSky) {
				deleteBottomRaycasting ();
				isInSky = false;
			}
		}
	}

	public virtual bool checkInside()
	{
		bool result = false;
		for (int i = 0; i < Boat.staticBoxBase.boxes.Count; i++) 
		{
			Transform next = Boat.staticBoxBase.boxes [i].transform;

			for (int j = 0; j < boxes.Count; j++) 
			{
				var current = boxes[j].transform;

				Vector2 dist = (Vector2)(next.position - current.position);

				if (Mathf.Abs (dist.y) < 1 && Mathf.Abs (dist.x) < 1) {
					result = true;
					return result;
				}
			}
		}

		return result;
	}

	public virtual void checkGroundPosition()
	{
		groundDistance = transform.position.y + bottomBorder + 1;
	}

	public virtual void searchAvailablePosition(Boo.Lang.ICallable callback)
	{
		float distance = 1000;
		bool hitGround = true;

		for (int bottomBoxesCount = 0; bottomBoxesCount < bottomBoxes.Count; bottomBoxesCount++) {
			Box bottomBox = bottomBoxes [bottomBoxesCount];
			RaycastHit2D[] hits = null;
			hits = Physics2D.RaycastAll (bottomBox.transform.position, Vector2.down, 10f);

			for (int j = 0; j < hits.Length; j++) {
				RaycastHit2D hit = hits [j];
				if (hit.collider) {
					Box box = hit.collider.transform.GetComponent<Box> ();

					if (box && box != bottomBox)
						if (box.boxBase.isInSky || box.boxBase.isOnGround)
							if (hit.distance <= distance) {
								distance = hit.distance;
								hitGround = false;
							}
				}
			}
		}

		if (hitGround) {
			float lastPosY = transform.position.y - groundDistance;
			Vector3 pos = transform.position;
			pos.y = lastPosY;
			transform.position = pos;
		} else { 
			// The ray starts at a box centre, so taking off half a box puts the bottom edge on the
			// hit surface. Example: a hit at 2.5 moves the piece down 2.0.
			distance -= 0.5f;
			float lastPosY = transform.position.y - distance;
			Vector3 pos = transform.position;
			pos.y = lastPosY;
			transform.position = pos;
		}

		isActive = false;
		lastPosition = transform.position;

		Vector3 offsetPosition = boxHolder.localPosition;
		offsetPosition.y = 0;
		boxHolder.localPosition = offsetPosition;
		shadowHolder.localScale = new Vector3 (1, 1, 1);

		if (transform.position.y + bottomBorder < 0) {
			isOnGround = true;
			showShadow();
		}

		number.GetComponent<Canvas> ().sortingOrder = 6;

		grid.insertBox (this, false);

		callback.Call (new object[0]);
	}

	void setBottomRaycasting()
	{
		bool isInside = false;

		if (Boat.staticBoxBase)
			isInside = checkInside ();

		if (isInside) {

			if (raycastSelection != null)
				raycastSelection.Clear ();

			if(raycastResult != null)
				raycastResult.Clear ();

			for (int i = 0; i < boxes.Count; i++) 
			{
				Box box = boxes [i];
				box.detectedPlatform = false;
				box.hideMarker ();
			}
		} else {

			float distance = 1000;
			if (raycastSelection == null)
				raycastSelection = new List<Boo.Lang.Hash> ();
			else
				raycastSelection.Clear ();

			if (raycastResult == null)
				raycastResult = new List<Boo.Lang.Hash> ();
			else
				raycastResult.Clear ();

			for (int i = 0; i < bottomBoxes.Count; i++) 
			{
				Box box = bottomBoxes [i];
				var result = box.setRaycasting ();
				if (Boo.Lang.Runtime.RuntimeServices.ToBool (result ["platform"])) {
					float d = float.Parse (result ["distance"].ToString ());
					if (d <= distance)
						distance = d;

					raycastSelection.Add (result);
				}
			}

			for (int i = 0; i < raycastSelection.Count; i++) 
			{
				var result = raycastSelection [i];

				float d = float.Parse (result ["distance"].ToString ());

				Box boxClass = result ["box"] as Box;
				boxClass.detectedPlatform = false;

				if (d > distance + 0.35f) {
					boxClass.hideMarker ();
				} else {
					if (boxClass.transform.position.y == stands [0].transform.position.y) {

						Platform platform = result ["platform"] as Platform;
						// The platform entry can be a Platform or a Box, so both casts are tried;
						// the Box is only highlighted when the gap is at least 0.05.
						Box platformBox = result ["platform"] as Box;

						if (platformBox) {
							d = float.Parse (result ["distance"].ToString ());

							if (d >= 0.05f)
								platformBox.setHighlight ("top");
						}

						if(platform)
							platform.setHighlight (true);
						boxClass.hideMarker ();
						boxClass.detectedPlatform = true;
						boxClass.setHighlight ("bottom");
						raycastResult.Add (result);
					}
				}
			}

			if (raycastResult.Count > 0)
				screenManager.game.setCorrect ();
			else
				screenManager.game.resetSky ();
		}
	}

	void deleteBottomRaycasting()
	{
		if(GameScreen.currentBoat)
			GameScreen.currentBoat.resetPlatforms ();
		
		if(raycastSelection != null)
			raycastSelection.Clear ();
	}

	public virtual void addDust()
	{
		// stands stays null until setBottomBoxes has run once, hence the guard.
		if(stands != null)
		for (int i = 0; i < stands.Count; i++) 
		{
			Box stand = stands [i];
			stand.addDust ();
		}
	}

	bool detectStaticNeighbor()
	{
		List<Box> next = Boat.staticBoxBase.boxes;
		bool result = false;

		for (int i = 0; i < boxes.Count; i++) 
		{
			Box current = boxes [i];

			for (int j = 0; j < next.Count; j++) 
			{
				Box boxVertex = next [j];
				Vector2 dist = (Vector2)(current.transform.position - boxVertex.transform.position);

				if (Mathf.Abs (dist.x) <= 1.5f && Mathf.Abs (dist.y) <= 0.5f || Mathf.Abs (dist.x) <= 0.5f && Mathf.Abs (dist.y) <= 1.5f) {
					result = true;
					return result;
				}
			}
		}
		
		return result;
	}

	public virtual void addStaticBox()
	{
		Vector2 dist = Vector2.zero;
		if(Boat.staticBoxBase)
			dist = (Vector2)(transform.position - Boat.staticBoxBase.transform.position);
			
		float x = dist.x;
		float y = dist.y;

		if (x - Mathf.Round (x) <= 0.5f)
			x = Mathf.Round (x);
		else
			x = Mathf.Round (x) + 1;

		if (y - Mathf.Round (y) <= 0.5f)
			y = Mathf.Round (y);
		else
			y = Mathf.Round (y) + 1;

		for (int i = 0; i < Boat.staticBoxBase.boxes.Count; i++) 
		{
			Box box = Boat.staticBoxBase.boxes[i];
			box.transform.SetParent (boxHolder.transform);
			box.transform.localPosition = box.defaultLocalPosition - new Vector2(x,y);
		}

		// After the merge the static piece is deleted and setBoxes(false) rebuilds this piece, so
		// charge and label now include the merged boxes.
		Boat.staticBoxBase.deleteItem ();
		unbreakable = false;
		setBoxes (false);
		hideMarker ();
		addDust ();

		SoundEffects.playSound ("connect");
	}

	public virtual void stopDrag()
	{
		screenManager.game.resetSky ();
		deleteBottomRaycasting ();
		int i;
		Box box = null;

		boatBoxCopy = null;
		bool boxMove = false;

		// A landing contact docks the piece on the current boat; otherwise the piece returns to
		// the grid.
		if (raycastResult != null && raycastResult.Count > 0) 
		{
			anim.Play ("BoxDefault");
			transform.SetParent (GameScreen.currentBoat.transform);
			GameScreen.currentBoat.charge = this;

			var param = raycastResult [0];

			Platform boatPlatform = param["platform"] as Platform;
			Box boatBox = param["platform"] as Box;
			Box myBox = param["box"] as Box;

			float x = 0;
			float y = 0;

			if (boatPlatform) {

				// The contact box is aligned over the platform in x, and lifted so its underside
				// rests on the platform's surface.
				x = boatPlatform.transform.position.x - myBox.transform.localPosition.x;
				y = boatPlatform.transform.position.y + Mathf.Abs (myBox.transform.localPosition.y) + 0.5f + Mathf.Abs (boatPlatform.transform.localPosition.y);

				transform.position = new Vector2 (x, y);
				transform.rotation = Quaternion.identity;

				if(Boat.staticBoxBase)
				if (detectStaticNeighbor ()) {
					numberLabel.text = (charge + Boat.chargeNum).ToString ();
					addStaticBox ();
				}

				// When the boat preallocates, an inactive copy of the static piece is kept, with
				// its offset from this piece, for copyBox to attach later.
				if (GameScreen.currentBoat.preallocate) {
					boatBoxCopy = (StaticBoxBase)Object.Instantiate (Boat.staticBoxBase);
					boatBoxCopy.gameObject.SetActive (false);
					boatBoxPos = (Vector2)boatBoxCopy.transform.position - (Vector2)transform.position;
				}
			}

			if (boatBox) {
				numberLabel.text = (charge + Boat.chargeNum).ToString ();

				x = boatBox.transform.position.x - myBox.transform.localPosition.x;
				// Landing on a boat box puts the contact box one unit above it, and the static
				// piece is always merged in.
				y = boatBox.transform.position.y + Mathf.Abs (myBox.transform.localPosition.y) + 1;

				transform.position = new Vector2 (x, y);
				transform.rotation = Quaternion.identity;

				addStaticBox ();
			}

			staticBoxPosition = transform.localPosition.x - GameScreen.currentBoat.platformHolder.localPosition.x; 

			number.GetComponent<Canvas> ().sortingOrder = -11;

			for (i = 0; i < boxes.Count; i++) {
				box = boxes[i];
				box.detectedPlatform = false;
				box.setToBoat ();
			}

			grid.setGridData ();
				
			raycastResult.Clear ();
			StartCoroutine(copyBox ());
			StartCoroutine(GameScreen.finishGame ());

			GameScreen.currentBoat.boxBase = this;
			screenManager.dataToSave = true;
			screenManager.game.playInsertAnim ();
			float delay = 1.3f;

			// Every BoxBase under the game's box holder fades out in turn, at 1.3 s, 1.45 s, 1.6 s
			// and so on.
			foreach (Transform current in GameScreen.instance.boxHolder.transform) {
				BoxBase boxBase = current.GetComponent<BoxBase> ();
				if (boxBase) {
					boxBase.startFadeOut (delay);
					delay += 0.15f;
				}
			}

			boxMove = true;
		} else {

			if(wasError)
				screenManager.game.setErrorReaction (charge, GameScreen.task - Boat.chargeNum);
			// Snaps back to the cell under the center box before any stacking adjustment.
			if(centerBox && centerBox.gridItem)
				transform.position = centerBox.gridItem.transform.position;

			if (newBoxBase) {
				// Finds the smallest vertical gap, truncated to an integer, between this piece's
				// bottom boxes and the new piece's boxes in the same column, then drops by one
				// less than it. Example: 5 over 2 gives 3, moving down 2 so the box rests at 3 on
				// top of 2.
				int deltaY = 1000;
				for (i = 0; i < bottomBoxes.Count; i++) 
				{
					Box b1 = bottomBoxes [i];

					for (int j = 0; j < newBoxBase.boxes.Count; j++) 
					{
						Box b2 = newBoxBase.boxes [j];
						if(b2.transform.position.x == b1.transform.position.x)
						if(b1.transform.position.y - b2.transform.position.y <= deltaY)
							deltaY = (int)(b1.transform.position.y - b2.transform.position.y);
					}
				}

				float newPosY = transform.position.y - (deltaY  - 1);

				Vector3 pos = transform.position;
				pos.y = newPosY;
				transform.position = pos;
			}

			// The piece stays in the sky only if none of its boxes with a grid item sits on a
			// non-sky cell; a sky piece that cannot connect falls to the ground.
			isInSky = true;

			for (i = 0; i < boxes.Count; i++) 
			{
				box = boxes[i];
				box.enableCollider ();

				if (box.gridItem) {
					if (!box.gridItem.isSky)
						isInSky = false;
					
					box.setToBack ();
					box.detectedPlatform = false;
				}
			}

			bool isConnectable = getConnectable ();
			if (isInSky && !isConnectable)
				moveToGround ();
			else
				insertBox (true);
		}

		// The stop-drag animation is skipped while connecting or after docking.
		if(!connecting && !boxMove)
			anim.Play ("BoxStopDrag");
		
		SoundEffects.playSound ("hitGround");
		grid.checkBoxBaseBackup ();
		isFalling = false;
	}

	public virtual bool getBoxInSky()
	{
		bool boxInSky = true;
		for (int i = 0; i < boxes.Count; i++) 
		{
			Box box = boxes [i];
			if (box.gridItem && !box.gridItem.isSky)
				boxInSky = false;
		}

		return boxInSky;
	}

	IEnumerator copyBox()
	{
		yield return new WaitForSeconds (1.5f);
		var boxCopy = (BoxBase)Instantiate (this);
		boxCopy.name = "boxCopy_" + GameScreen.gameCount;

		Destroy (boxCopy.GetComponent<BoxBase> ());
		boxCopy.gameObject.AddComponent<StaticBoxBase> ();
		var staticBoxCopy = boxCopy.GetComponent<StaticBoxBase> ();
		staticBoxCopy.setAsCopyBox (staticBoxPosition);

		if (boatBoxCopy) {
			boatBoxCopy.transform.SetParent (staticBoxCopy.transform);
			boatBoxCopy.transform.localPosition = boatBoxPos;
			Vector3 offsetPosition = boatBoxCopy.boxHolder.localPosition;
			offsetPosition.y = 0;
			boatBoxCopy.boxHolder.localPosition = offsetPosition;
			boatBoxCopy.setAsBoatCopyBox ();
		}
		screenManager.gameEndScreen.addCharge (staticBoxCopy);
	}

	public virtual bool getConnectable()
	{
		bool result = false;
		for (int i = 0; i < boxes.Count; i++) 
		{
			Box box = boxes [i];

			if (box.connectable)
				result = true;
		}

		return result;
	}

	public virtual void stopTween()
	{
		iTween.Stop (gameObject);
		anim.Play ("BoxDefault");
		isFalling = false;
	}

	public virtual void stopMove()
	{
		stopTween ();
		grid.clearLastSelection ();
		grid.detectCollision = true;
		insertBox (false);
		isFalling = false;
	}

	public virtual void moveToGround()
	{
		isFalling = true;
		float defaultPosY = -1 - bottomBorder;
		iTween.MoveTo (gameObject, iTween.Hash ("y", defaultPosY, "easeType", "easeInQuad", "speed", 30, "onComplete", "setOnGround", "onCompleteTarget", gameObject));
	}

	public virtual void setOnGround()
	{
		anim.Play ("BoxStopDrag");
		grid.clearLastSelection ();
		grid.detectCollision = true;
		insertBox (false);
		isFalling = false;
		grid.setSliceEdge ();
		screenManager.game.resetSky ();
	}

	void insertBox(bool connectable)
	{
		isActive = false;
		lastPosition = transform.position;

		Vector3 offsetPosition = boxHolder.localPosition;
		offsetPosition.y = 0;
		boxHolder.localPosition = offsetPosition;
		shadowHolder.localScale = new Vector3 (1, 1, 1);

		number.GetComponent<Canvas> ().sortingOrder = 6;
		grid.insertBox (this, connectable);

		if (transform.position.y + bottomBorder < 0) {
			showShadow ();
			isOnGround = true;
		}
	}

	public virtual void hideMarker()
	{
		for (int i = 0; i < boxes.Count; i++) 
		{
			Box box = boxes [i];
			box.hideMarker ();
		}

		touchDistance = 100;
		boxDistance = 100;
		connectable = false;
	}

	public virtual void hideSliceEdge()
	{
		for (int i = 0; i < boxes.Count; i++) 
		{
			Box box = boxes [i];
			box.hideSliceEdges ();
		}
	}

	public virtual void showShadow()
	{
		shadowHolder.gameObject.SetActive (true);
	}

	public virtual void hideShadow()
	{
		shadowHolder.gameObject.SetActive (false);
	}

	public virtual void deleteItem()
	{
		CancelInvoke ();
		if(grid && grid.boxes.Contains(this))
			grid.boxes.Remove (this);

		if(boxes != null)
		boxes.Clear ();

		if(bottomBoxes != null)
		bottomBoxes.Clear ();

		Destroy(boxHolder.gameObject);
		Destroy(shadowHolder.gameObject);
		Destroy(gameObject);
		Destroy(this);
	}

	public virtual void Update()
	{
		// While dragging, the grid is queried each frame with the last touch point. The shadow is
		// visible only while the shadow row is below y = 0.
		if (isActive) 
		{
			grid.searchItems (this, touchPos, true);

			if (shadowHolder.position.y < 0) {
				if (!shadowHolder.gameObject.activeSelf)
					showShadow ();
			} else {
				if (shadowHolder.gameObject.activeSelf)
					hideShadow ();
			}
		}

		// Fires the intro once after startDelay and then tells the game screen that boxes were
		// added.
		if (startTime >= 0 && Time.time >= startTime + startDelay) {
			startTime = -1;
			showBoxBase ();
			screenManager.gameScreen.onAddBoxes ();
		}
	}
}
