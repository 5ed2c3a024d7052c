/*
 * Builds a 12-column board of 168 GridItem cells under this object and tracks which BoxBase pieces
 * occupy it. During a drag, searchItems checks the piece against other pieces and the side and
 * bottom borders. It then marks the cells under the piece as a preview, highlights sides of
 * neighboring pieces and picks a nearby piece to join, kept in connectableBoxBase. On drop,
 * insertBox either merges the piece's boxes into that piece or recomputes cell occupancy through
 * setGridData. A stored backup piece is restored by checkBoxBaseBackup when no preview is held and
 * insertion is off, or discarded once a preview cell is claimed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Grid_New : MonoBehaviour
{
	/// <summary>
	/// Pieces registered through addBox; the collision, marker and nearest-piece searches all
	/// iterate this list.
	/// </summary>
	public  List<BoxBase> boxes;
	/// <summary>
	/// Computed in renderGrid from screenSize and gridSize; checkBoxCollision rejects box centers
	/// left, right or below these borders, with no top limit.
	/// </summary>
	public  float bottomBorder;
	public  float leftBorder;
	public  float rightBorder;
	public  Vector3 screenSize;
	public  bool detectCollision = true;

	public  bool insertEnable;
	/// <summary>
	/// Cells in row-major order, so a cell's index is row * colNum + column; searchItems relies on
	/// this to step straight down by adding colNum.
	/// </summary>
	public  List<GridItem> items;

	/// <summary>
	/// Set together by setBoxBaseBackup: the piece to restore, plus the two pieces hidden and
	/// deleted when it is restored.
	/// </summary>
	public  BoxBase boxBaseBackup;
	public  BoxBase newBoxBase;
	public  BoxBase originBoxBase;

	private List<GridItem> previewItems;
	/// <summary>
	/// After a successful drag step this is the same list object as previewItems, not a copy.
	/// </summary>
	private List<GridItem> lastSelection = new List<GridItem>();

	private float gridSize;
	private int hGridNum;
	private int vGridNum;
	private int colNum = 12;

	private ScreenManager screenManager;
	/// <summary>
	/// Piece the dragged piece may join, set by detectNearestBoxBase and read by setMarker and
	/// insertBox.
	/// </summary>
	private BoxBase connectableBoxBase;

	public virtual void Awake () 
	{
		Application.targetFrameRate = 600;
		// World point of the top-right screen corner at a distance of minus the camera's z; its x
		// and y size the borders.
		screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, -Camera.main.transform.position.z));
		screenManager = ScreenManager.GetInstance();
		this.renderGrid();
	}

	private void  renderGrid ()
	{
		this.boxes = new List<BoxBase>();
		this.items = new List<GridItem>();
		int tempIndex = 0;
		float tempX = -6;
		float tempY = 0;
		// 168 cells at 12 per row give 14 rows, with local y running 0 to -13 and x from -6 to 5.
		for (int i = 0;i < 168; i++)
		{
			GameObject gridItemAsset = (GameObject) Resources.Load("GridItem", typeof(GameObject));
			GameObject gridItem = (GameObject) Instantiate(gridItemAsset, Vector3.zero, Quaternion.identity);
			gridItem.transform.SetParent (transform);
			gridItem.transform.localPosition = new Vector3(tempX, tempY, gridItem.transform.localPosition.z);
			GridItem newItem = gridItem.GetComponent<GridItem>();
			bool enable = true;
			bool isDust = false;
			bool lastLine = false;
			// Row y = -7 is the last playable row; rows from -8 down are disabled, and the first
			// of them, y = -8, is marked as dust.
			if (tempY == -7) lastLine = true;
			if (tempY <= -8)
			{
				enable = false;
				if (tempY == -8) isDust = true;
			}
			newItem.init (i, enable, isDust, lastLine);
			// Each iteration overwrites gridSize, so the borders below use the last cell's size.
			this.gridSize = newItem.size;
			this.items.Add(newItem);
			tempX += 1;
			tempIndex++;
			if (tempIndex == this.colNum)
			{
				tempX = -6;
				tempY -= 1;
				tempIndex = 0;
			}
		}
		// Neighbors are linked only after every cell exists, since setNeighbors receives the full
		// list.
		for (int i = 0; i < this.items.Count; i++) 
		{
			GridItem gridItem = this.items[i];
			gridItem.setNeighbors (this.items);
		}
		this.hGridNum = (int)( this.screenSize.x / this.gridSize );
		this.vGridNum = (int)( this.screenSize.y / this.gridSize );
		// Example: screenSize (6, 10) with gridSize 1 gives hGridNum 6 and vGridNum 10, so
		// leftBorder -6, rightBorder 6 and bottomBorder -10 + 0.5 - 0.9 = -10.4.
		this.bottomBorder = -( this.vGridNum * this.gridSize ) + ( this.gridSize / 2 ) - 0.9f;
		this.leftBorder = -( this.hGridNum * this.gridSize ) + ( this.gridSize / 2 ) - 0.5f;
		this.rightBorder = ( this.hGridNum * this.gridSize ) - ( this.gridSize / 2 ) + 0.5f;
	}

	public virtual void addBox ( BoxBase boxBase )
	{
		if (!boxes.Contains(boxBase)) boxes.Add( boxBase );
	}

	public virtual void clearLastSelection ()
	{
		lastSelection.Clear();
	}

	public virtual void setBoxBaseBackup(BoxBase boxBase, BoxBase sliceBoxBase, BoxBase oldBoxBase)
	{
		this.boxBaseBackup = boxBase;
		this.newBoxBase = sliceBoxBase;
		this.originBoxBase = oldBoxBase;
	}

	/// <summary>
	/// Hides the two replacement pieces, reactivates and reinitializes the backup, then deletes the
	/// replacements; newBoxBase and originBoxBase stay assigned.
	/// </summary>
	private void resetBoxBaseBackup ()
	{
		if (newBoxBase)
        {
			newBoxBase.gameObject.SetActive(false);
        }
		if (originBoxBase)
		{
			originBoxBase.gameObject.SetActive(false);
		}
		if (boxBaseBackup)
		{
			boxBaseBackup.gameObject.SetActive(true);
			boxBaseBackup.init(true, null, null, 0);
		}
		if (newBoxBase)
		{
			newBoxBase.deleteItem();
		}
		if (originBoxBase)
		{ 
			originBoxBase.deleteItem();
		}
		this.boxBaseBackup = null;
	}

	public virtual void checkBoxBaseBackup ()
	{
		// Restores only when the last drag kept no preview cells and the current position does not
		// allow insertion.
		if (lastSelection.Count <= 0 && !insertEnable)
        {
			if (boxBaseBackup) resetBoxBaseBackup();
        }
	}

	/// <summary>
	/// Requires boxBaseBackup to be set; searchItems checks that before calling.
	/// </summary>
	public virtual void deleteBoxBaseBackup ()
	{
		this.boxBaseBackup.deleteItem();
		this.boxBaseBackup = null;
		this.newBoxBase = null;
		this.originBoxBase = null;
	}

	public virtual void insertBox (BoxBase boxBase)
	{
		List<BoxBase> slicedBoxBases = new List<BoxBase>();
		if (boxBase.newBoxBase) slicedBoxBases.Add(boxBase.newBoxBase);
		// Merge path: the dropped piece's boxes move under the target's boxHolder, the dropped
		// piece is deleted, and the target refreshes its boxes, markers and dust. Otherwise the
		// piece stays separate and cell occupancy is recomputed.
		if (boxBase.isInit && connectableBoxBase)
		{
			for (int i = 0; i < boxBase.boxes.Count; i++) 
			{
				Box box = boxBase.boxes[i];
				box.transform.SetParent(connectableBoxBase.boxHolder.transform);
			}
			boxBase.deleteItem ();
			connectableBoxBase.unbreakable = false;
			connectableBoxBase.setBoxes (false);
			connectableBoxBase.hideMarker();
			connectableBoxBase.addDust();
			SoundEffects.playSound("connect");
		}
		else
        {
			setGridData();
			boxBase.addDust();
		}

	}

	/// <summary>
	/// A cell is marked unable and linked to a box in both directions when the box's world position
	/// equals the cell position; Unity's Vector3 equality tolerates tiny float differences. Cells
	/// without a match keep their state unless GameScreen.isInit cleared them first.
	/// </summary>
	public virtual void setGridData ()
	{
		for (int i = 0; i < this.items.Count; i++)
		{
			GridItem item = this.items[i];
			if (GameScreen.isInit) item.setInactive ();
			for (int j = 0; j < this.boxes.Count; j++)
			{
				BoxBase boxBase = this.boxes[j];
				for (int k = 0; k < boxBase.boxes.Count; k++)
				{
					Box box = boxBase.boxes[k];
					if (box.transform.position == (Vector3)item.pos)
					{
						item.setUnable ();
						item.currentBox = box;
						box.gridItem = item;
					}
				}
			}
		}
	}

	public virtual void resetGrid()
	{
		if (this.boxes != null) this.boxes.Clear();
		if (this.previewItems != null) this.previewItems.Clear();
		if (this.lastSelection != null) this.lastSelection.Clear();
		// With boxes cleared, setGridData marks no cell occupied and only resets cells when
		// GameScreen.isInit is set.
		this.setGridData ();
	}

	/// <summary>
	/// Returns false if any box center of the piece lies inside or on the edge of a box of another
	/// registered piece, or outside the left, right or bottom border; true otherwise.
	/// </summary>
	private bool checkBoxCollision(BoxBase box)
	{
		for (int i = 0; i < box.boxes.Count; i++) 
		{
			Box b = box.boxes[i];
			for (int j = 0; j < boxes.Count; j++) 
			{
				BoxBase boxBase = boxes[j];
				if (boxBase && box != boxBase)
				{
					for (int k = 0; k < boxBase.boxes.Count; k++) 
					{   
						Box box2 = boxBase.boxes[k];
						var boxLeft = box2.transform.position.x - box2.size / 2;
						var boxRight = box2.transform.position.x + box2.size / 2;
						var boxTop = box2.transform.position.y + box2.size / 2;
						var boxBottom = box2.transform.position.y - box2.size / 2; 
						if (b.gameObject.transform.position.x >= boxLeft && b.gameObject.transform.position.x <= boxRight && b.gameObject.transform.position.y <= boxTop && b.gameObject.transform.position.y >= boxBottom)
						{
							return false;
						}
					}
				}
			}
			// The empty branch does nothing; only the else matters, rejecting centers outside the
			// borders.
			if (b.transform.position.x >= this.leftBorder && b.transform.position.x <= this.rightBorder && b.transform.position.y >= this.bottomBorder )
			{
			}
			else
			{
				return false;
			}
		}
		return true;
	}

    private void  setMarker ( GridItem tempItem, Box tempBox, Vector2 touchPos ){
		// Runs first so connectableBoxBase is current below. Each occupied neighbor highlights its
		// side facing the cell; the dragged box lights its matching side only when that neighbor
		// belongs to the connectable piece.
		setConnectableBoxBase(tempItem, tempBox, touchPos);

		if (tempItem.neighborTop != null && !tempItem.neighborTop.enable && tempItem.neighborTop.currentBox != null) 
		{
			tempItem.neighborTop.currentBox.setHighlight("bottom");
			if (tempItem.neighborTop.currentBox.boxBase == connectableBoxBase) tempBox.setHighlight("top");
		}
		if (tempItem.neighborBottom != null && !tempItem.neighborBottom.enable && tempItem.neighborBottom.currentBox != null) 
		{
			tempItem.neighborBottom.currentBox.setHighlight("top");
			if (tempItem.neighborBottom.currentBox.boxBase == connectableBoxBase) tempBox.setHighlight("bottom");
		}
		if (tempItem.neighborLeft != null && !tempItem.neighborLeft.enable && tempItem.neighborLeft.currentBox != null) 
		{
			tempItem.neighborLeft.currentBox.setHighlight("right");
			if (tempItem.neighborLeft.currentBox.boxBase == connectableBoxBase) tempBox.setHighlight("left");
		}
		if (tempItem.neighborRight != null && !tempItem.neighborRight.enable && tempItem.neighborRight.currentBox != null) 
		{
			tempItem.neighborRight.currentBox.setHighlight("left");
			if (tempItem.neighborRight.currentBox.boxBase == connectableBoxBase) tempBox.setHighlight("right");
		}
	}

	/// <summary>
	/// Neighbors are checked top, bottom, left, right, and each occupied one overwrites the last,
	/// so right wins over left, left over bottom, bottom over top. The local connectableBoxBase
	/// hides the field; the field is set afterwards by detectNearestBoxBase.
	/// </summary>
	public virtual void setConnectableBoxBase(GridItem tempItem, Box tempBox, Vector2 touchPos)
	{
		float boxDistance = 0;
		float touchDistance = 0;
		BoxBase connectableBoxBase = null;
		if (tempItem.neighborTop != null && !tempItem.neighborTop.enable && tempItem.neighborTop.currentBox != null) 
		{
			boxDistance = Vector3.Distance(tempItem.neighborTop.pos, tempBox.transform.position);
			touchDistance = Vector3.Distance(tempItem.neighborTop.pos, touchPos);
			connectableBoxBase = tempItem.neighborTop.currentBox.boxBase;
		}
		if (tempItem.neighborBottom != null && !tempItem.neighborBottom.enable && tempItem.neighborBottom.currentBox != null) 
		{
			boxDistance = Vector3.Distance(tempItem.neighborBottom.pos, tempBox.transform.position);
			touchDistance = Vector3.Distance(tempItem.neighborBottom.pos, touchPos);
			connectableBoxBase = tempItem.neighborBottom.currentBox.boxBase;
		}
		if (tempItem.neighborLeft != null && !tempItem.neighborLeft.enable && tempItem.neighborLeft.currentBox != null) 
		{
			boxDistance = Vector3.Distance(tempItem.neighborLeft.pos, tempBox.transform.position);
			touchDistance = Vector3.Distance(tempItem.neighborLeft.pos, touchPos);
			connectableBoxBase = tempItem.neighborLeft.currentBox.boxBase;
		}
		if (tempItem.neighborRight != null && !tempItem.neighborRight.enable && tempItem.neighborRight.currentBox != null) 
		{
			boxDistance = Vector3.Distance(tempItem.neighborRight.pos, tempBox.transform.position);
			touchDistance = Vector3.Distance(tempItem.neighborRight.pos, touchPos);
			connectableBoxBase = tempItem.neighborRight.currentBox.boxBase;
		}
		if (connectableBoxBase)
		{
			connectableBoxBase.boxDistance = boxDistance;
			connectableBoxBase.touchDistance = touchDistance;
		}
		this.detectNearestBoxBase(tempBox);
	}

	/// <summary>
	/// Picks the piece, other than the dragged box's own, with the smallest boxDistance under 100;
	/// with &lt;= a later piece wins an exact tie. If two or more share that distance, the smallest
	/// touchDistance decides: boxDistance 1 and 1 with touchDistance 0.7 and 1.3 picks the first at
	/// 0.7. The winner is kept only if that final distance is under 2.
	/// </summary>
	public virtual void detectNearestBoxBase (Box tempBox)
	{
        this.connectableBoxBase = null;
		BoxBase detectedBoxBase = null;
		float tempDistance = 100;
		for (int j = 0; j < boxes.Count; j++)
		{
			BoxBase boxBase = boxes[j];
			if (tempBox.boxBase != boxBase)
			{
				if (boxBase.boxDistance < 100 )
				{
					if (boxBase.boxDistance <= tempDistance)
					{
						tempDistance = boxBase.boxDistance;
						detectedBoxBase = boxBase;
					}
				}
			}
		}
		List<BoxBase> duplicatedBoxBase = new List<BoxBase>();
		for (int j = 0; j < boxes.Count; j++)
		{
			BoxBase boxBase = boxes[j];
			if (tempBox.boxBase != boxBase)
			{
				if (boxBase.boxDistance == tempDistance)
				{
					duplicatedBoxBase.Add(boxBase);
				}
			}
		}

		if (duplicatedBoxBase.Count >= 2)
		{
			tempDistance = 100;
			for (int k = 0; k < duplicatedBoxBase.Count; k++) 
			{
				BoxBase boxBase = duplicatedBoxBase[k];			
				if (boxBase.touchDistance <= tempDistance)
				{
					tempDistance = boxBase.touchDistance;
					detectedBoxBase = boxBase;
				}
			}
		}
		if (detectedBoxBase && tempDistance < 2)
		{
			connectableBoxBase = detectedBoxBase;
		}
		// Every piece other than the target and the dragged piece loses its markers.
		for (int j = 0; j < boxes.Count; j++)
		{
			BoxBase boxBase = boxes[j];
			if (boxBase != connectableBoxBase && boxBase != tempBox.boxBase) boxBase.hideMarker();
		}
	}

	/// <summary>
	/// Runs per drag step. On a collision or border crossing, insertion is off, earlier preview
	/// cells are reactivated and previewItems keeps its old list; otherwise a fresh preview list is
	/// built.
	/// </summary>
	public virtual void searchItems (BoxBase box, Vector3 touchPos, bool moveBox) 
	{
		box.newBoxBase = null;
		this.insertEnable = this.checkBoxCollision(box);
		if (this.insertEnable) this.previewItems = new List<GridItem>();
		else
		{
			for (int i = 0; i < this.lastSelection.Count; i++)
			{
				GridItem item = this.lastSelection[i];
				item.setActive();
			}
		}
		for (int i = 0; i < boxes.Count; i++)
		{
			BoxBase boxBase = boxes[i];
			if (this.insertEnable) boxBase.hideMarker();
		}
        for (int i = 0; i < box.boxes.Count; i++)
		{
			Box b = box.boxes[i];
			for (int j = 0; j < this.items.Count; j++)
			{
				GridItem item = this.items[j];
				var boxLeft = item.pos.x - item.size / 2;
				var boxRight = item.pos.x + item.size / 2;
				var boxTop = item.pos.y + item.size / 2;
				var boxBottom = item.pos.y - item.size / 2;
				// Strict comparisons: a box center exactly on a cell edge matches no cell.
				if (b.transform.position.x > boxLeft && b.transform.position.x < boxRight && b.transform.position.y < boxTop && b.transform.position.y > boxBottom)
				{
					// A box claims a cell only when its raycastResult is null or empty.
					if (box.raycastResult == null || box.raycastResult.Count <= 0)
                    {
						if (item.enable && this.insertEnable)
						{
							item.currentBox = b;
							b.gridItem = item;
							this.previewItems.Add( item );
							item.setActive();
							if (this.detectCollision)
							{
								this.setMarker( item, b, touchPos );
								if (boxBaseBackup)
									deleteBoxBaseBackup();
							}
						}
					}
				}
				else
				{
					// A cell this box held on an earlier step but has now left is cleared.
					if (item.currentBox != null && item.currentBox == b)
					{
						if (this.insertEnable)
							item.setInactive();
					}
				}
			}
		}

		// isArrival holds only when preview cells exist and every one is isSky.
		bool isArrival = true;
		if (this.previewItems == null || this.previewItems.Count <= 0)
			isArrival = false;
		if (this.previewItems != null)
		for (int i = 0; i < this.previewItems.Count; i++) 
		{
			GridItem item = this.previewItems[i];
			if (item.isSky == false) isArrival = false;
		}
		if (isArrival && box)
			{
				float temp = 1000;
				if (!box.getConnectable())
				{
					for (int i = 0; i < this.previewItems.Count; i++)
						{
						GridItem item = this.previewItems[i];
						for (int j = 0; j < box.bottomBoxes.Count; j++)
							{
							Box b = box.bottomBoxes[j];
							if (item.currentBox == b)
                            {
								bool isSet = false;
								item.currentBox.tempBottomDistance = -100;
								item.currentBox.detectedBox = null;
								// Scans up to 9 rows straight down; cell id 5 with l = 3 checks
								// index 5 + 12 * 3 = 41. The first isSky or lastLine cell holding
								// a box sets the distance and detectedBox, and temp keeps the
								// smallest distance across bottom boxes.
								for (int l = 1; l < 10; l++)
                                {
									int index = item.id + this.colNum * l;
									if (index < items.Count)
                                    {
										GridItem detectingItem = items[index];
										if (detectingItem.isSky || detectingItem.lastLine)
										{
											if (!isSet && detectingItem.currentBox)
											{
												isSet = true;
												if (l <= temp) temp = l;
												item.currentBox.tempBottomDistance = l;
												item.currentBox.detectedBox = detectingItem.currentBox;
											}
										}
									}
								}
							}
						}
						// Only bottom boxes at the smallest distance are highlighted; unmatched
						// ones keep -100 and never equal temp. newBoxBase takes the piece of the
						// last such box.
						for (int j = 0; j < box.bottomBoxes.Count; j++)
							{
							Box b = box.bottomBoxes[j];
							b.hideMarker();
							if (b.detectedBox) b.detectedBox.hideMarker();
							if (b.tempBottomDistance == temp)
                            {
								b.setHighlight("bottom");
								if (b.detectedBox) 
								{
									b.detectedBox.setHighlight("top");
									box.newBoxBase = b.detectedBox.boxBase;
								}
							}
						}
					}
				}
			}

		// Only a step with insertion enabled and at least one preview cell replaces lastSelection.
		if (this.insertEnable && this.previewItems != null && this.previewItems.Count > 0)
		{
			this.lastSelection = this.previewItems;
		}
	}

}
