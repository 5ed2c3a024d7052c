/*
 * Each GridItem is one board cell holding its id, world position, size, row flags, four adjacent
 * cells and the Box occupying it. Grid calls init at creation, setNeighbors once all cells exist,
 * then setUnable and setInactive as shapes take or leave the cell.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GridItem : MonoBehaviour {

	public bool enable = true;

	public Vector2 pos;
	public float size;

	public int id;
	public SpriteRenderer spriteRenderer;

	public GridItem neighborTop;
	public GridItem neighborBottom;
	public GridItem neighborLeft;
	public GridItem neighborRight;

	public bool isSky;
	public bool isGround;
	public bool lastLine;

	public Box currentBox;

	public virtual void init (int i, bool sky, bool lLine, bool ground) {
		id = i;
		isSky = sky;
		lastLine = lLine;
		isGround = ground;

		pos = transform.position;
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

		// Destroy takes effect at the end of the frame, so the renderer's bounds still give the
		// cell width on the next line.
		Destroy(spriteRenderer);
		size = spriteRenderer.bounds.size.x;
	}

	public virtual void setNeighbors (List<GridItem> items) {

		neighborTop = getNeighbor(items, "top");
		neighborBottom = getNeighbor(items, "bottom");
		neighborLeft = getNeighbor(items, "left");
		neighborRight = getNeighbor(items, "right");
	}

	/// <summary>
	/// Returns the first cell in list order whose centre is within one size sideways and up to 1.5
	/// sizes away in the given direction; edge cells get null.
	/// </summary>
	public virtual GridItem getNeighbor (List<GridItem> items, string dir) {
		for(int i = 0; i < items.Count; i++){
			GridItem item = items[i];
			if(item != this){

				if(item.pos.x > pos.x - size && item.pos.x < pos.x + size){
					if(dir == "top" && item.pos.y > pos.y && item.pos.y <= pos.y + (size / 2 * 3)){
						return item;
					}else if(dir == "bottom" && item.pos.y < pos.y && item.pos.y >= pos.y - (size / 2 * 3)){
						return item;
					}
				}

				if(item.pos.y < pos.y + size && item.pos.y > pos.y - size){
					if(dir == "left" && item.pos.x < pos.x && item.pos.x >= pos.x - (size / 2 * 3)){
						return item;
					}else if(dir == "right" && item.pos.x > pos.x && item.pos.x <= pos.x + (size / 2 * 3)){
						return item;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// enable false marks the cell occupied; setInactive reverses it and drops the box link.
	/// </summary>
	public virtual void setUnable () {
		enable = false;
	}

	public virtual void setActive () {
	}

	public virtual void setInactive () {
		enable = true;
		currentBox = null;
	}

}
