/*
 * Turns mouse or touch input into two gestures on a grid of boxes. Pressing on a box that has a
 * BoxBase drags that base, while pressing on empty space starts a slicing stroke with a cursor
 * following the finger. Update tracks one active finger, or the left mouse button in the editor.
 * On the first pressed frame of each stroke it resets the stroke state and raycasts to choose the
 * action. While slicing, each frame casts a ray from the stroke start to the current point and
 * collects the boxes it crosses. If the stroke spans a whole row or column and divides the shape,
 * the group on the first box's side is flood-filled and passed to BoxBase.sliceBoxes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TouchManager : MonoBehaviour
	{
	/// <summary>
	/// Used only by the first-contact raycast that chooses between dragging and slicing; the
	/// slicing raycast in setBoxCollection does not pass it.
	/// </summary>
	public LayerMask layerMask;
	GameObject cursor;
	Vector2 startTouchPos;
	Vector2 endTouchPos;
	/// <summary>
	/// Pressed state for the current frame. Slice code clears it to end a stroke, and it stays
	/// false until a new mouse press or touch Began sets it again.
	/// </summary>
	bool mouseIsDown = false;
	/// <summary>
	/// True when the next pressed frame should start a new stroke; set back on release, or when
	/// another touch begins during slicing.
	/// </summary>
	bool firstContact = true;
	/// <summary>
	/// Set once a cut is applied, so the release branch skips its final setBoxCollection for a
	/// stroke that already cut.
	/// </summary>
	bool sliced = false;
	/// <summary>
	/// Result of BoxBase.getClosed for the current stroke; like sliced, it suppresses the final
	/// check on release.
	/// </summary>
	bool isClosed = false;
	/// <summary>
	/// Either "horizontal" or "vertical", chosen from the first box hit. sliceStartPosition is the
	/// side the stroke came from: "top"/"bottom" for vertical, "left"/"right" for horizontal.
	/// </summary>
	string sliceDirection;
	string sliceStartPosition;
	/// <summary>
	/// Side of the first box's line on which the cut lies, or the last box's cutPosition when first
	/// and last share that line.
	/// </summary>
	string slicePos;
	/// <summary>
	/// One of "stop", "dragging", "touchStaticBox" or "slicing"; chosen on first contact and reset
	/// to "stop" on release.
	/// </summary>
	string action = "stop";
	SliceCursor sliceCursor;
	BoxBase currentBox;
	/// <summary>
	/// BoxBase of the first box the slice ray hits; only boxes of this base are collected, and it
	/// is cleared at each new stroke.
	/// </summary>
	BoxBase firstBoxeBase = null;
	Box firstBox = null;
	Box lastBox = null;
	/// <summary>
	/// Kept across frames of one stroke and cleared only on first contact, so it grows as the
	/// stroke lengthens; Contains keeps it free of duplicates.
	/// </summary>
	List<Box> boxCollection = new List<Box> (); //togehter boxes
	/// <summary>
	/// Flood-filled group of boxes on the first box's side of the cut.
	/// </summary>
	List<Box> sliceBoxCollection = new List<Box> (); //togehter boxes
	/// <summary>
	/// Boxes just across the cut line from the first box's row or column; the flood fill stops at
	/// them.
	/// </summary>
	List<Box> sliceBorderCollection = new List<Box> (); //togehter boxes
	UnityScript.Lang.Array dirStringList = new UnityScript.Lang.Array (new object []{"top", "bottom", "left", "right"});
	/// <summary>
	/// -1 means no finger is tracked.
	/// </summary>
	int activeFingerID = -1;
	Touch currentTouch;
	void setDefaultProps ()
		{
		// The cursor is destroyed on release, so at the next stroke a new one is loaded and the
		// drag target and action are reset.
		if (!cursor) 
			{
			currentBox = null;
			action = "stop";
			addCursor ();
			}
		}
		
	void addCursor ()
		{
		cursor = Instantiate ((GameObject)Resources.Load ("Cursor",typeof(GameObject)));
		sliceCursor = cursor.GetComponent<SliceCursor>();
		}
		
	 public virtual Vector2 getTouchPosition ()
		{
		// For a camera at z = -10 this gives a depth of 10, so ScreenToWorldPoint lands the screen
		// point on the z = 0 plane.
		float distanceToZPlane = -Camera.main.transform.position.z;
		Vector3 touchPosition= new Vector3 ();
		Vector3 touchCurrentPosition;
		// The editor reads the mouse; devices use the last stored touch of the active finger.
		if (Application.isEditor )
			touchCurrentPosition = Input.mousePosition; else
			touchCurrentPosition = currentTouch.position;		

		Vector3 convertedPos = new Vector3(touchCurrentPosition.x, touchCurrentPosition.y, distanceToZPlane);
		Vector3 worldPath = Camera.main.ScreenToWorldPoint(convertedPos);
		touchPosition =  new Vector2(worldPath.x, worldPath.y);			
		return touchPosition;
		}
		
  	public virtual void Update()
		{
		if (!GameScreen.isFinished)
			{
			Vector3 mousePos= new Vector3 ();
					
			if (Application.isEditor)
				{	
				if (Input.GetMouseButtonDown(0))
					mouseIsDown = true;

				if (Input.GetMouseButtonUp(0))
					mouseIsDown = false;
				}else if (!Application.isEditor)
				
				{
				int touchCount = Input.touchCount;		

				// Any Began touch sets mouseIsDown and can take over as active finger, but Moved,
				// Stationary and Ended only act for the active finger.
				for (int i = 0; i < touchCount; i++)
					{
					Touch touch = Input.GetTouch(i);
					if (touch.phase ==TouchPhase.Began)
						{
						if (action == "stop")
							{
							activeFingerID = touch.fingerId;
							currentTouch = touch;							
							}else if (action == "slicing")
							{
							firstContact = true;
							activeFingerID = touch.fingerId;
							currentTouch = touch;
							if (cursor)
								{
								Destroy (cursor);
								cursor = null;
								}
							}
							
						mouseIsDown = true;
						}
						
					if (touch.phase ==TouchPhase.Moved) 
						{
						if (action == "slicing" && touch.fingerId == activeFingerID)
							{
							currentTouch = touch;	
							if (!cursor)
								addCursor ();
								
							}else if (action == "dragging" && touch.fingerId == activeFingerID)
							{
							currentTouch = touch;
							}
						}
						
					// A finger that stops moving loses its cursor; Moved recreates it while
					// slicing.
					if (touch.phase ==TouchPhase.Stationary )
						{
						if (cursor && touch.fingerId == activeFingerID)
							{
								Destroy (cursor);
								cursor = null;
							}
						}
						
					if (touch.phase ==TouchPhase.Ended || touch.phase ==TouchPhase.Canceled)
						{
						if (touch.fingerId == activeFingerID)
							{
								activeFingerID = -1;
								mouseIsDown = false;
							}
						}
					}
						

					
					
				}

			if (mouseIsDown)
				{
				
				mousePos = getTouchPosition ();


				if (firstContact )
					{
					sliced = false;
					if (boxCollection != null)
						boxCollection.Clear ();
					if (sliceBoxCollection != null)
						sliceBoxCollection.Clear ();
					if (sliceBorderCollection != null)
						sliceBorderCollection.Clear ();											
					firstBox = null;
					lastBox = null;
					firstBoxeBase = null;
					setDefaultProps ();
					firstContact = false;
					isClosed = false;
					
										
					// A Box with a BoxBase is dragged, a Box without one counts as static, and no
					// hit starts a slice here. A collider without a Box leaves action unchanged.
					Ray2D ray = new Ray2D(new Vector2(mousePos.x,mousePos.y), new Vector3 (0,0,1));
					RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 1f, layerMask);
					
					Collider2D col =  hit.collider;
					if (col)
						{
						
						Box box = col.transform.GetComponent<Box>();
						if (box)
							{
							BoxBase boxbs = box.boxBase;
							if (boxbs)
								{
								currentBox = boxbs;
								currentBox.startDrag (mousePos);						
								action ="dragging";	
								// setDefaultProps above ensures a cursor exists, so it can be
								// hidden during the drag.
								cursor.gameObject.SetActive (false);
								}else
								{
								action = "touchStaticBox";
								}
							}
						}else
						{
						action = "slicing";
						startTouchPos = mousePos;
						}
					}
				
				
				if (action == "touchStaticBox")
					{
					if (cursor)
						{
						Destroy (cursor);
						cursor = null;
						}
					}else if (action == "dragging")
					{
					if (currentBox){
						currentBox.move (mousePos);
					}
					}else if (action == "slicing")
					{
						if (cursor)
							{
							float x = mousePos.x;
							float y = mousePos.y;
							cursor.transform.position = new Vector2 (x, y);
							}
						
						// The slice check is repeated every frame with the current point as the
						// end, unless the stroke's base is unbreakable.
						endTouchPos = getTouchPosition ();
						if (!firstBoxeBase || !firstBoxeBase.unbreakable)
							setBoxCollection ();
					}
				}else
				{
				// Release branch: end any drag, remove the cursor, and give an uncut slicing
				// stroke one last check at its final point.
				if (currentBox)
					{
					currentBox.stopDrag ();
					currentBox = null;
					}
				if (cursor)
					{
					Destroy (cursor);
					cursor = null;
					}

						
				if (action == "slicing" && !sliced && !isClosed)
					{
					endTouchPos = getTouchPosition ();
					if (!firstBoxeBase || !firstBoxeBase.unbreakable)
						setBoxCollection ();
					}
				action = "stop";
				firstContact = true;
				}
			}
		}
	
   void setBoxCollection ()
		{
		Vector3 direction = (endTouchPos - startTouchPos).normalized;		
		float distance = Vector3.Distance (startTouchPos, endTouchPos);
		// The ray covers only the segment from the stroke start to the current point, so boxes are
		// collected as the finger reaches them.
		RaycastHit2D[] hits = Physics2D.RaycastAll(startTouchPos, direction, distance);
		
	
		// Nothing is collected unless the slice cursor reports isInside.
		if (hits.Length > 0 && sliceCursor && sliceCursor.isInside)
			{
			int hitCounter = 0;
			for (int i = 0; i < hits.Length; i++)
				{
				RaycastHit2D hit = hits [i];
				Box box = hits[i].collider.transform.GetComponent<Box>();
				if (box)
					{
					// The first box hit fixes firstBoxeBase for the stroke; an unbreakable base
					// stops the stroke at once.
					if (!firstBoxeBase)
						{
						firstBoxeBase = box.boxBase;
						if (firstBoxeBase.unbreakable)
							{
							setAsUnbreakable ();
							return;
							}
						}

					
					// Only the first box hit decides the slice direction and start side.
					if (hitCounter == 0)
						setSliceDirections (hit, box);
					
					if (box.boxBase == firstBoxeBase )
						{
						box.setCutPosition (hit, sliceDirection);
						if (box.boxBase && !boxCollection.Contains (box))
							boxCollection.Add (box);
						}
					hitCounter ++;
					}
				}
				
			if (boxCollection.Count > 0)
				sliceCollection ();
			}
		
		}
		
	void sliceCollection ()
		{
		if (boxCollection.Count > 0)
			{
			// Cutting goes on only if the stroke crossed the whole row or column, as getCutEnable
			// checks.
			if (getCutEnable())			
				{
				firstBox = boxCollection [0];
				lastBox = boxCollection [boxCollection.Count - 1];
				setSlicePos ();

				// Repeats what setSlicePos just computed.
				if (sliceDirection == "vertical")
					{
					if (lastBox.transform.position.x == firstBox.transform.position.x)
						slicePos = lastBox.cutPosition;
					if (lastBox.transform.position.x < firstBox.transform.position.x)
						slicePos = "left";
					if (lastBox.transform.position.x > firstBox.transform.position.x)
						slicePos = "right";
					} else if (sliceDirection == "horizontal")
					{
					if (lastBox.transform.position.y == firstBox.transform.position.y)
						slicePos = lastBox.cutPosition;
					if (lastBox.transform.position.y < firstBox.transform.position.y)
						slicePos = "bottom";
					if (lastBox.transform.position.y > firstBox.transform.position.y)
						slicePos = "top";
					}
					
					
				if (getUnbreakable())
					{
					setAsUnbreakable ();
					}else
					{
					sliceBorderCollection.Clear ();
					sliceBoxCollection.Clear ();
					setSliceBorderCollection ();
					sliceBoxCollection.Add (firstBox);
					setSliceBoxSelection (firstBox);
					// If the flood fill reaches every box, the cut does not yet divide the shape,
					// so nothing happens and the stroke continues.
					if (sliceBoxCollection.Count > 0 && sliceBoxCollection.Count < firstBoxeBase.boxes.Count)
						{
						isClosed = firstBoxeBase.getClosed (startTouchPos, endTouchPos, sliceDirection, sliceStartPosition);	
						if (!isClosed)	
							{
							setSlice (false);
							}else
							{
							// Closed case: the stroke ends here and sliceClosedBoxBase picks the
							// side by position instead of by flood fill.
							mouseIsDown = false;
							sliced = false;
							sliceClosedBoxBase ();
							}
						}
					}							
				}			
			}				
		}
		
	void setSlice (bool sliceAtHole)
		{
		SoundEffects.playSound ("cut");
		mouseIsDown = false;
		sliced = true;
		bool allowCut = true;
		// sliceArray holds every box of the base outside the selected group, which is the other
		// piece after the cut.
		List<Box> sliceArray = new List<Box>();
		for (int i = 0; i < firstBoxeBase.boxes.Count; i ++)
			{
			Box box = firstBoxeBase.boxes [i];
			if (!sliceBoxCollection.Contains (box))					
				sliceArray.Add (box);
			}
		


		// For a closed cut, an unbreakable box in the group whose uid also appears on the other
		// side blocks the cut.
		if (sliceAtHole)	
			{
			for (int i = 0; i < sliceBoxCollection.Count; i ++)
				{
				Box box = sliceBoxCollection [i];
				if (box.unbreakable)
					{		
					for (int j = 0; j < sliceArray.Count; j ++)
						{
						Box box2 = sliceArray [j];
						if (box2.uid == box.uid)
							allowCut = false;
						}
					}
				}
			}
		
		if (allowCut && sliceBorderCollection.Count > 0)
			{
			// The first border box supplies the border position; an empty border stops the cut
			// instead.
			Vector2 sliceBorderPos = sliceBorderCollection [0].gameObject.transform.localPosition;			
			firstBoxeBase.sliceBoxes (sliceBoxCollection, sliceArray, sliceDirection, slicePos, sliceBorderPos);
			firstBoxeBase.setSliceAnimations (firstBox, lastBox, sliceDirection, slicePos, sliceStartPosition);
			}else
			setAsUnbreakable ();
		}
		
	void setAsUnbreakable ()
		{
		// Ends the stroke without cutting. Because sliced stays false, release still runs
		// setBoxCollection once more unless the base itself is unbreakable.
		firstBoxeBase.hideMarker ();
		SoundEffects.playSound ("cutStopped");
		mouseIsDown = false;
		sliced = false;
		}
		
	void setSliceBoxSelection (Box box)
		{
		// Recursive flood fill over the four neighbours, so recursion depth grows with the size of
		// the group.
		for (int i = 0; i < dirStringList.length; i ++)
			{
			object dir = dirStringList [i];
			String direction = dir as string;
			Box neighbor = box.getNeighbor (direction);
			if (neighbor && !sliceBorderCollection.Contains (neighbor) && !sliceBoxCollection.Contains (neighbor))
				{
				sliceBoxCollection.Add (neighbor);
				setSliceBoxSelection (neighbor);
				}
			}
		}

	void setSliceBorderCollection ()
		{
		float min = 0;
		float max = 0;
		for (int i = 0; i < firstBoxeBase.boxes.Count; i ++) {
			Box box = firstBoxeBase.boxes [i];
			// The names are swapped: min is the upper bound and max the lower. Example: vertical
			// from the top, firstBox at (2,3), lastBox at (2,0), slicePos "left" adds boxes with x
			// == 1 and 0 <= y <= 3.
			if (sliceDirection == "vertical") {
				if (sliceStartPosition == "top") {
					min = firstBox.transform.position.y;
					max = lastBox.transform.position.y;
				} else {
					min = lastBox.transform.position.y;
					max = firstBox.transform.position.y;
				}

				// Exact float comparison only matches boxes exactly one world unit from the first
				// box's column.
				if (((slicePos == "left" && box.transform.position.x == firstBox.transform.position.x - 1) || (slicePos == "right" && box.transform.position.x == firstBox.transform.position.x + 1))) {
					if (box.transform.position.y <= min) {
						if (box.transform.position.y >= max) {
							sliceBorderCollection.Add (box);
						}
					}
				}
			} else if (sliceDirection == "horizontal") {
				if (sliceStartPosition == "left") {
					min = lastBox.transform.position.x;
					max = firstBox.transform.position.x;
				} else {
					min = firstBox.transform.position.x;
					max = lastBox.transform.position.x;
				}
		
				if (((slicePos == "top" && box.transform.position.y == firstBox.transform.position.y + 1) || (slicePos == "bottom" && box.transform.position.y == firstBox.transform.position.y - 1))) {
					if (box.transform.position.x <= min) {
						if (box.transform.position.x >= max) {
							sliceBorderCollection.Add (box);
						}
					}
				}
			}
		}
		}

	void sliceClosedBoxBase ()
		{
		// Selects every box at or beyond the first box's column or row, away from slicePos. For
		// example, a vertical "left" cut takes boxes with local x >= firstBox's.
		sliceBoxCollection = new List<Box>(); //togehter boxes
		bool allowCut = true;
		for (int i = 0; i < firstBoxeBase.boxes.Count; i ++)
			{
			Box box = firstBoxeBase.boxes [i];
			Box box2 = null;
			if (sliceDirection == "vertical")
				{
				if (slicePos == "left")
					{
					if (box.transform.localPosition.x >= firstBox.transform.localPosition.x)
						sliceBoxCollection.Add (box);
					}
				if (slicePos == "right")
					{
					if (box.transform.localPosition.x <= firstBox.transform.localPosition.x)
						sliceBoxCollection.Add (box);
					}
				}else
				{
				if (slicePos == "bottom")
					{
					if (box.transform.localPosition.y >= firstBox.transform.localPosition.y)
						sliceBoxCollection.Add (box);
					}
				if (slicePos == "top")
					{
					if (box.transform.localPosition.y <= firstBox.transform.localPosition.y)
						sliceBoxCollection.Add (box);
					}
				}
			
			if (box2 && box.unbreakable && box2.unbreakable && box.uid == box2.uid)
				allowCut = false;
			}
			
		if (allowCut && sliceBoxCollection.Count > 0)
			setSlice (true);
			else setAsUnbreakable ();
		}

	bool getCutEnable ()
		{
		bool enable = false;
		// These locals shadow the fields, which sliceCollection sets only after this check.
		Box firstBox = boxCollection [0];
		Box lastBox = boxCollection [boxCollection.Count - 1];
		Box firstNeighbour = null;
		Box lastNeighbour = null;
		if (sliceDirection == "vertical")
			{
			if (sliceStartPosition == "top")
				{

				firstNeighbour = firstBox.getNeighbor ("top");
				lastNeighbour = lastBox.getNeighbor ("bottom");
				}else if (sliceStartPosition == "bottom")
				{
				firstNeighbour = firstBox.getNeighbor ("bottom");
				lastNeighbour = lastBox.getNeighbor ("top");
				}
			}else if (sliceDirection == "horizontal")
			{
			if (sliceStartPosition == "left")
				{
				firstNeighbour = firstBox.getNeighbor ("left");
				lastNeighbour = lastBox.getNeighbor ("right");
				}else if (sliceStartPosition == "right")
				{
				firstNeighbour = firstBox.getNeighbor ("right");
				lastNeighbour = lastBox.getNeighbor ("left");
				}
			}
		float offset = 0.5f;
		// Both ends must be open, with no neighbour before the first box on the start side and
		// none after the last box. The finger must also reach near the last box. Example: vertical
		// from the top with last box at y = 0 enables at end y = 0.3 (<= 0.5) but not at 0.8.
		if (!firstNeighbour && !lastNeighbour)
			if (sliceDirection == "vertical")
				{
				if (sliceStartPosition == "top" &&  endTouchPos.y <= lastBox.transform.position.y + offset ||
					sliceStartPosition == "bottom" &&  endTouchPos.y >= lastBox.transform.position.y - offset)
					enable = true;
				}else if (sliceDirection == "horizontal")
					{
					if (sliceStartPosition == "left" &&  endTouchPos.x >= lastBox.transform.position.x - offset ||
						sliceStartPosition == "right" &&  endTouchPos.x <= lastBox.transform.position.x + offset)
						enable = true;
					}
			
				
		return enable;
		}
		
	bool getUnbreakable ()
		{
		bool unbreakable = false;
		// Each collected box beside the cut line checks its neighbour across it. Example: vertical
		// "left" with firstBox at x = 2, boxes at x = 2 check left and boxes at x = 1 check right.
		// An unbreakable pair with the same uid blocks the cut.
		for (int i = 0; i < boxCollection.Count; i ++)
			{
			Box box = boxCollection [i];
			Box neighbor = null;
			if (sliceDirection == "vertical")
				{
				if ((slicePos == "left" && box.transform.position.x == firstBox.transform.position.x) ||
					 (slicePos == "right" && box.transform.position.x == firstBox.transform.position.x + 1))
					neighbor = box.getNeighbor ("left");
					
				if ((slicePos == "left" && box.transform.position.x == firstBox.transform.position.x - 1) ||
					 (slicePos == "right" && box.transform.position.x == firstBox.transform.position.x))
					neighbor = box.getNeighbor ("right");
				}else
				{
				if ((slicePos == "top" && box.transform.position.y == firstBox.transform.position.y) ||
					 (slicePos == "bottom" && box.transform.position.y == firstBox.transform.position.y - 1))
					neighbor = box.getNeighbor ("top");
					
				if ((slicePos == "top" && box.transform.position.y == firstBox.transform.position.y + 1) ||
					 (slicePos == "bottom" && box.transform.position.y == firstBox.transform.position.y))
					neighbor = box.getNeighbor ("bottom");
				}
				
			if (neighbor && box.unbreakable && neighbor.unbreakable && box.uid == neighbor.uid)
				unbreakable = true;
				
			}

		return unbreakable;
		}
		
		
	void setSlicePos ()
		{
		if (sliceDirection == "vertical")
			{
			if (lastBox.transform.position.x == firstBox.transform.position.x)
				slicePos = lastBox.cutPosition;
			if (lastBox.transform.position.x < firstBox.transform.position.x)
				slicePos = "left";
			if (lastBox.transform.position.x > firstBox.transform.position.x)
				slicePos = "right";
			} else if (sliceDirection == "horizontal")
			{
			if (lastBox.transform.position.y == firstBox.transform.position.y)
				slicePos = lastBox.cutPosition;
			if (lastBox.transform.position.y < firstBox.transform.position.y)
				slicePos = "bottom";
			if (lastBox.transform.position.y > firstBox.transform.position.y)
				slicePos = "top";
			}
		}
	
	void setSliceDirections (RaycastHit2D hit, Box box)
		{
		// Example: box at (0,0), hit at (-0.5,0.2); 0.5 > 0.2 gives a horizontal slice, starting
		// "left" if the stroke moves right. A tie counts as vertical.
		if (Mathf.Abs (hit.point.x - box.transform.position.x) > Mathf.Abs (hit.point.y - box.transform.position.y))
			{
			sliceDirection = "horizontal";
			if (startTouchPos.x <= endTouchPos.x)
				sliceStartPosition = "left";
				else sliceStartPosition = "right";
			}else 
			{
			sliceDirection = "vertical";
			if (startTouchPos.y >= endTouchPos.y)
				sliceStartPosition = "top";
				else sliceStartPosition = "bottom";
			}
		}
	}
