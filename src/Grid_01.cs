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
	public List<BoxBase> boxes;

	public float bottomBorder;

	public float leftBorder;

	public float rightBorder;

	public Vector3 screenSize;

	public bool detectCollision = true;

	public bool insertEnable;

	private List<GridItem> items;

	public BoxBase boxBaseBackup;

	public BoxBase newBoxBase;

	public BoxBase originBoxBase;

	private List<GridItem> previewItems;

	private List<GridItem> lastSelection;

	private float gridSize;

	private int hGridNum;

	private int vGridNum;

	private int colNum = 12;

	private ScreenManager screenManager;

	private BoxBase connectableBoxBase;

	public virtual void Awake()
	{
		Application.targetFrameRate = 600;
		screenSize = Camera.main.ScreenToWorldPoint(new Vector3((float)Screen.width, (float)Screen.height, (0f - Camera.main.transform.position.z)));
		screenManager = ScreenManager.GetInstance();
		renderGrid();
	}

	/// <summary>
	/// Builds the play grid as 168 cells in rows of colNum (12), filled left to right from local x
	/// = -6 and top to bottom from y = 0, giving 14 rows (y = 0 down to -13). Each cell's id equals
	/// its index in items, which the downward scan in searchItems relies on.
	/// </summary>
	private void renderGrid()
	{
		boxes = new List<BoxBase>();
		items = new List<GridItem>();
		int num = 0;
		float num2 = (float)(-6);
		float num3 = (float)0;
		for (int i = 0; i < 168; i++)
		{
			GameObject original = (GameObject)Resources.Load("GridItem", typeof(GameObject));
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(original, Vector3.zero, Quaternion.identity);
			gameObject.transform.SetParent(base.transform);
			gameObject.transform.localPosition = new Vector3(num2, num3, gameObject.transform.localPosition.z);
			GridItem component = gameObject.GetComponent<GridItem>();
			bool enable = true;
			bool lastLine = false;
			bool firstLine = false;
			// The row at y = -7 is flagged lastLine; every row from y = -8 down is created
			// disabled, and only the y = -8 row among those is flagged firstLine.
			if (num3 == -7f)
			{
				lastLine = true;
			}
			if (num3 <= -8f)
			{
				enable = false;
				if (num3 == -8f)
				{
					firstLine = true;
				}
			}
			component.init(i, enable, firstLine, lastLine);
			gridSize = component.size;
			items.Add(component);
			num2 += 1f;
			num++;
			if (num == colNum)
			{
				num2 = (float)(-6);
				num3--;
				num = 0;
			}
		}
		// Neighbours are linked only after every cell exists, because setNeighbors is handed the
		// complete list.
		for (int j = 0; j < items.Count; j++)
		{
			GridItem gridItem = items[j];
			gridItem.setNeighbors(items);
		}
		// The borders are taken from the camera's top-right world corner, so they depend on Awake
		// having set screenSize first. For example, with screenSize.x = 7.3 and gridSize = 1,
		// hGridNum = 7, leftBorder = -7 + 0.5 - 0.5 = -7 and rightBorder = 7.
		hGridNum = (int)(screenSize.x / gridSize);
		vGridNum = (int)(screenSize.y / gridSize);
		bottomBorder = (0f - ((float)vGridNum * gridSize)) + gridSize / 2f - ((float)9 / (float)10);
		leftBorder = (0f - ((float)hGridNum * gridSize)) + gridSize / 2f - 0.5f;
		rightBorder = (float)hGridNum * gridSize - gridSize / 2f + 0.5f;
	}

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

	public virtual void setBoxBaseBackup(BoxBase boxBase, BoxBase sliceBoxBase, BoxBase oldBoxBase)
	{
		boxBaseBackup = boxBase;
		newBoxBase = sliceBoxBase;
		originBoxBase = oldBoxBase;
	}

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
			boxBaseBackup.init(true, (GameAssetData)null, (GameData)null, 0f);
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
		// The backup is restored only after a drag that ended with an empty last selection and a
		// rejected insert. A null lastSelection, meaning no drag yet, never triggers a restore.
		if (lastSelection != null && lastSelection.Count <= 0 && !insertEnable && boxBaseBackup != null)
		{
			resetBoxBaseBackup();
		}
	}

	/// <summary>
	/// Requires boxBaseBackup to be non-null. searchItems calls this only after checking for that.
	/// </summary>
	public virtual void deleteBoxBaseBackup()
	{
		boxBaseBackup.deleteItem();
		boxBaseBackup = null;
		newBoxBase = null;
		originBoxBase = null;
	}

	/// <summary>
	/// When the dragged piece is dropped onto a detected piece (newBoxBase), its boxes are
	/// reparented into that piece and the dragged BoxBase is deleted. Otherwise the grid occupancy
	/// is recomputed. The merge list holds at most one entry here, so the j loop starting at 1
	/// never runs.
	/// </summary>
	public virtual void insertBox(BoxBase boxBase)
	{
		if (connectableBoxBase != null)
		{
			print((("Add " + connectableBoxBase.name) as object));
		}
		if (boxBase.newBoxBase != null)
		{
			print((("falling " + boxBase.newBoxBase.name) as object));
		}
		List<BoxBase> list = new List<BoxBase>();
		if (boxBase.newBoxBase != null)
		{
			list.Add(boxBase.newBoxBase);
		}
		if (boxBase.isInit && list.Count > 0)
		{
			// The merged piece replaces the preview, so the selection is reset to a new empty list
			// rather than cleared in place.
			lastSelection = new List<GridItem>();
			BoxBase boxBase2 = list[0];
			for (int i = 0; i < boxBase.boxes.Count; i++)
			{
				Box box = boxBase.boxes[i];
				box.transform.SetParent(boxBase2.boxHolder.transform);
			}
			boxBase.deleteItem();
			for (int j = 1; j < list.Count; j++)
			{
				BoxBase boxBase3 = list[j];
				for (int k = 0; k < boxBase3.boxes.Count; k++)
				{
					Box box2 = boxBase3.boxes[k];
					box2.transform.SetParent(boxBase2.boxHolder.transform);
				}
				boxBase3.deleteItem();
			}
			boxBase2.unbreakable = false;
			boxBase2.setBoxes(false);
			boxBase2.hideMarker();
			boxBase2.addDust();
			SoundEffects.playSound("connect");
		}
		else
		{
			setGridData();
			boxBase.addDust();
		}
	}

	/// <summary>
	/// A cell counts as occupied only when a box position equals the cell position exactly, so
	/// boxes must sit precisely on cell centres. This costs cells × pieces × boxes per piece on
	/// every call.
	/// </summary>
	public virtual void setGridData()
	{
		for (int i = 0; i < items.Count; i++)
		{
			GridItem gridItem = items[i];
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
	/// Returns false if any box of the piece lies inside or on the edge of another piece's box
	/// square, or lies past the left, right or bottom border. The top is unbounded.
	/// </summary>
	private bool checkBoxCollusion(BoxBase box)
	{
		for (int i = 0; i < box.boxes.Count; i++)
		{
			Box box2 = box.boxes[i];
			for (int j = 0; j < boxes.Count; j++)
			{
				BoxBase boxBase = boxes[j];
				if (boxBase != null && box != boxBase)
				{
					for (int k = 0; k < boxBase.boxes.Count; k++)
					{
						Box box3 = boxBase.boxes[k];
						float num = box3.transform.position.x - box3.size / 2f;
						float num2 = box3.transform.position.x + box3.size / 2f;
						float num3 = box3.transform.position.y + box3.size / 2f;
						float num4 = box3.transform.position.y - box3.size / 2f;
						if (!(box2.gameObject.transform.position.x < num) && !(box2.gameObject.transform.position.x > num2) && !(box2.gameObject.transform.position.y > num3) && !(box2.gameObject.transform.position.y < num4))
						{
							return false;
						}
					}
				}
			}
			if (!(box2.transform.position.x < leftBorder) && !(box2.transform.position.x > rightBorder) && !(box2.transform.position.y < bottomBorder))
			{
				continue;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Highlights the touching edge on both sides for each occupied neighbour that belongs to
	/// connectableBoxBase.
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
	/// The cell bounds are strict, so a box exactly on a cell edge matches no cell. The check also
	/// requires no UI raycast hits, an enabled cell, and a current insertEnable, which means
	/// searchItems must set insertEnable before calling this.
	/// </summary>
	public virtual bool getItemEnable(BoxBase box, GridItem tempItem, Box tempBox)
	{
		bool result = false;
		float num = tempItem.pos.x - tempItem.size / 2f;
		float num2 = tempItem.pos.x + tempItem.size / 2f;
		float num3 = tempItem.pos.y + tempItem.size / 2f;
		float num4 = tempItem.pos.y - tempItem.size / 2f;
		if (!(tempBox.transform.position.x <= num) && !(tempBox.transform.position.x >= num2) && !(tempBox.transform.position.y >= num3) && !(tempBox.transform.position.y <= num4) && (box.raycastResult == null || box.raycastResult.Count <= 0) && tempItem.enable && insertEnable)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Recomputes, on each drag move, the placement preview, the connect target and the drop
	/// target. The order matters: collision first, then distance updates for every box, and only
	/// then marking. This way connectableBoxBase reflects the last box processed before any
	/// highlight is drawn.
	/// </summary>
	public virtual void searchItems(BoxBase box, Vector3 touchPos, bool moveBox)
	{
		box.newBoxBase = null;
		insertEnable = checkBoxCollusion(box);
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
		Box box2 = null;
		GridItem gridItem2 = null;
		for (int k = 0; k < box.boxes.Count; k++)
		{
			box2 = box.boxes[k];
			for (int l = 0; l < items.Count; l++)
			{
				gridItem2 = items[l];
				bool itemEnable = getItemEnable(box, gridItem2, box2);
				if (itemEnable && detectCollision)
				{
					setBoxBaseDistances(gridItem2, box2, touchPos);
				}
			}
		}
		for (int m = 0; m < box.boxes.Count; m++)
		{
			box2 = box.boxes[m];
			for (int n = 0; n < items.Count; n++)
			{
				gridItem2 = items[n];
				bool itemEnable2 = getItemEnable(box, gridItem2, box2);
				if (itemEnable2 && detectCollision)
				{
					gridItem2.currentBox = box2;
					box2.gridItem = gridItem2;
					previewItems.Add(gridItem2);
					gridItem2.setActive();
					if (detectCollision)
					{
						if (connectableBoxBase != null)
						{
							setMarker(gridItem2, box2);
						}
						if (boxBaseBackup != null)
						{
							deleteBoxBaseBackup();
						}
					}
				}
				else if (gridItem2.currentBox != null && gridItem2.currentBox == box2 && insertEnable)
				{
					gridItem2.setInactive();
				}
			}
		}
		// A drop target is searched for only when every preview cell is a sky cell.
		bool flag = true;
		if (previewItems == null || previewItems.Count <= 0)
		{
			flag = false;
		}
		for (int num = 0; previewItems != null && num < previewItems.Count; num++)
		{
			GridItem gridItem3 = previewItems[num];
			if (!gridItem3.isSky)
			{
				flag = false;
			}
		}
		if (flag && box != null)
		{
			float num2 = 1000f;
			if (!box.getConnectable())
			{
				for (int num3 = 0; num3 < previewItems.Count; num3++)
				{
					GridItem gridItem4 = previewItems[num3];
					for (int num4 = 0; num4 < box.bottomBoxes.Count; num4++)
					{
						Box box3 = box.bottomBoxes[(num4)];
						if (gridItem4.currentBox == box3)
						{
							bool flag2 = false;
							gridItem4.currentBox.tempBottomDistance = -100;
							gridItem4.currentBox.detectedBox = null;
							// Scans at most 9 rows straight down from each bottom box, stopping at
							// the first occupied sky or lastLine cell. For example, a cell with id
							// 5 checks ids 17, 29, and so on. The shortest such distance across
							// bottom boxes becomes num2, which starts at 1000 as the "none found"
							// value.
							for (int num5 = 1; num5 < 10; num5++)
							{
								if (gridItem4.id + colNum * num5 < items.Count)
								{
									GridItem gridItem5 = items[(gridItem4.id + colNum * num5)];
									if ((gridItem5.isSky || gridItem5.lastLine) && !flag2 && gridItem5.currentBox != null)
									{
										flag2 = true;
										if (num5 <= num2)
										{
											num2 = (float)num5;
										}
										gridItem4.currentBox.tempBottomDistance = num5;
										gridItem4.currentBox.detectedBox = gridItem5.currentBox;
									}
								}
							}
						}
					}
					for (int num6 = 0; num6 < box.bottomBoxes.Count; num6++)
					{
						Box box4 = box.bottomBoxes[(num6)];
						box4.hideMarker();
						if (box4.detectedBox != null)
						{
							box4.detectedBox.hideMarker();
						}
						// Only the bottom boxes at the minimum distance are highlighted and set
						// newBoxBase. When several are tied, the last one processed decides.
						if (box4.tempBottomDistance == num2)
						{
							box4.setHighlight("bottom");
							if (box4.detectedBox != null)
							{
								box4.detectedBox.setHighlight("top");
								box.newBoxBase = box4.detectedBox.boxBase;
							}
						}
					}
				}
			}
		}
		// lastSelection shares the same list object as previewItems, so the next call must replace
		// previewItems rather than clear it.
		if (insertEnable && previewItems != null && previewItems.Count > 0)
		{
			lastSelection = previewItems;
		}
	}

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
		connectableBoxBase = null;
		BoxBase boxBase = null;
		float num = 100f;
		for (int i = 0; i < boxes.Count; i++)
		{
			BoxBase boxBase2 = boxes[i];
			if (tempBox.boxBase != boxBase2 && !(boxBase2.boxDistance >= 100f) && !(boxBase2.boxDistance > num))
			{
				num = boxBase2.boxDistance;
				boxBase = boxBase2;
			}
		}
		List<BoxBase> list = new List<BoxBase>();
		for (int j = 0; j < boxes.Count; j++)
		{
			BoxBase boxBase3 = boxes[j];
			if (tempBox.boxBase != boxBase3 && boxBase3.boxDistance == num)
			{
				list.Add(boxBase3);
			}
		}
		if (list.Count >= 2)
		{
			float touchNum = 100f;
			for (int k = 0; k < list.Count; k++)
			{
				BoxBase boxBase4 = list[k];
				if (tempBox.boxBase != boxBase4 && !(boxBase4.touchDistance > touchNum))
				{
					touchNum = boxBase4.touchDistance;
					boxBase = boxBase4;
				}
			}
		}
		if (boxBase != null && !(num >= 2f))
		{
			connectableBoxBase = boxBase;
		}
	}
}
