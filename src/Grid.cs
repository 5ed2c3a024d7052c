/*
 * Builds a fixed 12-column, 14-row board of GridItem cells and tracks which Box pieces of each
 * BoxBase occupy them. While a shape is dragged, searchItems checks it against the other shapes
 * and the screen borders, previews the cells it would fill, and picks a nearby shape it could
 * join. insertBox then either merges that shape into the dragged one or marks the shape's cells as
 * taken through setGridData. Cells and boxes are linked both ways (item.currentBox, box.gridItem)
 * by exact position match, and getBoxesInSky settles floating shapes one at a time through a
 * callback chain. connectableBoxBase, currentBoxBase and lastSelection carry state from one
 * searchItems call to the next insertBox or checkBoxBaseBackup call.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Grid : MonoBehaviour {

	/// <summary>
	/// Every shape registered through addBox; the occupancy scans and collision checks all walk
	/// this list.
	/// </summary>
	public List<BoxBase> boxes;

	public float bottomBorder;
	public float leftBorder;
	public float rightBorder;
	public Vector3 screenSize;

	public bool detectCollision = true;

	public bool insertEnable;

	/// <summary>
	/// All 168 cells in row-major order, so index id is row*12+column and id+12 is the cell
	/// directly below.
	/// </summary>
	public List<GridItem> items;

	public BoxBase boxBaseBackup;
	public BoxBase originBoxBase;

	/// <summary>
	/// Cells the dragged shape would fill in the latest searchItems call; lastSelection points to
	/// the last non-empty preview made from an insertable position.
	/// </summary>
	List<GridItem> previewItems;
	List<GridItem> lastSelection;

	float gridSize;
	int hGridNum;
	int vGridNum;

	/// <summary>
	/// Columns per row, and also the id step between vertically adjacent cells in the landing scan
	/// of searchItems.
	/// </summary>
	int colNum = 12;

	ScreenManager screenManager;

	/// <summary>
	/// Shape the dragged shape would join on insert, chosen by detectNearestBoxBase or taken from
	/// newBoxBase in insertBox.
	/// </summary>
	BoxBase connectableBoxBase;

	public List<BoxBase> sliceBoxeCollction;
	/// <summary>
	/// Floating shapes queued by getBoxesInSky, with skyBoxesCount as the index of the next one
	/// insertSkyBoxes hands out.
	/// </summary>
	List<BoxBase> skyBoxes;
	int skyBoxesCount;

	/// <summary>
	/// Shape passed to the latest searchItems; checkBoxBaseBackup reads it, so searchItems must
	/// have run first.
	/// </summary>
	BoxBase currentBoxBase;

	public virtual void Awake () {
		Application.targetFrameRate = 600;
		// Uses the camera's distance from z 0 as depth, giving the world position of the top-right
		// screen corner, from which renderGrid derives the play borders.
		screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, -Camera.main.transform.position.z));

		screenManager = ScreenManager.GetInstance();
		// boxes and items are created in renderGrid, and addBox and every scan assume they exist.
		renderGrid();
	}
	
	void renderGrid () {
		boxes = new List<BoxBase>();
		items = new List<GridItem>();

		// Cell placement example: id 14 lands in row 1, column 2, at local (-4, -1), since x
		// starts at -6 and steps by 1, and y drops by 1 each time j wraps at colNum; 168 cells
		// give 14 rows.
		int j = 0;
		float negativeWUnits = -6;
		float negativeHUnits = 0;

		for (var i = 0; i < 168; i++) {
			GameObject original = (GameObject)Resources.Load("GridItem", typeof(GameObject));
			GameObject clone = (GameObject)Instantiate(original, Vector3.zero, Quaternion.identity);
			clone.transform.SetParent(transform);
			clone.transform.localPosition = new Vector3(negativeWUnits, negativeHUnits, clone.transform.localPosition.z);

			GridItem gridItem = clone.GetComponent<GridItem>();
			// Rows at y 0 to -7 are sky, the row at y -7 is also flagged ground, the row at y -8
			// is the last line, and from -8 down nothing is sky.
			bool sky = true;
			bool last = false;
			bool ground = false;
			if(negativeHUnits == -7)
				ground = true;
			if(negativeHUnits <= -8){
				sky = false;
				if(negativeHUnits == -8)
					last = true;
			}
			gridItem.init(i, sky, last, ground);
			// Overwritten for each cell, so gridSize ends as the size of the last cell created.
			gridSize = gridItem.size;
			items.Add(gridItem);

			negativeWUnits = negativeWUnits + 1;
			j++;

			if(j == colNum){
				negativeWUnits = -6;
				negativeHUnits = negativeHUnits - 1;
				j = 0;
			}
		}

		// Neighbours are linked only after all 168 cells exist, because getNeighbor searches the
		// full list.
		for(int i = 0; i < items.Count; i++){
			GridItem item = items[i];
			item.setNeighbors(items);
		}

		// Whole cells that fit in screenSize; e.g. screenSize.x 3.2 with gridSize 1 gives hGridNum
		// 3, so leftBorder -3 and rightBorder 3, and screenSize.y 5 gives bottomBorder -5.4.
		hGridNum = (int)(screenSize.x / gridSize);
		vGridNum = (int)(screenSize.y / gridSize);
		
		bottomBorder = -(vGridNum * gridSize) + gridSize / 2 - 0.9f;
		leftBorder = -(hGridNum * gridSize) + gridSize / 2 - 0.5f;
		rightBorder = (hGridNum * gridSize) - gridSize / 2 + 0.5f;
	}

	/// <summary>
	/// Skips duplicates, so a shape registered twice is scanned only once.
	/// </summary>
	public virtual void addBox (BoxBase boxBase){
		if(!boxes.Contains(boxBase))
			boxes.Add(boxBase);
	}

	/// <summary>
	/// Requires a prior searchItems that stored a selection, since lastSelection is null until
	/// then.
	/// </summary>
	public virtual void clearLastSelection () {
		lastSelection.Clear();
	}

	public virtual void setBoxBaseBackup(BoxBase boxBase, BoxBase sliceBoxBase, BoxBase oldBoxBase){

		boxBaseBackup = boxBase;
		originBoxBase = oldBoxBase;

	}

	/// <summary>
	/// Undoes a split: hides and stops every slice piece and the origin shape, reactivates and
	/// re-inits the backup, and only then deletes the slice and origin objects, so the backup is
	/// live before its replacements are removed.
	/// </summary>
	void resetBoxBaseBackup(){
		for(int i = 0; i < sliceBoxeCollction.Count; i++){
			BoxBase sliceBox = sliceBoxeCollction[i];
			sliceBox.gameObject.SetActive(false);
			sliceBox.stopMove ();
		}


		if(originBoxBase){
			originBoxBase.gameObject.SetActive(false);
			originBoxBase.stopMove ();
		}

		if(boxBaseBackup){
			boxBaseBackup.stopMove();
			boxBaseBackup.gameObject.SetActive(true);
			boxBaseBackup.init(true, null, null, 0);
		}

		for(int i = 0; i < sliceBoxeCollction.Count; i++){
			BoxBase sliceBox = sliceBoxeCollction[i];
			sliceBox.deleteItem();
		}

		if(originBoxBase)
			originBoxBase.deleteItem();
			
		boxBaseBackup = null;
	}

	/// <summary>
	/// Restores the backup only when the shape last passed to searchItems can't be inserted where
	/// it is now.
	/// </summary>
	public virtual void checkBoxBaseBackup () {
		if(!checkBoxCollision(currentBoxBase)){
			if(boxBaseBackup)
				resetBoxBaseBackup();
		}
	}

	/// <summary>
	/// Guarded form of deleteBoxBaseBackup, which dereferences boxBaseBackup without a check.
	/// </summary>
	public virtual void deleteOldBoxBaseBackup(){

		if(boxBaseBackup){
			deleteBoxBaseBackup();
		}
	}

	public virtual void deleteBoxBaseBackup(){
		boxBaseBackup.deleteItem();

		boxBaseBackup = null;
		sliceBoxeCollction.Clear();
		originBoxBase = null;
	}

	/// <summary>
	/// newBoxBase, set by the landing scan in searchItems, takes priority over the shape found by
	/// detectNearestBoxBase.
	/// </summary>
	public virtual void insertBox (BoxBase boxBase, bool connectable) {

		if(boxBase.newBoxBase)
			connectableBoxBase = boxBase.newBoxBase;

		// Merge path: the target's boxes move under boxBase's holder and are snapped, the target
		// shape is deleted, and links are rebuilt with setGridItems; otherwise the shape's cells
		// are marked occupied by setGridData.
		if(boxBase.isInit == true && connectableBoxBase != null && connectable != false){
			connectableBoxBase.stopMove();
			boxBase.stopMove();

			for(int i = 0; i < connectableBoxBase.boxes.Count; i++){
				Box connectableBox = connectableBoxBase.boxes[i];
				connectableBox.transform.SetParent(boxBase.boxHolder.transform);
				// Snapping matters because setGridItems and setGridData match cells to boxes by
				// exact position equality.
				connectableBox.roundPosition();
			}

			boxBase.unbreakable = false;

			boxBase.isActive = false;
			boxBase.connecting = true;
			boxBase.setBoxes(false);
			boxBase.hideMarker();
			boxBase.addDust();
			connectableBoxBase.deleteItem();
			SoundEffects.playSound("connect");

			// setGridItems only relinks cells and boxes; unlike setGridData it leaves each cell's
			// enable flag unchanged.
			setGridItems();
			setSliceEdge();

		}else {
			boxBase.connecting = false;
			setGridData();
			boxBase.addDust();
		}
	}

	/// <summary>
	/// Links every cell to any box of any registered shape at exactly its position, active or not;
	/// when several match, the last in list order wins.
	/// </summary>
	public virtual void setGridItems (){
		for(int j = 0; j < items.Count; j++){
			GridItem item = items[j];

			for(int i = 0; i < boxes.Count; i++){
				BoxBase box = boxes[i];

				for(int a = 0; a < box.boxes.Count; a++){
					Box tempBox = box.boxes[a];

					// The Vector2 pos converts to a Vector3 with z 0, so a box only matches when
					// its z is 0 too.
					if(tempBox.transform.position == (Vector3)item.pos){
						item.currentBox = tempBox;
						tempBox.gridItem = item;
					}

				}
			}
		}
	}

	/// <summary>
	/// When GameScreen.isInit is set, each cell is first freed; then cells under boxes of inactive
	/// shapes are marked taken and linked, so without the flag earlier occupancy is kept and only
	/// added to.
	/// </summary>
	public virtual void setGridData () {

		for(int j = 0; j < items.Count; j++){
			GridItem item = items[j];

			if(GameScreen.isInit)
				item.setInactive();

			for(int i = 0; i < boxes.Count; i++){
				BoxBase box = boxes[i];

				if(box.isActive == false){

					for(int a = 0; a < box.boxes.Count; a++){
						Box tempBox = box.boxes[a];

						if(tempBox.transform.position == (Vector3)item.pos){
							item.setUnable();
							item.currentBox = tempBox;
							tempBox.gridItem = item;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The lists are null-checked because previewItems and lastSelection are only created by
	/// searchItems.
	/// </summary>
	public virtual void resetGrid () {

		if(boxes != null)
			boxes.Clear();

		if(previewItems != null)
			previewItems.Clear();

		if(lastSelection != null)
			lastSelection.Clear();

		setGridData();
	}

	/// <summary>
	/// Sorts ascending, so the shape with the smallest groundDistance comes first.
	/// </summary>
	public virtual void SortByGroundDistance(List<BoxBase> boxBaseList){
		boxBaseList.Sort(delegate (BoxBase a, BoxBase b) {
			BoxBase boxBaseA = a as BoxBase;
			BoxBase boxBaseB = b as BoxBase;
			float result_one = boxBaseA.groundDistance;
			float result_two = boxBaseB.groundDistance;
			return result_one.CompareTo(result_two);
		});
	}


	/// <summary>
	/// Collects floating shapes other than the active one, refreshes their groundDistance through
	/// checkGroundPosition before sorting, and starts the insertion chain; with none found,
	/// setSliceEdge is not called.
	/// </summary>
	public virtual void getBoxesInSky (BoxBase activeBox) {

		skyBoxesCount = 0;
		skyBoxes = new List<BoxBase>();

		for(int i = 0; i < boxes.Count; i++){
			BoxBase box = boxes[i];

			if(box != activeBox && box.isInSky == true && box.isOnGround == false){
				box.checkGroundPosition ();
				skyBoxes.Add(box);
			}
		}
		if(skyBoxes.Count > 0){
			SortByGroundDistance(skyBoxes);
			insertSkyBoxes();
		}
	}

	/// <summary>
	/// Each call takes the next queued shape and passes itself as the callback, so the shapes
	/// settle one after another in sorted order; once the queue is used up, slice edges are
	/// refreshed.
	/// </summary>
	public virtual void insertSkyBoxes () {
		if(skyBoxesCount < skyBoxes.Count){
			BoxBase box = skyBoxes[skyBoxesCount];
			skyBoxesCount++;

			box.searchAvailablePosition(new LockPanel.CallbackAdapter(this.insertSkyBoxes));

		}else
			setSliceEdge();
	}

	/// <summary>
	/// Only inactive shapes get their slice edges recomputed.
	/// </summary>
	public virtual void setSliceEdge(){
		for(int i = 0; i < boxes.Count; i++){
			BoxBase box = boxes[i];

			if(box.isActive == false){

				for(int a = 0; a < box.boxes.Count; a++){
					Box tempBox = box.boxes[a];
					tempBox.setSliceEdges();
				}
			}
		}
	}

	/// <summary>
	/// Returns false as soon as any registered shape is falling, any box centre lies inside (edges
	/// included) another shape's box square, or a box is left of leftBorder, right of rightBorder
	/// or below bottomBorder; there is no top limit.
	/// </summary>
	bool checkBoxCollision (BoxBase box) {

		for(int i = 0; i < box.boxes.Count; i++){
			Box tempBox = box.boxes[i];
			for(int j = 0; j < boxes.Count; j++){

				BoxBase tempBoxBase = boxes[j];
				if(tempBoxBase.isFalling == true)
					return false;
			
				if(tempBoxBase != null && box != tempBoxBase){
					for(int a = 0; a < tempBoxBase.boxes.Count;a++){
						Box collisionBox = tempBoxBase.boxes[a];

						float leftLine = collisionBox.transform.position.x - collisionBox.size / 2;
						float rightLine = collisionBox.transform.position.x + collisionBox.size / 2;
						float topLine = collisionBox.transform.position.y + collisionBox.size / 2;
						float bottomLine = collisionBox.transform.position.y - collisionBox.size / 2;

						if(tempBox.gameObject.transform.position.x >= leftLine &&
							tempBox.gameObject.transform.position.x <= rightLine &&
							tempBox.gameObject.transform.position.y <= topLine &&
							tempBox.gameObject.transform.position.y >= bottomLine)
							return false;

					}
				}
			}
			if(tempBox.transform.position.x >= leftBorder &&
				tempBox.transform.position.x <= rightBorder &&
				tempBox.transform.position.y >= bottomBorder){
				continue;

			}else
				return false;

		}
		return true;
	}

	/// <summary>
	/// For each of the four neighbours held by the connectable shape, highlights the facing sides
	/// of both boxes, e.g. a neighbour above gets "bottom" and the dragged box "top".
	/// </summary>
	void setMarker (GridItem item, Box box) {
		
		if(item.neighborTop && item.neighborTop.enable == false &&
			item.neighborTop.currentBox &&
			item.neighborTop.currentBox.boxBase == connectableBoxBase){
			item.neighborTop.currentBox.setHighlight("bottom");
			box.setHighlight("top");
		}

		if(item.neighborBottom && item.neighborBottom.enable == false &&
			item.neighborBottom.currentBox &&
			item.neighborBottom.currentBox.boxBase == connectableBoxBase){
			item.neighborBottom.currentBox.setHighlight("top");
			box.setHighlight("bottom");
		}

		if(item.neighborLeft && item.neighborLeft.enable == false &&
			item.neighborLeft.currentBox &&
			item.neighborLeft.currentBox.boxBase == connectableBoxBase){
			item.neighborLeft.currentBox.setHighlight("right");
			box.setHighlight("left");
		}

		if(item.neighborRight && item.neighborRight.enable == false &&
			item.neighborRight.currentBox &&
			item.neighborRight.currentBox.boxBase == connectableBoxBase){
			item.neighborRight.currentBox.setHighlight("left");
			box.setHighlight("right");
		}
	}

	/// <summary>
	/// A cell is usable when the box centre lies strictly inside its square, the shape has no
	/// raycast hits, the cell is free and insertion is allowed; with pos.x 2 and size 1 the range
	/// is open (1.5, 2.5), so a box at x 2.5 matches no cell.
	/// </summary>
	public virtual bool getItemEnable (BoxBase box, GridItem tempItem, Box tempBox) {
		bool enable = false;
		float item_left = tempItem.pos.x - tempItem.size / 2;
		float item_right = tempItem.pos.x + tempItem.size / 2;
		float item_top = tempItem.pos.y + tempItem.size / 2;
		float item_bottom = tempItem.pos.y - tempItem.size / 2;

		if(tempBox.transform.position.x > item_left &&
			tempBox.transform.position.x < item_right &&
			tempBox.transform.position.y < item_top &&
			tempBox.transform.position.y > item_bottom)
			if(box.raycastResult == null || box.raycastResult.Count <= 0)
				if(tempItem.enable == true && insertEnable)
					enable = true;

		return enable;
	}

	public virtual void searchItems (BoxBase box, Vector3 touchPos, bool moveBox) {
		int i;
		int j;
		bool enable;
		Box tempBox = null;
		GridItem tempItem = null;

		currentBoxBase = box;

		box.newBoxBase = null;

		// insertEnable also gates getItemEnable, so when it is false no cell is previewed and
		// previewItems keeps its previous list.
		insertEnable = checkBoxCollision(box);

		if(insertEnable)
			previewItems = new List<GridItem>();
		else if(lastSelection != null){
			for(i = 0; i < lastSelection.Count; i++){
				GridItem item = lastSelection[i];
				item.setActive();
			}
		}

		for(i = 0; i < boxes.Count; i++){
			BoxBase tempBox1 = boxes[i];
			if(insertEnable)
				tempBox1.hideMarker();
		}

		// The first pass only measures distances to neighbouring shapes and settles
		// connectableBoxBase, so the second pass places markers against the final choice.
		for(i = 0; i < box.boxes.Count; i++){
			tempBox = box.boxes[i];

			for(j = 0; j < items.Count; j++){
				tempItem = items[j];

				enable = getItemEnable(box, tempItem, tempBox);

				if(enable && detectCollision)
					setBoxBaseDistances(tempItem, tempBox, touchPos);
			}
		}

		for(i = 0; i < box.boxes.Count; i++){
			tempBox = box.boxes[i];

			for(j = 0; j < items.Count; j++){
				tempItem = items[j];

				enable = getItemEnable(box, tempItem, tempBox);

				if(enable && detectCollision){
			
					tempItem.currentBox = tempBox;
					tempBox.gridItem = tempItem;
					previewItems.Add(tempItem);

					tempItem.setActive();
					
					if(detectCollision){
						if(connectableBoxBase)
							setMarker(tempItem, tempBox);
							
						if(boxBaseBackup)
							deleteBoxBaseBackup();
					}

				}else if(tempItem.currentBox && tempItem.currentBox == tempBox && insertEnable)
					tempItem.setInactive();
			}
		}

		// The landing scan below runs only when the preview is non-empty and every previewed cell
		// is a sky cell.
		bool isSky = true;
		if(previewItems == null || previewItems.Count <= 0)
			isSky = false;

		if(previewItems != null)
		for(i = 0; i < previewItems.Count; i ++){
			GridItem item = previewItems[i];
			if(!item.isSky)
				isSky = false;
		}

		if(isSky && box){
			float max = 1000;

			if(box.getConnectable() == false){
				for(i = 0; i < previewItems.Count; i ++){
					GridItem item = previewItems[i];
					for(j = 0; j < box.bottomBoxes.Count; j++){
						Box tempBox1 = box.bottomBoxes[j];
						if(item.currentBox == tempBox1){
							bool found = false;
							item.currentBox.tempBottomDistance = -100;
							item.currentBox.detectedBox = null;
							// Looks up to 9 rows below each bottom box via id + colNum*a, e.g.
							// cell 14 with a 2 checks cell 38; the first sky or last-line cell
							// holding a box gives the distance, and max ends as the smallest
							// distance found, with -100 left where nothing was found.
							for(int a = 1; a < 10; a++){
								int id = item.id + (colNum * a);
								if(id < items.Count){
									GridItem nextItem = items[id];
									if(nextItem.isSky || nextItem.lastLine)
										if(found == false && nextItem.currentBox){
											found = true;
											if(a <= max) max = a;
											item.currentBox.tempBottomDistance = a;
											item.currentBox.detectedBox = nextItem.currentBox;
										}
								}
							}
						}
					}
					for(j = 0; j < box.bottomBoxes.Count; j++){
						Box tempBox1 = box.bottomBoxes[j];
						tempBox1.hideMarker();
						if(tempBox1.detectedBox)
							tempBox1.detectedBox.hideMarker();
						// Only bottom boxes at that smallest distance are highlighted, and the box
						// they land on becomes newBoxBase for insertBox; e.g. distances 3 and 5
						// highlight only the box at 3.
						if(tempBox1.tempBottomDistance == max){
							tempBox1.setHighlight("bottom");
							if(tempBox1.detectedBox){
								tempBox1.detectedBox.setHighlight("top");
								box.newBoxBase = tempBox1.detectedBox.boxBase;
							}
						}
					}
				}
			}
		}

		// lastSelection shares the previewItems list object; a later insertable call gives
		// previewItems a new list, leaving this one intact.
		if(insertEnable && previewItems != null && previewItems.Count > 0)
			lastSelection = previewItems;
	}

	/// <summary>
	/// For each occupied neighbour cell, lets its shape update its distances to this box and the
	/// touch point, then reruns nearest-shape detection, so connectableBoxBase reflects the last
	/// box and cell checked.
	/// </summary>
	public virtual void setBoxBaseDistances (GridItem tempItem, Box tempBox, Vector2 touchPos) {
		BoxBase currentBoxBase = null;

		if(tempItem.neighborTop && tempItem.neighborTop.enable == false &&
			tempItem.neighborTop.currentBox){
			currentBoxBase = tempItem.neighborTop.currentBox.boxBase;
			if(currentBoxBase)
				currentBoxBase.setDistances(tempItem.neighborTop.pos, tempBox.transform.position, touchPos);
		}

		if(tempItem.neighborBottom && tempItem.neighborBottom.enable == false &&
			tempItem.neighborBottom.currentBox){
			currentBoxBase = tempItem.neighborBottom.currentBox.boxBase;
			if(currentBoxBase)
				currentBoxBase.setDistances(tempItem.neighborBottom.pos, tempBox.transform.position, touchPos);
		}

		if(tempItem.neighborLeft && tempItem.neighborLeft.enable == false &&
			tempItem.neighborLeft.currentBox){
			currentBoxBase = tempItem.neighborLeft.currentBox.boxBase;
			if(currentBoxBase)
				currentBoxBase.setDistances(tempItem.neighborLeft.pos, tempBox.transform.position, touchPos);
		}

		if(tempItem.neighborRight && tempItem.neighborRight.enable == false &&
			tempItem.neighborRight.currentBox){
			currentBoxBase = tempItem.neighborRight.currentBox.boxBase;
			if(currentBoxBase)
				currentBoxBase.setDistances(tempItem.neighborRight.pos, tempBox.transform.position, touchPos);
		}

		detectNearestBoxBase(tempBox);
	}

	/// <summary>
	/// Picks the other shape with the smallest boxDistance under 100, the later one in boxes on
	/// ties because of &lt;=; if two or more share that distance, the smallest touchDistance wins,
	/// e.g. A and B both at 1 with touch 0.5 and 0.3 give B.
	/// </summary>
	public virtual void detectNearestBoxBase (Box tempBox) {
		connectableBoxBase = null;
		BoxBase temp = null;
		float smallest = 100;
		int i;
		for(i = 0; i < boxes.Count; i++){
			BoxBase boxBase = boxes[i];
			if(tempBox.boxBase != boxBase && boxBase.boxDistance < 100){
				if(boxBase.boxDistance <= smallest){
					smallest = boxBase.boxDistance;
					temp = boxBase;
				}
			}
		}

		List<BoxBase> detect = new List<BoxBase>();
		detect.Clear();

		for(i = 0; i < boxes.Count; i++){
			BoxBase boxBase = boxes[i];
			if(tempBox.boxBase != boxBase && boxBase.boxDistance == smallest && !detect.Contains(boxBase))
				detect.Add(boxBase);
		}

		if(detect.Count >= 2){
			float smallestTouch = 100;
			for(i = 0; i < detect.Count; i++){
				BoxBase boxBase = detect[i];
				if(tempBox.boxBase != boxBase && boxBase.touchDistance <= smallestTouch){
					smallestTouch = boxBase.touchDistance;
					temp = boxBase;
				}
			}
		}

		// A shape is only connectable when its boxDistance is under 2.
		if(temp && smallest < 2)
			connectableBoxBase = temp;
	}
	
}
