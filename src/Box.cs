/*
 * Each Box is one cell of a multi-cell block. It sits two levels below a BoxBase and handles the
 * cell's visuals: the body colour, dotted edge lines, connection markers, slice edges, shadow,
 * dust and sorting order. Awake caches the renderer and size, selects a line variant and clones
 * the four markers as slice edges. After that, init resets the cell for grid placement, and
 * setNeighbors finds adjacent boxes by position and turns on the matching line holders and the
 * shadow. Awake must run before init and the setTo* methods, because those read the line objects
 * that setDotLines caches. In boat mode, setRaycasting looks downward for a free platform or a
 * static box.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Box : MonoBehaviour {
	
	/// <summary>
	/// Awake resolves this from the grandparent transform, and init replaces it with the BoxBase it
	/// is given.
	/// </summary>
	public BoxBase boxBase;				// type: Elytro / Hyja
	/// <summary>
	/// setSliceEdges and addDust do nothing while this is null.
	/// </summary>
	[HideInInspector] public GridItem gridItem;			// [Needed Running GRID!] -> Null if box is not part of a grid yet.
	[HideInInspector] public float tempBottomDistance;

	[HideInInspector] public Box detectedBox;	// else: ==null
	/// <summary>
	/// Width of the body sprite's bounds in world units. getNeighbor uses it as the cross-axis
	/// tolerance of plus or minus size/2.
	/// </summary>
	[HideInInspector] public float size;
	/// <summary>
	/// setHighlight(dir) sets this to true, and hideMarker clears it unless detectedPlatform is
	/// set.
	/// </summary>
	[HideInInspector] public bool connectable;
	/// <summary>
	/// Offset from the animation object to the box, captured in Awake so that setBoxAnimation can
	/// restore the same relative placement after reparenting.
	/// </summary>
	[HideInInspector] public Vector3 localBoxAnimPos;
	/// <summary>
	/// When predefined is set, setUnbreakable keeps the inspector value of unbreakable instead of
	/// forcing it on.
	/// </summary>
	public bool predefined, unbreakable, isHidden, isStatic;	// General Box Attributes
	/// <summary>
	/// setNeighbors compares this with each neighbour's uid to choose between the breakable and
	/// unbreakable line variants.
	/// </summary>
	public string uid;											// Unique ID [Needed For Unbreakable!]
	
	// Public GameObjects
	public GameObject 	boxAnimation;
	public GameObject 	shadow;	// Expands from box -> GameObject has 2 children (top & down) that also expands
	/// <summary>
	/// Connection markers. Awake also clones them as slice edges, so each clone copies its marker's
	/// state at that moment.
	/// </summary>
	public GameObject 	top, bottom, left, right;	// Sprite entity for connection
	public GameObject 	topLineHolder, bottomLineHolder, leftLineHolder, rightLineHolder;
	public GameObject 	body;

	// Private GameObjects
	private GameObject 	topLine, bottomLine, leftLine, rightLine;			// Pixel-Line GameObject, too.
	private GameObject 	sliceEdgesHolder;
	private GameObject 	sliceEdgeTop, sliceEdgeBottom, sliceEdgeLeft, sliceEdgeRight;
	
	/// <summary>
	/// Cached by setNeighbors and cleared by init. getNeighbor(dir) and addDust read these.
	/// </summary>
	private Box neighborTop, neighborBottom, neighborLeft, neighborRight;

	/// <summary>
	/// init assigns this only when an object named Grid exists. setSliceEdges reads grid.items once
	/// gridItem is set.
	/// </summary>
	Grid grid;

	// Other
	public SpriteRenderer 	spriteRenderer;
	public Collider2D 		coll;
	private GameObject 		dustLeft, dustRight;
	private GameObject 		soilLeft, soilRight;
	Animator 				anim;
	/// <summary>
	/// Awake replaces this initial value with the prefab's sprite colour. setUnbreakable and
	/// initAsStaticBox change it, and resetColor restores it.
	/// </summary>
	private Color32 defaultColor = new Color32(251, 89, 63, 255); // Dangerous
	private Color32 higlightColor = new Color32(169, 198, 48, 255); // Passed
	
	ScreenManager screenManager;

	// For Platforms Only >:
	public bool detectedPlatform;				// If raycast hitted Platform :-)
	/// <summary>
	/// Awake stores the world position here as a Vector2.
	/// </summary>
	public Vector2 defaultLocalPosition;
	/// <summary>
	/// setCutPosition writes one of "left", "right", "top", "bottom" or "center" here.
	/// </summary>
	public string cutPosition;					// Save center collision for sliceMode when executed
	
	// Init @Awake()
	public virtual void Awake () {
		screenManager = ScreenManager.GetInstance();
		
		defaultLocalPosition = (Vector2)transform.position;
		// Requires a child named "body" that has a SpriteRenderer.
		spriteRenderer = transform.Find("body").GetComponent<SpriteRenderer>();
		coll = transform.GetComponent<Collider2D>();
		
		// For example, a body sprite one unit wide gives size 1, so getNeighbor accepts cross-axis
		// offsets of up to 0.5.
		size = spriteRenderer.bounds.size.x;
		// Assumes the box sits exactly two levels below the BoxBase in the hierarchy.
		boxBase = transform.parent.transform.parent.GetComponent<BoxBase>();
			
		defaultColor = (Color32)spriteRenderer.color;

		// Caches the breakable line objects now; init calls setToBack, which dereferences them.
		setDotLines("breakable", "unbreakable");

		if(boxAnimation) {
			localBoxAnimPos = transform.localPosition - boxAnimation.transform.localPosition;
			anim = boxAnimation.transform.GetComponent<Animator>();
		}
		
		// A holder at the box origin, so the cloned edges can reuse each marker's local offset
		// unchanged.
		sliceEdgesHolder = new GameObject();
		sliceEdgesHolder.name = "sliceEdges";
		sliceEdgesHolder.transform.SetParent(transform);
		sliceEdgesHolder.transform.localPosition = Vector3.zero;
		
		// The clone inherits whatever active state the marker has right now; hideSliceEdges
		// switches all four clones off afterwards.
		sliceEdgeTop = (GameObject) GameObject.Instantiate(top);
		sliceEdgeTop.transform.SetParent(sliceEdgesHolder.transform);
		sliceEdgeTop.transform.localPosition = top.transform.localPosition;
		
		sliceEdgeBottom = (GameObject) GameObject.Instantiate(bottom);
		sliceEdgeBottom.transform.SetParent(sliceEdgesHolder.transform);
		sliceEdgeBottom.transform.localPosition = bottom.transform.localPosition;
		
		sliceEdgeLeft = (GameObject) GameObject.Instantiate(left);
		sliceEdgeLeft.transform.SetParent(sliceEdgesHolder.transform);
		sliceEdgeLeft.transform.localPosition = left.transform.localPosition;
		
		sliceEdgeRight = (GameObject) GameObject.Instantiate(right);
		sliceEdgeRight.transform.SetParent(sliceEdgesHolder.transform);
		sliceEdgeRight.transform.localPosition = right.transform.localPosition;
		
		hideSliceEdges();
		
		// Markers are hidden only while detectedPlatform is false.
		hideMarker();
	}

	// Box was placed on GRID
	public virtual void init(BoxBase bBase) {
		// If no Grid object exists, grid keeps its previous value.
		if(GameObject.Find("Grid")) grid = GameObject.Find("Grid").GetComponent<Grid>();
		boxBase = bBase;
		
		// Clearing the neighbour links and gridItem stops a previous placement from leaking into
		// the new one; setNeighbors fills the neighbours in again.
		neighborTop = null;
		neighborBottom = null;
		neighborLeft = null;
		neighborRight = null;
		gridItem = null;
		
		// Moves the shadow under the BoxBase's shadow holder with y set to 0, keeping its x and z.
		shadow.transform.SetParent(boxBase.shadowHolder);
		float yPos = 0;
		shadow.transform.localPosition = new Vector3(shadow.transform.localPosition.x, yPos, shadow.transform.localPosition.z);
		
		spriteRenderer.color = defaultColor;
		
		hideLines();
		hideShadow();
		setToBack();

		// Only boxes flagged unbreakable in the inspector reach setUnbreakable, which recolours
		// the body and swaps the line variant.
		if(unbreakable) setUnbreakable();
	}

	// Called @EndSlideFinish @LevelStart
	public virtual void roundPosition() {
		// Resets the scale, then rounds each local axis with Mathf.Round, which sends exact halves
		// to the even integer. For example, (2.5, -0.6, 3.4) becomes (2, -1, 3).
		transform.localScale = new Vector3(1, 1, 1);
		transform.localPosition = new Vector3(Mathf.Round(transform.localPosition.x),transform.localPosition.y,transform.localPosition.z);
		transform.localPosition = new Vector3(transform.localPosition.x,Mathf.Round(transform.localPosition.y),transform.localPosition.z);
		transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,Mathf.Round(transform.localPosition.z));
	}
	
	public virtual void setBodyColor(Color32 tint) => spriteRenderer.color = tint;

	/// <summary>
	/// Needs both boxAnimation and anim, and Awake sets anim only when boxAnimation exists. The
	/// animation is reparented beside the box at the offset captured in Awake.
	/// </summary>
	public virtual void setBoxAnimation() {
		boxAnimation.transform.parent = transform.parent;
		boxAnimation.transform.localPosition = transform.localPosition - localBoxAnimPos;
		
		anim.enabled = true;
	}

	/// <summary>
	/// Does the same shadow setup as init, but makes the body fully transparent and destroys the
	/// collider.
	/// </summary>
	public virtual void initAsPresent() {
		shadow.transform.SetParent(boxBase.shadowHolder);
		float yPos = 0;
		shadow.transform.localPosition = new Vector3(shadow.transform.localPosition.x, yPos, shadow.transform.localPosition.z);
		
		hideLines();
		hideShadow();
		
		spriteRenderer.color = new Color32(255, 255, 255, 0);
		
		Destroy(coll);
	}

	public virtual void initAsStaticBox() {
		// A hidden static box becomes transparent. isStatic lets other boxes' setRaycasting treat
		// this box as a landing target.
		if(isHidden) defaultColor = new Color32(255, 255, 255, 0); else defaultColor = new Color32(29, 38, 66, 255);
		spriteRenderer.color = defaultColor;
		isStatic = true;
		
		hideLines();
		hideShadow();
		
		// setToBoat also hides the markers and the shadow.
		setToBoat();
	}

	/// <summary>
	/// Changes only the sides whose current line object is active. Unlike toggleLineType, it leaves
	/// the cached line references unchanged.
	/// </summary>
	public virtual void setUnbeakableLines() {
		if(topLine.activeSelf) {
			topLineHolder.transform.Find("breakable").gameObject.SetActive(false);
			topLineHolder.transform.Find("unbreakable").gameObject.SetActive(true);
			topLineHolder.transform.Find("unbreakable").GetComponent<SpriteRenderer>().sortingOrder = 3;	//Above the lines
		}
		
		if(bottomLine.activeSelf) {
			bottomLineHolder.transform.Find("breakable").gameObject.SetActive(false);
			bottomLineHolder.transform.Find("unbreakable").gameObject.SetActive(true);
			bottomLineHolder.transform.Find("unbreakable").GetComponent<SpriteRenderer>().sortingOrder = 3;
		}
		
		if(leftLine.activeSelf) {
			leftLineHolder.transform.Find("breakable").gameObject.SetActive(false);
			leftLineHolder.transform.Find("unbreakable").gameObject.SetActive(true);
			leftLineHolder.transform.Find("unbreakable").GetComponent<SpriteRenderer>().sortingOrder = 3;
		}
		
		if(rightLine.activeSelf){
			rightLineHolder.transform.Find("breakable").gameObject.SetActive(false);
			rightLineHolder.transform.Find("unbreakable").gameObject.SetActive(true);
			rightLineHolder.transform.Find("unbreakable").GetComponent<SpriteRenderer>().sortingOrder = 3;
		}
	}

	public virtual void hideSliceEdges() {
		sliceEdgeTop.SetActive(false);
		sliceEdgeBottom.SetActive(false);
		sliceEdgeLeft.SetActive(false);
		sliceEdgeRight.SetActive(false);
	}

	/// <summary>
	/// Shows an edge on each side where the adjacent grid cell holds a box from a different
	/// BoxBase, marking the border between separate blocks. Nothing is shown when the box is not on
	/// the grid.
	/// </summary>
	public virtual void setSliceEdges() {
		hideSliceEdges();
		if(gridItem) {
			GridItem gItemTop = gridItem.getNeighbor(grid.items, "top");
			if(gItemTop && gItemTop.currentBox && gItemTop.currentBox.boxBase != boxBase) sliceEdgeTop.SetActive(true);
			
			GridItem gItemBottom = gridItem.getNeighbor(grid.items, "bottom");
			if(gItemBottom && gItemBottom.currentBox && gItemBottom.currentBox.boxBase != boxBase) sliceEdgeBottom.SetActive(true);
			
			GridItem gItemLeft = gridItem.getNeighbor(grid.items, "left");
			if(gItemLeft && gItemLeft.currentBox && gItemLeft.currentBox.boxBase != boxBase) sliceEdgeLeft.SetActive(true);
			
			GridItem gItemRight = gridItem.getNeighbor(grid.items, "right");
			if(gItemRight && gItemRight.currentBox && gItemRight.currentBox.boxBase != boxBase) sliceEdgeRight.SetActive(true);
		}
	}

	public virtual void deleteCollider() => Destroy(coll);

	public virtual void setUnbreakable() {
		// Boxes that are not predefined are forced unbreakable. Predefined boxes keep their
		// inspector flag.
		if(!predefined) unbreakable = true;
		if(unbreakable) defaultColor = new Color32(251, 169, 63, 255);	// Sold [unbreakable]
		// This check comes after the unbreakable colour, so a hidden box stays transparent even
		// when it is unbreakable.
		if(isHidden) defaultColor = new Color32(255, 255, 255, 0);
		if(spriteRenderer) spriteRenderer.color = defaultColor;
		if(unbreakable) setDotLines("unbreakable", "breakable"); else setDotLines("breakable", "unbreakable");
	}
	
	/// <summary>
	/// Hides every visual, but leaves the collider enabled.
	/// </summary>
	public virtual void hideBox() {
		hideLines();
		hideShadow();
		hideMarker();
		
		sliceEdgesHolder.SetActive(false);
		
		body.SetActive(false);
		if(boxAnimation) boxAnimation.SetActive(false);
	}

	/// <summary>
	/// Must be started as a coroutine. Hidden boxes skip it. After 0.7 seconds the colour returns
	/// to defaultColor as it is at that moment, not as it was when the coroutine started.
	/// </summary>
	public virtual IEnumerator setHighlight() {
		if(!isHidden) {
			spriteRenderer.color = higlightColor;
			yield return new WaitForSeconds(0.7f);
			resetColor();
		}
	}
	
	public virtual void resetColor() => spriteRenderer.color = defaultColor;

	/// <summary>
	/// Turning the animation object off and on again restarts its Animator. Needs anim, which is
	/// set only when boxAnimation exists.
	/// </summary>
	public virtual void startAnimation() {
		anim.gameObject.SetActive(false);
		anim.gameObject.SetActive(true);
	}

	/// <summary>
	/// Each holder has children named after both variants. The chosen child of each holder is
	/// cached and shown unless the box is hidden, and the other child is turned off. The holders
	/// themselves are not touched, so the lines appear only after setNeighbors activates a holder.
	/// </summary>
	private void setDotLines(string activeType, string inactiveType) {
		topLine 	= topLineHolder.transform.Find(activeType).gameObject;
		bottomLine 	= bottomLineHolder.transform.Find(activeType).gameObject;
		leftLine 	= leftLineHolder.transform.Find(activeType).gameObject;
		rightLine 	= rightLineHolder.transform.Find(activeType).gameObject;
		
		if(!isHidden) {
			topLine.SetActive(true);
			bottomLine.SetActive(true);
			leftLine.SetActive(true);
			rightLine.SetActive(true);
		} else {
			topLine.SetActive(false);
			bottomLine.SetActive(false);
			leftLine.SetActive(false);
			rightLine.SetActive(false);
		}
		
		topLineHolder.transform.Find(inactiveType).gameObject.SetActive(false);
		bottomLineHolder.transform.Find(inactiveType).gameObject.SetActive(false);
		leftLineHolder.transform.Find(inactiveType).gameObject.SetActive(false);
		rightLineHolder.transform.Find(inactiveType).gameObject.SetActive(false);
	}

	// Called for ANIM GROW @LevelStart
	public virtual void addDust() {
		// Replace with new dust if exist
		if(dustLeft) GameObject.Destroy(dustLeft);
		if(dustRight) GameObject.Destroy(dustRight);
		
		// Dust needs gridItem and uses the cached neighbours, so setNeighbors must have run first.
		// Each side with no neighbour gets a fresh copy of a scene template.
		Dust dust = null;
		
		if(gridItem) {
			// Passes for cells that are not sky, and also for cells marked as ground.
			if(!gridItem.isSky || gridItem.isGround) {
				// Dust Left
				if(!getNeighbor("left")) {
					// Template found by scene path. The copy is parented to the box half a unit
					// down; the right-hand copy sits at -0.55.
					dustLeft = (GameObject) Instantiate(GameObject.Find("Instances/DustLeft"));
					dust = dustLeft.transform.Find("Dust").GetComponent<Dust>();
					dust.onGround();
					
					dustLeft.transform.SetParent(transform);
					dustLeft.transform.localPosition = new Vector2(0, -0.50f);
					
					Utils.toggleSortingLayer(dustLeft.transform, 20); // For Platforms Only ^^
				}
				
				// Dust Right
				if(!getNeighbor("right")) {
					dustRight = (GameObject) Instantiate(GameObject.Find("Instances/DustRight"));
					dust = dustRight.transform.Find("Dust").GetComponent<Dust>();
					dust.onGround();
					
					dustRight.transform.SetParent(transform);
					dustRight.transform.localPosition = new Vector2(0, -0.55f);
					
					Utils.toggleSortingLayer(dustRight.transform, 20); // For Platforms Only ^^
				}
			}
		}
	}

	/// <summary>
	/// When detectedPlatform is true, both the markers and connectable are left as they are.
	/// </summary>
	public virtual void hideMarker() {
		if(!detectedPlatform) {
			connectable = false;
			top.SetActive(false);
			bottom.SetActive(false);
			left.SetActive(false);
			right.SetActive(false);
		}
	}
	
	
	public virtual void hideLines() {
		topLineHolder.SetActive(false);
		bottomLineHolder.SetActive(false);
		leftLineHolder.SetActive(false);
		rightLineHolder.SetActive(false);
	}
	
	public virtual void hideShadow() => shadow.SetActive(false);
	public virtual void showShadow() => shadow.SetActive(true);
	
	public virtual void disableCollider() => coll.enabled = false;
	public virtual void enableCollider() => coll.enabled = true;


	// Called For Connection.cs
	public virtual void setHighlight(string dir) {
		// Ignored once the game is finished. An unrecognised dir still sets connectable to true.
		if(!GameScreen.isFinished) { // Dirty fix for fast clicks on last box
			if(dir == "top") top.SetActive(true);
			if(dir == "bottom") bottom.SetActive(true);
			if(dir == "left") left.SetActive(true);
			if(dir == "right") right.SetActive(true);
			
			connectable = true;
		}
	}

	/// <summary>
	/// Returns the cached neighbour, or null for an unrecognised direction.
	/// </summary>
	public virtual Box getNeighbor(string dir) {
		return dir == "top" 	? neighborTop
			: 	dir == "bottom" ? neighborBottom
			:	dir == "left" 	? neighborLeft
			: 	dir == "right" 	? neighborRight
			: 					  null;
	}

	/// <summary>
	/// Keeps the neighbour only if it is on the retained side of limitPos. For example, with
	/// slicePos "left" and a limit x of 3, a neighbour at x 3.0 is returned and one at x 2.0 is
	/// not. An unknown slicePos always gives null.
	/// </summary>
	public virtual Box getSliceNeighbor(string dir, Vector3 limitPos, string slicePos) {
		Box tempNeighbor = null;
		
		Box neighborBox = getNeighbor(dir);
		if(neighborBox) {
			// Slice:
			if(slicePos == "left")		if(neighborBox.transform.position.x >= limitPos.x)	tempNeighbor = neighborBox;
			if(slicePos == "right")		if(neighborBox.transform.position.x <= limitPos.x)	tempNeighbor = neighborBox;
			if(slicePos == "top")		if(neighborBox.transform.position.y <= limitPos.y)	tempNeighbor = neighborBox;
			if(slicePos == "bottom")	if(neighborBox.transform.position.y >= limitPos.y)	tempNeighbor = neighborBox;
		}
		return tempNeighbor;
	}

	/// <summary>
	/// The holder argument is toggled, but the cache is refreshed from the holder that matches dir,
	/// so callers pass a matching pair.
	/// </summary>
	public virtual void toggleLineType(string dir, GameObject holder, string active, string inactive) {
		holder.transform.Find(active).gameObject.SetActive(true);
		holder.transform.Find(inactive).gameObject.SetActive(false);
		
		if(dir == "top") topLine = topLineHolder.transform.Find(active).gameObject;
		if(dir == "bottom") bottomLine = bottomLineHolder.transform.Find(active).gameObject;
		if(dir == "left") leftLine = leftLineHolder.transform.Find(active).gameObject;
		if(dir == "right") rightLine = rightLineHolder.transform.Find(active).gameObject;
	}

	/// <summary>
	/// Call this after init has cleared the links.
	/// </summary>
	public virtual void setNeighbors(List<Box> boxes) {
		// Neighbors
		neighborTop 	= getNeighbor(boxes, "top");
		neighborBottom 	= getNeighbor(boxes, "bottom");
		neighborLeft 	= getNeighbor(boxes, "left");
		neighborRight 	= getNeighbor(boxes, "right");
		
		if(neighborTop) {
			topLineHolder.SetActive(true);
			// On an unbreakable box, a side whose neighbour has a different uid goes back to the
			// breakable variant. The unbreakable line is therefore drawn only between boxes with
			// the same uid.
			if(unbreakable) if(uid != neighborTop.uid) toggleLineType("top", topLineHolder, "breakable", "unbreakable");
		}
		
		if(neighborBottom) {
			bottomLineHolder.SetActive(true);
			if(unbreakable) if(uid != neighborBottom.uid) toggleLineType("bottom", bottomLineHolder, "breakable", "unbreakable");
		}
		
		if(neighborLeft) {
			leftLineHolder.SetActive(true);
			if(unbreakable) if(uid != neighborLeft.uid) toggleLineType("left", leftLineHolder, "breakable", "unbreakable");
		}
		
		if(neighborRight) {
			rightLineHolder.SetActive(true);
			if(unbreakable) if(uid != neighborRight.uid) toggleLineType("right", rightLineHolder, "breakable", "unbreakable");
		}
		
		// Shadow neighbor logic
		if(!neighborBottom) shadow.SetActive(true);
	}

	/// <summary>
	/// Returns the first matching box in list order and skips itself. A vertical match must be
	/// within plus or minus size/2 on x and more than 0 but at most 1.2 units above or below. For
	/// example, with this box at (0,0) and size 1, a box at (0.3, 1.1) is its top neighbour and one
	/// at (0, 1.3) is not. A box at exactly the same position matches no side.
	/// </summary>
	public virtual Box getNeighbor(List<Box> boxes, string dir) {
		for(int i = 0; i < boxes.Count; i++) {
			Box box = boxes[i];
			if(box != this) {
				// Top & Bottom
				if(box.transform.position.x >= transform.position.x - size/2 && box.transform.position.x <= transform.position.x + size/2) {
					if(dir == "top") {
						if(box.transform.position.y > transform.position.y	&& box.transform.position.y <= transform.position.y + 1.2f) {
							return box;
						}
					}
					
					if(dir == "bottom") {
						if(box.transform.position.y < transform.position.y && box.transform.position.y >= transform.position.y - 1.2f) {
							return box;
						}
					}
				}
				
				if(box.transform.position.y <= transform.position.y + size/2 && box.transform.position.y >= transform.position.y - size/2) {
					if(dir == "left") {
						if(box.transform.position.x < transform.position.x && box.transform.position.x >= transform.position.x - 1.2f) {
							return box;
						}
					}

					if(dir == "right") {
						if(box.transform.position.x > transform.position.x && box.transform.position.x <= transform.position.x + 1.2f) {
							return box;
						}
					}
				}
			}
		}
	
		return null;
	}

	/// <summary>
	/// Uses a fixed half-extent of 0.5 whatever the value of size; the bounds are inclusive.
	/// </summary>
	public virtual bool checkInside(Vector2 pos) => pos.x >= transform.position.x - 0.5f && pos.x <= transform.position.x + 0.5f && pos.y >= transform.position.y - 0.5f && pos.y <= transform.position.y + 0.5f;


	// For Boat Gamemode
	public virtual Boo.Lang.Hash setRaycasting() {
		// The keys are "platform", "distance" and "box". The hash stays empty when nothing usable
		// is hit.
		Boo.Lang.Hash result = new Boo.Lang.Hash();
		
		// Send raycast from center of box surface!
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y - 0.55f), Vector2.down, 8f);

		Platform platform = null;
		
		if(hit && hit.collider) {
			platform = hit.collider.GetComponent<Platform>(); // get platform if box already has collider with platform
			if(platform && !platform.occupied) {
				result["platform"] 	= platform; // platform
				result["distance"] 	= hit.distance; // distance to center of platform
				result["box"] 		= this; // box
			}
			
			// If the hit object has both components, this entry is written second and overwrites
			// the platform entry. The "platform" key can therefore hold a Box.
			Box staticBox = hit.collider.GetComponent<Box>(); // Get other box if box already has collider with static box
			if(staticBox && staticBox.isStatic) {
				result["platform"] 	= staticBox; // box
				result["distance"] 	= hit.distance; // distance to center of stacBox
				result["box"] 		= this; // box
			}
		}
		
		// A hit on a static box alone still counts as no platform here, so the markers are hidden.
		if(!platform) {
			detectedPlatform = false;
			hideMarker();
		}
	
		return result;
	}

	/// <summary>
	/// Uses the sign of the offset from the box centre to the hit point. "vertical" compares x, and
	/// any other direction compares y. For example, a hit at x 4.2 on a box centred at 4.0 gives
	/// "right".
	/// </summary>
	public virtual void setCutPosition(RaycastHit2D hit, string sliceDirection) {
		if(sliceDirection == "vertical") {
			if(hit.point.x - transform.position.x < 0) 	cutPosition = "left";
			else if(hit.point.x - transform.position.x > 0) 	cutPosition = "right";
			else if(hit.point.x - transform.position.x == 0) 	cutPosition = "center";
		} else {
			if(hit.point.y - transform.position.y < 0)		cutPosition = "bottom";
			else if(hit.point.y - transform.position.y > 0) 	cutPosition = "top";
			else if(hit.point.y - transform.position.y == 0) 	cutPosition = "center";
		}
	}
	
	/// <summary>
	/// The front, back and boat orders are 12/13/14, 2/3/4 and -12/-11/-10. Each set keeps the body
	/// below the lines and the lines below the markers.
	/// </summary>
	public virtual void setToFront() {
		body.GetComponent<SpriteRenderer>().sortingOrder = 12;
		topLine.GetComponent<SpriteRenderer>().sortingOrder = 13;	//current dot line
		bottomLine.GetComponent<SpriteRenderer>().sortingOrder = 13;
		leftLine.GetComponent<SpriteRenderer>().sortingOrder = 13;
		rightLine.GetComponent<SpriteRenderer>().sortingOrder = 13;
		top.GetComponent<SpriteRenderer>().sortingOrder = 14;	//connection marker
		bottom.GetComponent<SpriteRenderer>().sortingOrder = 14;
		left.GetComponent<SpriteRenderer>().sortingOrder = 14;
		right.GetComponent<SpriteRenderer>().sortingOrder = 14;
		if(boxAnimation) Utils.toggleSortingLayer(boxAnimation.transform, 12);
	}

	public virtual void setToBack() {
		body.GetComponent<SpriteRenderer>().sortingOrder = 2;
		topLine.GetComponent<SpriteRenderer>().sortingOrder = 3;	//current dot line
		bottomLine.GetComponent<SpriteRenderer>().sortingOrder = 3;
		leftLine.GetComponent<SpriteRenderer>().sortingOrder = 3;
		rightLine.GetComponent<SpriteRenderer>().sortingOrder = 3;
		top.GetComponent<SpriteRenderer>().sortingOrder = 4;	//connection marker
		bottom.GetComponent<SpriteRenderer>().sortingOrder = 4;
		left.GetComponent<SpriteRenderer>().sortingOrder = 4;
		right.GetComponent<SpriteRenderer>().sortingOrder = 4;
		if(boxAnimation) Utils.toggleSortingLayer(boxAnimation.transform, 2);
	}

	public virtual void setToBoat() {
		body.GetComponent<SpriteRenderer>().sortingOrder = -12;
		topLine.GetComponent<SpriteRenderer>().sortingOrder = -11;	//current dot line
		bottomLine.GetComponent<SpriteRenderer>().sortingOrder = -11;
		leftLine.GetComponent<SpriteRenderer>().sortingOrder = -11;
		rightLine.GetComponent<SpriteRenderer>().sortingOrder = -11;
		top.GetComponent<SpriteRenderer>().sortingOrder = -10;	//connection marker
		bottom.GetComponent<SpriteRenderer>().sortingOrder = -10;
		left.GetComponent<SpriteRenderer>().sortingOrder = -10;
		right.GetComponent<SpriteRenderer>().sortingOrder = -10;
		if(boxAnimation) Utils.toggleSortingLayer(boxAnimation.transform, -12);
		
		hideMarker();
		hideShadow();
	}

	public virtual void setToConvoyBoat() {
		// Selects the line variant again first, so the cached line objects match the current
		// unbreakable flag before their sorting is changed.
		if(unbreakable) setDotLines("unbreakable", "breakable"); else setDotLines("breakable", "unbreakable");
		
		int offset = 15 * screenManager.gameScreen.gameID;
		
		body.GetComponent<SpriteRenderer>().sortingOrder = 2 + offset;
		body.GetComponent<SpriteRenderer>().sortingLayerName = "middle";
		
		topLine.GetComponent<SpriteRenderer>().sortingOrder = 3 + offset;
		topLine.GetComponent<SpriteRenderer>().sortingLayerName = "middle";
		
		bottomLine.GetComponent<SpriteRenderer>().sortingOrder = 3 + offset;
		bottomLine.GetComponent<SpriteRenderer>().sortingLayerName = "middle";
		
		leftLine.GetComponent<SpriteRenderer>().sortingOrder = 3 + offset;
		leftLine.GetComponent<SpriteRenderer>().sortingLayerName = "middle";
		rightLine.GetComponent<SpriteRenderer>().sortingOrder = 3 + offset;
		rightLine.GetComponent<SpriteRenderer>().sortingLayerName = "middle";

		top.GetComponent<SpriteRenderer>().sortingOrder = 4 + offset;
		top.GetComponent<SpriteRenderer>().sortingLayerName = "middle";
		
		bottom.GetComponent<SpriteRenderer>().sortingOrder = 4 + offset;
		bottom.GetComponent<SpriteRenderer>().sortingLayerName = "middle";
		
		left.GetComponent<SpriteRenderer>().sortingOrder = 4 + offset;
		left.GetComponent<SpriteRenderer>().sortingLayerName = "middle";
		
		right.GetComponent<SpriteRenderer>().sortingOrder = 4 + offset;
		right.GetComponent<SpriteRenderer>().sortingLayerName = "middle";
		
		if(boxAnimation) {
			Utils.toggleSortingLayerName(boxAnimation.transform, "middle");
			Utils.toggleSortingLayer(boxAnimation.transform, 2 + offset);
		}
	}
}
