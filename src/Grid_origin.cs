/*
 * Keeps a fixed board of grid cells and the box groups (BoxBase) placed on it, and decides where a
 * group being moved may go. Awake builds the cells once. searchItems previews a move: it checks
 * collisions and borders, marks the cells the group would cover and, over sky cells, looks down
 * the column for a box to connect to. insertBox then either merges the group into neighbouring
 * groups or rebuilds cell occupancy through setGridData. lastSelection and previewItems carry the
 * preview between these calls, and the backup fields hold a group that can be restored when no
 * selection remains.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Grid_origin: MonoBehaviour {

	/// <summary>
	/// Every box group known to the board; addBox keeps entries distinct, and both the collision
	/// check and setGridData scan all of them.
	/// </summary>
	public System.Collections.Generic.List<BoxBase> boxes;
	public float bottomBorder;
	public float leftBorder;
	public float rightBorder;
	public Vector3 screenSize;

	/// <summary>
	/// When set, searchItems highlights the facing edges of neighbouring boxes and discards any
	/// pending backup once a cell is previewed.
	/// </summary>
	public bool detectCollision = true;
	/// <summary>
	/// Result of the latest checkBoxCollision run in searchItems; checkBoxBaseBackup restores the
	/// backup only while this is false.
	/// </summary>
	public bool insertEnable;

	/// <summary>
	/// All 168 cells in creation order, so a cell's id equals its index and the cell directly below
	/// sits colNum (12) entries later.
	/// </summary>
	private System.Collections.Generic.List<GridItem> items;

	public BoxBase boxBaseBackup;
	public BoxBase newBoxBase;
	public BoxBase originBoxBase;
	/// <summary>
	/// Cells claimed by the current move; when non-empty it becomes lastSelection, and both names
	/// then refer to the same list.
	/// </summary>
	private System.Collections.Generic.List< GridItem> previewItems;
	/// <summary>
	/// Cells of the last successful preview, which insertBox scans for neighbouring groups.
	/// </summary>
	private System.Collections.Generic.List< GridItem> lastSelection = new System.Collections.Generic.List<GridItem>();

	private float gridSize = 0;
	private int colNum = 12;
	private int hGridNum;
	private int vGridNum;

	private ScreenManager screenManager;

	private BoxBase connectableBoxBase;

	public virtual void  Awake ()
	{
		Application.targetFrameRate = 600;
		// World position of the top-right screen corner, taken at a depth of the camera's negated
		// z; renderGrid derives the border values from it.
		screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, -Camera.main.transform.position.z));
		screenManager = ScreenManager.GetInstance();
		renderGrid();
	}

	/// <summary>
	/// Builds 14 rows of 12 cells from the GridItem prefab, filling each row rightward from local
	/// (-6, 0) and moving down one unit per row, then links neighbours and derives the borders.
	/// </summary>
	private void  renderGrid (){		
		boxes = new System.Collections.Generic.List<BoxBase>();
		items = new System.Collections.Generic.List<GridItem>();
		int j = 0;
		float posX = -6;
		float posY = 0;

		for (var i = 0; i < 14 * 12;i++) {			
			var gridItem = (GameObject) Resources.Load("GridItem", typeof(GameObject));
			var gridItemInstance = (GameObject)Instantiate(gridItem, Vector3.zero, Quaternion.identity);
			gridItemInstance.transform.SetParent(transform);

			Vector3 localPos = gridItemInstance.transform.localPosition;
			localPos.x = posX;
			localPos.y = posY;
			gridItemInstance.transform.localPosition = localPos;
			var newItem = gridItemInstance.GetComponent<GridItem>();
			var enable = true;
			var visible = false;
			var lastLine = false;

			// The row at y = -7 is shown; rows from y = -8 down are disabled, and y = -8 is
			// flagged as the last line. Exact float comparison holds because positions only step
			// by whole units from integers.
			if (posY == -7) {
				visible = true;
			} else if (posY <= -8) {
				enable = false;
				if (posY == -8) {
					lastLine = true;
				}
			}
			newItem.init(i, enable, lastLine, visible);
			// Each cell overwrites this, so gridSize ends as the size of the last cell created.
			gridSize = newItem.size;
			items.Add(newItem);
			posX += 1;
			j++;
			if (j == colNum) {
				posX = -6;
				posY -= 1;
				j = 0;
			}
		}

		GridItem item;
		// Neighbours are linked only after every cell exists, since setNeighbors receives the full
		// list.
		for (var k = 0; k < items.Count; k++) {
			item = items[k];
			item.setNeighbors(items);
		}

		hGridNum = (int)(screenSize.x / gridSize);
		vGridNum = (int)(screenSize.y / gridSize);

		// Example: gridSize 1 and screenSize (3.2, 5.3) give hGridNum 3 and vGridNum 5, so
		// leftBorder -3, rightBorder 3 and bottomBorder -5.4; no top border is computed.
		bottomBorder = -(vGridNum * gridSize) + gridSize / 2 - 0.9f;
		leftBorder = -(hGridNum * gridSize) + gridSize / 2 - 0.5f;
		rightBorder = (hGridNum * gridSize) - gridSize / 2 + 0.5f;
	}

	public virtual void  addBox ( BoxBase boxBase)
	{
		if (!boxes.Contains(boxBase))
			boxes.Add(boxBase);
	}

	public virtual void  clearLastSelection (){
		lastSelection.Clear();
	}

	/// <summary>
	/// Stores the group to restore (boxBase) and the two groups that replaced it;
	/// resetBoxBaseBackup and deleteBoxBaseBackup act on these references.
	/// </summary>
	public virtual void  setBoxBaseBackup ( BoxBase boxBase,  BoxBase sliceBoxBase,  BoxBase oldBoxBase){
		boxBaseBackup = boxBase;
		newBoxBase = sliceBoxBase;
		originBoxBase = oldBoxBase;
	}

	/// <summary>
	/// Hides the two replacing groups, reactivates and re-inits the stored backup, then calls
	/// deleteItem on the replacing groups; only boxBaseBackup is nulled here.
	/// </summary>
	private void  resetBoxBaseBackup (){
		if (newBoxBase)
			newBoxBase.gameObject.SetActive(false);	
		if (originBoxBase)
			originBoxBase.gameObject.SetActive(false);		
			
		if (boxBaseBackup) {
			boxBaseBackup.gameObject.SetActive(true);
			boxBaseBackup.init(true, null, null, 0);
		}

		if (newBoxBase)
			newBoxBase.deleteItem();
		if (originBoxBase)
			originBoxBase.deleteItem();

		boxBaseBackup = null;
	}

	public virtual void  checkBoxBaseBackup (){	
		// if last box selection empty, reset backup to main grid
		if (lastSelection.Count <= 0 && !insertEnable && boxBaseBackup)
			resetBoxBaseBackup();		
	}
	

	/// <summary>
	/// Deletes the backup and forgets all three references; boxBaseBackup must be set, which
	/// searchItems checks before calling.
	/// </summary>
	public virtual void  deleteBoxBaseBackup (){
		boxBaseBackup.deleteItem();
		boxBaseBackup = null;
		newBoxBase = null;
		originBoxBase = null;
	}

	/// <summary>
	/// Resolves a drop. The target is box.newBoxBase when searchItems chose one, otherwise every
	/// distinct other group touching a cell of lastSelection on any of its four sides.
	/// </summary>
	public virtual void  insertBox (BoxBase boxBase)
	{
		var detectedBoxBaseList = new System.Collections.Generic.List<BoxBase>();	
			
		if (boxBase.newBoxBase) { 
			// boxBase from cuttingtool
			detectedBoxBaseList.Add(boxBase.newBoxBase);
		} else {
			for (int k = 0;k < lastSelection.Count; k++) {				
				var grItem = lastSelection[k];
				
				if (grItem.currentBox && grItem.currentBox.boxBase) {
					if (grItem.neighborTop && grItem.neighborTop.currentBox && grItem.neighborTop.currentBox.boxBase && grItem.neighborTop.currentBox.boxBase != grItem.currentBox.boxBase && !detectedBoxBaseList.Contains(grItem.neighborTop.currentBox.boxBase))
						detectedBoxBaseList.Add(grItem.neighborTop.currentBox.boxBase);			
					if (grItem.neighborBottom && grItem.neighborBottom.currentBox && grItem.neighborBottom.currentBox.boxBase && grItem.neighborBottom.currentBox.boxBase != grItem.currentBox.boxBase && !detectedBoxBaseList.Contains(grItem.neighborBottom.currentBox.boxBase))
						detectedBoxBaseList.Add(grItem.neighborBottom.currentBox.boxBase);								
					if (grItem.neighborLeft && grItem.neighborLeft.currentBox && grItem.neighborLeft.currentBox.boxBase && grItem.neighborLeft.currentBox.boxBase != grItem.currentBox.boxBase && !detectedBoxBaseList.Contains(grItem.neighborLeft.currentBox.boxBase))
						detectedBoxBaseList.Add(grItem.neighborLeft.currentBox.boxBase);				
					if (grItem.neighborRight && grItem.neighborRight.currentBox && grItem.neighborRight.currentBox.boxBase && grItem.neighborRight.currentBox.boxBase != grItem.currentBox.boxBase && !detectedBoxBaseList.Contains(grItem.neighborRight.currentBox.boxBase))
						detectedBoxBaseList.Add(grItem.neighborRight.currentBox.boxBase);							
				}
			}
		}

		// Merging needs an initialised group and at least one target; the boxes of the dropped
		// group and of every further target are reparented under the first target's boxHolder and
		// their old groups deleted.
		if (boxBase.isInit && detectedBoxBaseList.Count > 0) {
			// A fresh list is assigned instead of clearing, because lastSelection may be the very
			// list searchItems also holds as previewItems.
			lastSelection = new System.Collections.Generic.List<GridItem>();
			var detectedBoxBase = detectedBoxBaseList[0];

			for (var j = 0;j < boxBase.boxes.Count; j++) {
				var box = boxBase.boxes[j];
				box.transform.SetParent(detectedBoxBase.boxHolder.transform);
			}

			boxBase.deleteItem();

			
			for (var i = 1;i < detectedBoxBaseList.Count; i++) {
				var item = detectedBoxBaseList[i];

				for (var l = 0;l < item.boxes.Count; l++) {
					var box = item.boxes[l];
					box.transform.SetParent(detectedBoxBase.boxHolder.transform);
				}

				item.deleteItem();
			}
			// The merged group is refreshed only after all boxes have moved under it, and is
			// marked breakable.
			detectedBoxBase.unbreakable = false;
			detectedBoxBase.setBoxes(false);
			detectedBoxBase.hideMarker();
			detectedBoxBase.addDust();
			SoundEffects.playSound("connect");
		} else {
			// Without a merge, cell occupancy is rebuilt, which registers the group if it is in
			// boxes and its boxes sit exactly on cell centres.
			setGridData();
			boxBase.addDust();
		}
	}	
	
	/// <summary>
	/// Rebuilds cell occupancy: each cell is reset to inactive when GameScreen.isInit is set, then
	/// claimed by any box whose 2D world position exactly equals the cell's pos. Cost grows with
	/// cells times boxes.
	/// </summary>
	public virtual void  setGridData (){	
		for (int j = 0;j < items.Count; j++) {
			var grItem = items[j];
			if (GameScreen.isInit)
				grItem.setInactive();
			
			for (int k = 0;k < boxes.Count; k++) {
				var boxBase = boxes[k];
				for (var p = 0;p < boxBase.boxes.Count; p++) {
					var box = boxBase.boxes[p];
					if ((Vector2)box.transform.position == grItem.pos) {
						grItem.setUnable();
						grItem.currentBox = box;
						box.gridItem = grItem;					
					}
				}
			}
		}
	}
	
	/// <summary>
	/// With boxes emptied, setGridData claims no cell, so this only resets cells (when
	/// GameScreen.isInit is set) and drops the preview state.
	/// </summary>
	public virtual void  resetGrid (){
		if( boxes != null)
			boxes.Clear();
		if(previewItems != null)
			previewItems.Clear();
		if(lastSelection != null)
			lastSelection.Clear();
		setGridData();
	}

	// check if box inside game area
	private bool  checkBoxCollision ( BoxBase box){
		
		// Returns false as soon as any box of the group has its centre inside or on the edge of a
		// box of another registered group, or lies left of, right of or below the borders; an
		// empty group passes.
		for (var j = 0;j < box.boxes.Count; j++) {
			var tempBox = box.boxes[j];
			for (var k = 0;k < boxes.Count; k++) {
				var boxBase = boxes[k];
				if (boxBase && box != boxBase) {
					for (var p = 0;p < boxBase.boxes.Count; p++) {
						var tempBox2 = boxBase.boxes[p];
						var left = tempBox2.transform.position.x - tempBox2.size / 2;
						var right = tempBox2.transform.position.x + tempBox2.size / 2;
						var top = tempBox2.transform.position.y + tempBox2.size / 2;
						var bottom = tempBox2.transform.position.y - tempBox2.size / 2;
						if (tempBox.gameObject.transform.position.x >= left && tempBox.gameObject.transform.position.x <= right && tempBox.gameObject.transform.position.y <= top && tempBox.gameObject.transform.position.y >= bottom) {
							return false;
						}
					}
				}
			}
			var leftBorder = this.leftBorder; 
			var rightBorder = this.rightBorder;
			if (tempBox.transform.position.x < leftBorder || tempBox.transform.position.x > rightBorder || tempBox.transform.position.y < bottomBorder) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// For each of the four neighbours that is disabled and holds a box, highlights the two facing
	/// edges, e.g. a filled cell above gets its bottom edge lit and tempBox its top edge.
	/// </summary>
	private void setMarker(GridItem tempItem, Box tempBox){
		if (tempItem.neighborTop && !tempItem.neighborTop.enable && tempItem.neighborTop.currentBox) {
			tempItem.neighborTop.currentBox.setHighlight("bottom");
			tempBox.setHighlight("top");
		}
		if(tempItem.neighborBottom && !tempItem.neighborBottom.enable && tempItem.neighborBottom.currentBox){
			tempItem.neighborBottom.currentBox.setHighlight("top");
			tempBox.setHighlight("bottom");
		}
		if(tempItem.neighborLeft && !tempItem.neighborLeft.enable && tempItem.neighborLeft.currentBox){
			tempItem.neighborLeft.currentBox.setHighlight("right");
			tempBox.setHighlight("left");
		}
		if(tempItem.neighborRight && !tempItem.neighborRight.enable && tempItem.neighborRight.currentBox){
			tempItem.neighborRight.currentBox.setHighlight("left");
			tempBox.setHighlight("right");
		}
	}

	/// <summary>
	/// Previews placing box: records whether it fits, marks the cells it covers and may pick a
	/// group to connect to in box.newBoxBase, which is cleared first so an earlier choice does not
	/// carry over.
	/// </summary>
	public virtual void  searchItems (BoxBase box, Vector3 touchPos, bool moveBox)
	{		
		box.newBoxBase = null;

		insertEnable = checkBoxCollision(box);
		GridItem item;
		BoxBase boxBase;

		if (insertEnable) {
			previewItems = new System.Collections.Generic.List<GridItem>();
		}
		else
		{
			// When the group does not fit, no new preview is built and the previous selection is
			// shown active again.
			for (int k = 0;k < lastSelection.Count; k++) {
				item = lastSelection[k];
				item.setActive();
			}
		}

		for (int k = 0;k < boxes.Count; k++) {
			boxBase = boxes[k];
			if (insertEnable)
				boxBase.hideMarker();
		}

		for (int j = 0;j < box.boxes.Count; j++) {
			var tempBox = box.boxes[j];
			
			for (int k = 0;k < items.Count; k++) {
				var tempItem = items[k];
				var left = tempItem.pos.x - tempItem.size / 2;
				var right = tempItem.pos.x + tempItem.size / 2;
				var top = tempItem.pos.y + tempItem.size / 2;
				var bottom = tempItem.pos.y - tempItem.size / 2;
				// Cell bounds are exclusive, so a box centre exactly on a cell edge falls in no
				// cell. A cell still holding this box from an earlier position is cleared.
				if (tempBox.transform.position.x <= left || tempBox.transform.position.x >= right || tempBox.transform.position.y >= top || tempBox.transform.position.y <= bottom) {
					if (tempItem.currentBox && tempItem.currentBox == tempBox && insertEnable)
						tempItem.setInactive();
					continue;
				}

				// A cell is claimed only when the group reported no raycast hits, the cell is
				// enabled (rows above y = -8) and the group fits.
				if ((box.raycastResult == null || box.raycastResult.Count <= 0) && tempItem.enable && insertEnable) {
					tempItem.currentBox = tempBox;
					tempBox.gridItem = tempItem;
					previewItems.Add(tempItem);
					tempItem.setActive();
					if (detectCollision) {
						setMarker(tempItem, tempBox);		
						if (boxBaseBackup)
							deleteBoxBaseBackup();
					}
				}
			}
		}
		// The connection search runs only when the preview is non-empty and every previewed cell
		// is a sky cell.
		var isVisible = true;
		if(previewItems == null || previewItems.Count <= 0)
			isVisible = false;

		if(previewItems != null)
		for (var k = 0;k < previewItems.Count; k++) {
			item = previewItems[k];
			if (!item.isSky)
				isVisible = false;
		}

		// connect boxes
		if (isVisible && box) {
			var distance = 1000;

			// Example: a bottom box in cell 30, with cell 42 empty and cell 54 holding a box, gets
			// distance 2; distance keeps the smallest value found, starting at 1000 so that a miss
			// matches no box.
			if (!box.getConnectable()) {
				for (var i = 0;i < previewItems.Count; i++) {
					var tempItem = previewItems[i];
					for (var j = 0;j < box.bottomBoxes.Count; j++) {
						var tempBottomBox = box.bottomBoxes[j];
						if (tempItem.currentBox == tempBottomBox) {
							var detected = false;
							tempItem.currentBox.tempBottomDistance = -100;
							tempItem.currentBox.detectedBox = null;
							
							// Looks up to 9 cells straight down (id + 12·l), taking the first sky
							// or last-line cell that holds a box.
							for (var l = 1;l < 10; l++) {
								var count = tempItem.id + colNum * l;
								if (count < items.Count) {
									var tempItem2 = items[count];

									if (tempItem2.isSky || tempItem2.lastLine)
									if (!detected) {
										if (tempItem2.currentBox) {
											detected = true;
											if (l <= distance)
												distance = l;
											tempItem.currentBox.tempBottomDistance = l;
											tempItem.currentBox.detectedBox = tempItem2.currentBox;
										}
									}
								}
							}
						}
					}

					// This runs after each previewed cell with the running minimum, so the final
					// pass highlights only bottom boxes at the overall smallest distance and sets
					// newBoxBase from the last such box with a detected box; boxes reset to -100
					// never match.
					for (var m = 0;m < box.bottomBoxes.Count; m++) {
						var tempBox = box.bottomBoxes[m];
						tempBox.hideMarker();
						if (tempBox.detectedBox)
							tempBox.detectedBox.hideMarker();
						if (tempBox.tempBottomDistance == distance) {
							tempBox.setHighlight("bottom");
							if (tempBox.detectedBox) {
								tempBox.detectedBox.setHighlight("top");
								box.newBoxBase = tempBox.detectedBox.boxBase;
							}
						}
					}
				}
			}
		}
		// Only a non-empty preview replaces lastSelection, so a failed or empty move leaves the
		// last valid cells for insertBox.
		if (insertEnable) {
			if(previewItems != null && previewItems.Count > 0)
				lastSelection = previewItems;
		}
	}
}
