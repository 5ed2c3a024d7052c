/*
 * Lays out a 12-column grid of 168 cells from a "GridItem" prefab, keeps the list of placed pieces
 * (each a BoxBase holding Box parts) and decides, while a piece is dragged, which cells it would
 * fill and which piece it may join. searchItems is the per-move entry: checkBoxCollision sets
 * insertEnable, getItemEnable matches each Box to the cell it sits inside, setBoxBaseDistances and
 * detectNearestBoxBase choose connectableBoxBase, and a downward scan may choose the piece's
 * newBoxBase. insertBox then merges into newBoxBase or rebuilds occupancy through setGridData.
 * previewItems, lastSelection, insertEnable and the three backup fields carry state from one call
 * to the next.
 */
using System;
using Boo.Lang.Runtime;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime;
using System.Security;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
[Serializable]
public class Grid_01 : MonoBehaviour
{
	/// <summary>
	/// Every placed piece; addBox keeps it free of duplicates, and the collision, occupancy and
	/// nearest-piece searches all walk it.
	/// </summary>
	public List<BoxBase> boxes;

	/// <summary>
	/// World-space limits a dragged Box may not cross, computed once in renderGrid from the screen
	/// size.
	/// </summary>
	public float bottomBorder;

	public float leftBorder;

	public float rightBorder;

	/// <summary>
	/// World position of the screen's top-right corner, set in Awake; renderGrid uses its x and y
	/// to count whole cells across and down.
	/// </summary>
	public Vector3 screenSize;

	public bool detectCollision = true;

	/// <summary>
	/// Result of the last checkBoxCollision in searchItems; getItemEnable refuses every cell while
	/// it is false, and checkBoxBaseBackup reads it after the drag.
	/// </summary>
	public bool insertEnable;

	private List<GridItem> items;

	public BoxBase boxBaseBackup;

	public BoxBase newBoxBase;

	public BoxBase originBoxBase;

	/// <summary>
	/// Cells claimed by the dragged piece in the current searchItems call; replaced with a new list
	/// only when insertion is allowed.
	/// </summary>
	private List<GridItem> previewItems;

	/// <summary>
	/// Last non-empty preview selection, held as the same list object as that previewItems rather
	/// than a copy; clearLastSelection requires it to have been assigned already.
	/// </summary>
	private List<GridItem> lastSelection;

	private float gridSize;

	private int hGridNum;

	private int vGridNum;

	private int colNum = 12;

	private ScreenManager screenManager;

	/// <summary>
	/// Piece chosen by detectNearestBoxBase as the join target, or null; setMarker highlights only
	/// its boxes.
	/// </summary>
	private BoxBase connectableBoxBase;

	public virtual void Awake()
	{
		Application.targetFrameRate = 600;
		// The z argument is a distance from the camera, so using the negated camera z places the
		// corner on the z = 0 plane for a camera at negative z looking along +z.
		screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, -Camera.main.transform.position.z));
		screenManager = ScreenManager.GetInstance();
		// renderGrid reads screenSize, so it must run after the line above.
		renderGrid();
	}

	/// <summary>
	/// Cell ids run row by row as row * 12 + column, so the cell straight below id n is n + 12; x
	/// goes from -6 to 5 and y from 0 down to -13 across 14 rows.
	/// </summary>
	private void renderGrid()
	{
		boxes = new List<BoxBase>();
		items = new List<GridItem>();
		int column = 0;
		float cellX = -6;
		float cellY = 0;
		for (int i = 0; i < 168; i++)
		{
			GameObject original = (GameObject)Resources.Load("GridItem", typeof(GameObject));
			GameObject clone = (GameObject)Instantiate(original, Vector3.zero, Quaternion.identity);
			clone.transform.SetParent(transform);
			clone.transform.localPosition = new Vector3(cellX, cellY, clone.transform.localPosition.z);
			GridItem gridItem = clone.GetComponent<GridItem>();
			bool enable = true;
			bool lastLine = false;
			bool firstLine = false;
			// Row y = -7 (ids 84 to 95) is flagged lastLine; rows y = -8 and below (ids 96 to 167)
			// are disabled, and of those row y = -8 (ids 96 to 107) is flagged firstLine.
			if (cellY == -7f)
			{
				lastLine = true;
			}
			if (cellY <= -8f)
			{
				enable = false;
				if (cellY == -8f)
				{
					firstLine = true;
				}
			}
			gridItem.init(i, enable, firstLine, lastLine);
			// gridSize ends as the size reported by the last cell created.
			gridSize = gridItem.size;
			items.Add(gridItem);
			cellX += 1f;
			column++;
			if (column == colNum)
			{
				cellX = -6;
				cellY--;
				column = 0;
			}
		}
		// Neighbors are linked only after all 168 cells exist, since setNeighbors receives the
		// complete list.
		for (int j = 0; j < items.Count; j++)
		{
			GridItem item = items[j];
			item.setNeighbors(items);
		}
		// Whole cells per axis, truncated. Example: screenSize 5.6 by 10.3 with gridSize 1 gives
		// hGridNum 5 and vGridNum 10, so leftBorder -5, rightBorder 5 and bottomBorder -10.4.
		hGridNum = (int)(screenSize.x / gridSize);
		vGridNum = (int)(screenSize.y / gridSize);
		bottomBorder = -(vGridNum * gridSize) + gridSize / 2f - 0.9f;
		leftBorder = -(hGridNum * gridSize) + gridSize / 2f - 0.5f;
		rightBorder = hGridNum * gridSize - gridSize / 2f + 0.5f;
	}

	/// <summary>
	/// A piece added twice is still visited once in every loop over boxes.
	/// </summary>
	public virtual void addBox(BoxBase boxBase)
	{
		if (!boxes.Contains(boxBase))
		{
			boxes.Add(boxBase);
		}
	}

	public virtual void clearLastSelection()
	{
		lastSelection.Clear();
	}

	/// <summary>
	/// Remembers a piece and the two pieces derived from it, so resetBoxBaseBackup can bring the
	/// first back or deleteBoxBaseBackup can drop it.
	/// </summary>
	public virtual void setBoxBaseBackup(BoxBase boxBase, BoxBase sliceBoxBase, BoxBase oldBoxBase)
	{
		boxBaseBackup = boxBase;
		newBoxBase = sliceBoxBase;
		originBoxBase = oldBoxBase;
	}

	/// <summary>
	/// Hides both derived pieces and shows and re-inits the backup before deleting the derived
	/// ones. Only boxBaseBackup is cleared; newBoxBase and originBoxBase keep their references.
	/// </summary>
	private void resetBoxBaseBackup()
	{
		if (newBoxBase != null)
		{
			newBoxBase.gameObject.SetActive(false);
		}
		if (originBoxBase != null)
		{
			originBoxBase.gameObject.SetActive(false);
		}
		if (boxBaseBackup != null)
		{
			boxBaseBackup.gameObject.SetActive(true);
			boxBaseBackup.init(true, null, null, 0f);
		}
		if (newBoxBase != null)
		{
			newBoxBase.deleteItem();
		}
		if (originBoxBase != null)
		{
			originBoxBase.deleteItem();
		}
		boxBaseBackup = null;
	}

	public virtual void checkBoxBaseBackup()
	{
		// Restores only when the last selection exists but is empty, insertion is not allowed and
		// a backup exists; a null lastSelection skips the restore.
		if (lastSelection != null && lastSelection.Count <= 0 && !insertEnable && boxBaseBackup != null)
		{
			resetBoxBaseBackup();
		}
	}

	/// <summary>
	/// Requires boxBaseBackup to be set; searchItems calls it only after checking that.
	/// </summary>
	public virtual void deleteBoxBaseBackup()
	{
		boxBaseBackup.deleteItem();
		boxBaseBackup = null;
		newBoxBase = null;
		originBoxBase = null;
	}

	/// <summary>
	/// If the piece finished init and searchItems found a newBoxBase under it, its Box parts move
	/// into that piece; otherwise occupancy is rebuilt from positions.
	/// </summary>
	public virtual void insertBox(BoxBase boxBase)
	{
		if (connectableBoxBase != null)
		{
			print("Add " + connectableBoxBase.name);
		}
		if (boxBase.newBoxBase != null)
		{
			print("falling " + boxBase.newBoxBase.name);
		}
		// Holds at most newBoxBase, so list[0] is the merge target whenever the branch runs.
		List<BoxBase> list = new List<BoxBase>();
		if (boxBase.newBoxBase != null)
		{
			list.Add(boxBase.newBoxBase);
		}
		if (boxBase.isInit && list.Count > 0)
		{
			// A fresh empty selection lets a later checkBoxBaseBackup see Count 0.
			lastSelection = new List<GridItem>();
			BoxBase target = list[0];
			// Boxes are moved under target.boxHolder before the dragged piece is deleted, so they
			// end up under the target.
			for (int i = 0; i < boxBase.boxes.Count; i++)
			{
				Box box = boxBase.boxes[i];
				box.transform.SetParent(target.boxHolder.transform);
			}
			boxBase.deleteItem();
			for (int j = 1; j < list.Count; j++)
			{
				BoxBase merged = list[j];
				for (int k = 0; k < merged.boxes.Count; k++)
				{
					Box box = merged.boxes[k];
					box.transform.SetParent(target.boxHolder.transform);
				}
				merged.deleteItem();
			}
			target.unbreakable = false;
			target.setBoxes(false);
			target.hideMarker();
			target.addDust();
			SoundEffects.playSound("connect");
		}
		else
		{
			setGridData();
			boxBase.addDust();
		}
	}

	/// <summary>
	/// A cell becomes unable and is linked both ways with any Box whose world position equals the
	/// cell's pos. Unity's Vector3 == allows only a tolerance of about 1e-5, so only boxes snapped
	/// onto a cell's pos are recorded. Cost is cells times all boxes.
	/// </summary>
	public virtual void setGridData()
	{
		for (int i = 0; i < items.Count; i++)
		{
			GridItem gridItem = items[i];
			// When GameScreen.isInit is set every cell is first reset with setInactive; otherwise
			// earlier states stay and matches only add to them.
			if (GameScreen.isInit)
			{
				gridItem.setInactive();
			}
			for (int j = 0; j < boxes.Count; j++)
			{
				BoxBase boxBase = boxes[j];
				for (int k = 0; k < boxBase.boxes.Count; k++)
				{
					Box box = boxBase.boxes[k];
					if (box.transform.position == (Vector3)gridItem.pos)
					{
						gridItem.setUnable();
						gridItem.currentBox = box;
						box.gridItem = gridItem;
					}
				}
			}
		}
	}

	/// <summary>
	/// With boxes emptied first, setGridData finds no Box, so this call marks no cell unable.
	/// </summary>
	public virtual void resetGrid()
	{
		if (boxes != null)
		{
			boxes.Clear();
		}
		if (previewItems != null)
		{
			previewItems.Clear();
		}
		if (lastSelection != null)
		{
			lastSelection.Clear();
		}
		setGridData();
	}

	/// <summary>
	/// Returns false if any Box of the moved piece touches or lies inside another piece's Box, or
	/// leaves the left, right or bottom border; there is no top border. Edges count: a placed Box
	/// at x = 2 with size 1 spans 1.5 to 2.5, so a moved Box at x = 2.5 with the same y collides.
	/// </summary>
	private bool checkBoxCollision(BoxBase box)
	{
		for (int i = 0; i < box.boxes.Count; i++)
		{
			Box movedBox = box.boxes[i];
			for (int j = 0; j < boxes.Count; j++)
			{
				BoxBase boxBase = boxes[j];
				// The moved piece is skipped so its own boxes never collide with themselves.
				if (boxBase != null && box != boxBase)
				{
					for (int k = 0; k < boxBase.boxes.Count; k++)
					{
						Box placedBox = boxBase.boxes[k];
						float left = placedBox.transform.position.x - placedBox.size / 2f;
						float right = placedBox.transform.position.x + placedBox.size / 2f;
						float top = placedBox.transform.position.y + placedBox.size / 2f;
						float bottom = placedBox.transform.position.y - placedBox.size / 2f;
						if (!(movedBox.gameObject.transform.position.x < left) && !(movedBox.gameObject.transform.position.x > right) && !(movedBox.gameObject.transform.position.y > top) && !(movedBox.gameObject.transform.position.y < bottom))
						{
							return false;
						}
					}
				}
			}
			if (!(movedBox.transform.position.x < leftBorder) && !(movedBox.transform.position.x > rightBorder) && !(movedBox.transform.position.y < bottomBorder))
			{
				continue;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// For each side whose neighbor cell is disabled and holds a Box of connectableBoxBase, the
	/// facing edges of both boxes are highlighted, e.g. a top neighbor gets "bottom" and tempBox
	/// gets "top".
	/// </summary>
	private void setMarker(GridItem tempItem, Box tempBox)
	{
		if (tempItem.neighborTop != null && !tempItem.neighborTop.enable && tempItem.neighborTop.currentBox != null && tempItem.neighborTop.currentBox.boxBase == connectableBoxBase)
		{
			tempItem.neighborTop.currentBox.setHighlight("bottom");
			tempBox.setHighlight("top");
		}
		if (tempItem.neighborBottom != null && !tempItem.neighborBottom.enable && tempItem.neighborBottom.currentBox != null && tempItem.neighborBottom.currentBox.boxBase == connectableBoxBase)
		{
			tempItem.neighborBottom.currentBox.setHighlight("top");
			tempBox.setHighlight("bottom");
		}
		if (tempItem.neighborLeft != null && !tempItem.neighborLeft.enable && tempItem.neighborLeft.currentBox != null && tempItem.neighborLeft.currentBox.boxBase == connectableBoxBase)
		{
			tempItem.neighborLeft.currentBox.setHighlight("right");
			tempBox.setHighlight("left");
		}
		if (tempItem.neighborRight != null && !tempItem.neighborRight.enable && tempItem.neighborRight.currentBox != null && tempItem.neighborRight.currentBox.boxBase == connectableBoxBase)
		{
			tempItem.neighborRight.currentBox.setHighlight("left");
			tempBox.setHighlight("right");
		}
	}

	/// <summary>
	/// True when tempBox's centre lies strictly inside the cell, the piece has no raycast hits, the
	/// cell is enabled and insertEnable is set. For a cell at x = 0 with size 1 the open range is
	/// -0.5 to 0.5, so a box exactly on an edge matches neither cell.
	/// </summary>
	public virtual bool getItemEnable(BoxBase box, GridItem tempItem, Box tempBox)
	{
		bool result = false;
		float left = tempItem.pos.x - tempItem.size / 2f;
		float right = tempItem.pos.x + tempItem.size / 2f;
		float top = tempItem.pos.y + tempItem.size / 2f;
		float bottom = tempItem.pos.y - tempItem.size / 2f;
		if (!(tempBox.transform.position.x <= left) && !(tempBox.transform.position.x >= right) && !(tempBox.transform.position.y >= top) && !(tempBox.transform.position.y <= bottom) && (box.raycastResult == null || box.raycastResult.Count <= 0) && tempItem.enable && insertEnable)
		{
			result = true;
		}
		return result;
	}

	public virtual void searchItems(BoxBase box, Vector3 touchPos, bool moveBox)
	{
		// Cleared each call so insertBox merges only if this call's scan finds a piece below.
		box.newBoxBase = null;
		insertEnable = checkBoxCollision(box);
		// When insertion is refused, previewItems keeps its old list and the cells of the last
		// valid selection are re-activated.
		if (insertEnable)
		{
			previewItems = new List<GridItem>();
		}
		else if (lastSelection != null)
		{
			for (int i = 0; i < lastSelection.Count; i++)
			{
				GridItem gridItem = lastSelection[i];
				gridItem.setActive();
			}
		}
		for (int j = 0; j < boxes.Count; j++)
		{
			BoxBase boxBase = boxes[j];
			if (insertEnable)
			{
				boxBase.hideMarker();
			}
		}
		Box pieceBox = null;
		GridItem item = null;
		// This first pass only feeds neighbor distances, so every candidate piece is measured
		// before the second pass uses connectableBoxBase in setMarker; detectNearestBoxBase runs
		// after each feed, so the value left is from its last call.
		for (int k = 0; k < box.boxes.Count; k++)
		{
			pieceBox = box.boxes[k];
			for (int l = 0; l < items.Count; l++)
			{
				item = items[l];
				bool itemEnable = getItemEnable(box, item, pieceBox);
				if (itemEnable && detectCollision)
				{
					setBoxBaseDistances(item, pieceBox, touchPos);
				}
			}
		}
		// Second pass claims each matching cell, links it with the Box both ways and marks it
		// active; a backup still stored at this point is deleted.
		for (int m = 0; m < box.boxes.Count; m++)
		{
			pieceBox = box.boxes[m];
			for (int n = 0; n < items.Count; n++)
			{
				item = items[n];
				bool itemEnable = getItemEnable(box, item, pieceBox);
				if (itemEnable && detectCollision)
				{
					item.currentBox = pieceBox;
					pieceBox.gridItem = item;
					previewItems.Add(item);
					item.setActive();
					if (detectCollision)
					{
						if (connectableBoxBase != null)
						{
							setMarker(item, pieceBox);
						}
						if (boxBaseBackup != null)
						{
							deleteBoxBaseBackup();
						}
					}
				}
				else if (item.currentBox != null && item.currentBox == pieceBox && insertEnable)
				{
					// A cell still linked to this Box but no longer matched is set inactive.
					item.setInactive();
				}
			}
		}
		// isSky stays true only if there is at least one preview cell and every one is a sky cell.
		bool isSky = true;
		if (previewItems == null || previewItems.Count <= 0)
		{
			isSky = false;
		}
		for (int i = 0; previewItems != null && i < previewItems.Count; i++)
		{
			GridItem previewItem = previewItems[i];
			if (!previewItem.isSky)
			{
				isSky = false;
			}
		}
		if (isSky && box != null)
		{
			float shortest = 1000f;
			// The downward scan runs only for pieces where getConnectable returns false.
			if (!box.getConnectable())
			{
				for (int i = 0; i < previewItems.Count; i++)
				{
					GridItem previewItem = previewItems[i];
					for (int j = 0; j < box.bottomBoxes.Count; j++)
					{
						Box bottomBox = box.bottomBoxes[j];
						if (previewItem.currentBox == bottomBox)
						{
							bool found = false;
							// -100 marks a bottom box with no hit, so it can never equal shortest.
							previewItem.currentBox.tempBottomDistance = -100;
							previewItem.currentBox.detectedBox = null;
							// Scans at most 9 rows straight down from each bottom box, stopping at
							// the first occupied sky or lastLine cell. For example, a cell with id
							// 5 checks ids 17, 29, and so on. The shortest such distance across
							// bottom boxes becomes shortest, which starts at 1000 as the "none
							// found" value.
							for (int rows = 1; rows < 10; rows++)
							{
								if (previewItem.id + colNum * rows < items.Count)
								{
									GridItem nextItem = items[previewItem.id + colNum * rows];
									if ((nextItem.isSky || nextItem.lastLine) && !found && nextItem.currentBox != null)
									{
										found = true;
										if (rows <= shortest)
										{
											shortest = rows;
										}
										previewItem.currentBox.tempBottomDistance = rows;
										previewItem.currentBox.detectedBox = nextItem.currentBox;
									}
								}
							}
						}
					}
					// Only bottom boxes at the shortest distance are highlighted, and the piece
					// found under one becomes box.newBoxBase. Example: distances 3 and 5 give
					// shortest 3, so only the first box and the box 3 rows below it are
					// highlighted.
					for (int j = 0; j < box.bottomBoxes.Count; j++)
					{
						Box bottomBox = box.bottomBoxes[j];
						bottomBox.hideMarker();
						if (bottomBox.detectedBox != null)
						{
							bottomBox.detectedBox.hideMarker();
						}
						if (bottomBox.tempBottomDistance == shortest)
						{
							bottomBox.setHighlight("bottom");
							if (bottomBox.detectedBox != null)
							{
								bottomBox.detectedBox.setHighlight("top");
								box.newBoxBase = bottomBox.detectedBox.boxBase;
							}
						}
					}
				}
			}
		}
		// Only a non-empty allowed selection replaces lastSelection, so a refused move keeps the
		// previous one.
		if (insertEnable && previewItems != null && previewItems.Count > 0)
		{
			lastSelection = previewItems;
		}
	}

	/// <summary>
	/// Each occupied neighbor cell's piece gets setDistances with that cell's pos, the Box position
	/// and the touch point; touchPos is a Vector2, so a Vector3 passed in loses its z.
	/// </summary>
	public virtual void setBoxBaseDistances(GridItem tempItem, Box tempBox, Vector2 touchPos)
	{
		BoxBase boxBase = null;
		if (tempItem.neighborTop != null && !tempItem.neighborTop.enable && tempItem.neighborTop.currentBox != null)
		{
			boxBase = tempItem.neighborTop.currentBox.boxBase;
			if (boxBase != null)
			{
				boxBase.setDistances(tempItem.neighborTop.pos, tempBox.transform.position, touchPos);
			}
		}
		if (tempItem.neighborBottom != null && !tempItem.neighborBottom.enable && tempItem.neighborBottom.currentBox != null)
		{
			boxBase = tempItem.neighborBottom.currentBox.boxBase;
			if (boxBase != null)
			{
				boxBase.setDistances(tempItem.neighborBottom.pos, tempBox.transform.position, touchPos);
			}
		}
		if (tempItem.neighborLeft != null && !tempItem.neighborLeft.enable && tempItem.neighborLeft.currentBox != null)
		{
			boxBase = tempItem.neighborLeft.currentBox.boxBase;
			if (boxBase != null)
			{
				boxBase.setDistances(tempItem.neighborLeft.pos, tempBox.transform.position, touchPos);
			}
		}
		if (tempItem.neighborRight != null && !tempItem.neighborRight.enable && tempItem.neighborRight.currentBox != null)
		{
			boxBase = tempItem.neighborRight.currentBox.boxBase;
			if (boxBase != null)
			{
				boxBase.setDistances(tempItem.neighborRight.pos, tempBox.transform.position, touchPos);
			}
		}
		detectNearestBoxBase(tempBox);
	}

	/// <summary>
	/// Picks the other piece with the smallest boxDistance below 100. A tie goes to the later piece
	/// in the list, or is broken by the smallest touchDistance when two or more pieces share that
	/// distance. The target is accepted only if its boxDistance is under 2.
	/// </summary>
	public virtual void detectNearestBoxBase(Box tempBox)
	{
		// Reset first, so a call that finds no candidate leaves no target from an earlier call.
		connectableBoxBase = null;
		BoxBase nearest = null;
		float smallest = 100f;
		for (int i = 0; i < boxes.Count; i++)
		{
			BoxBase boxBase = boxes[i];
			if (tempBox.boxBase != boxBase && !(boxBase.boxDistance >= 100f) && !(boxBase.boxDistance > smallest))
			{
				smallest = boxBase.boxDistance;
				nearest = boxBase;
			}
		}
		// If no piece scored below 100, smallest is still 100 and pieces at exactly 100 land here,
		// but the final check rejects them anyway.
		List<BoxBase> tied = new List<BoxBase>();
		for (int j = 0; j < boxes.Count; j++)
		{
			BoxBase boxBase = boxes[j];
			if (tempBox.boxBase != boxBase && boxBase.boxDistance == smallest)
			{
				tied.Add(boxBase);
			}
		}
		// Example: two pieces at boxDistance 1 with touchDistance 0.7 and 0.4 yield the 0.4 one,
		// accepted because 1 is under 2.
		if (tied.Count >= 2)
		{
			float smallestTouch = 100f;
			for (int k = 0; k < tied.Count; k++)
			{
				BoxBase boxBase = tied[k];
				if (tempBox.boxBase != boxBase && !(boxBase.touchDistance > smallestTouch))
				{
					smallestTouch = boxBase.touchDistance;
					nearest = boxBase;
				}
			}
		}
		if (nearest != null && !(smallest >= 2f))
		{
			connectableBoxBase = nearest;
		}
	}
}
