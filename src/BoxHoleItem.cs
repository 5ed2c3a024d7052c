/*
 * Counts how many of an empty grid cell's four orthogonal neighbours are other hole markers or
 * boxes. getNeighbor compares world positions exactly one unit away. It then zeroes the count when
 * a side box next to a top or bottom box fails that Box's own neighbour check for that direction.
 * init only stores a position, and deleteItem destroys the marker.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BoxHoleItem : MonoBehaviour
{
	public Vector3 position;
	
	public virtual void  init ( Vector3 pos  ){
		position = pos;
	}
	
	/// <summary>
	/// Matches use exact float equality, so they rely on whole-unit coordinates, and every object
	/// at a matching spot adds to the count. Example: a box on the left, a box above and a hole
	/// marker on the right give 3, or 0 if left.getNeighbor(boxes, "top") is false.
	/// </summary>
	public virtual int  getNeighbor ( List<Box> boxes , List<BoxHoleItem> holeItems  ){
		Transform neighbor = null;
		int prevHoleBlocks = 0;
		Box left = null;
		Box right = null;
		Box bottom = null;
		Box top = null;
		int i = 0;
		while ( i < holeItems.Count )
		{
			neighbor = holeItems[i].transform;
			if ( neighbor != transform )
			{
				if ( neighbor.position.y == transform.position.y )
					if ( neighbor.position.x == transform.position.x - 1  || neighbor.position.x == transform.position.x + 1 )
						prevHoleBlocks++;
				
				if ( neighbor.transform.position.x == transform.position.x )
					if ( neighbor.position.y == transform.position.y - 1  || neighbor.position.y == transform.position.y + 1 )
						prevHoleBlocks++;
			}
			i++;
		}
		i = 0;
		while ( i < boxes.Count )
		{
			Box box = boxes[i];
			if ( box.transform.position.y == transform.position.y )
			{
				if ( box.transform.position.x == transform.position.x - 1 )
				{
					left = box;
					prevHoleBlocks++;
				}
				if ( box.transform.position.x == transform.position.x + 1 )
				{
					right = box;
					prevHoleBlocks++;
				}
			}
			if ( box.transform.position.x == transform.position.x )
			{
				if ( box.transform.position.y == transform.position.y - 1 )
				{
					bottom = box;
					prevHoleBlocks++;
				}
				if ( box.transform.position.y == transform.position.y + 1 )
				{
					top = box;
					prevHoleBlocks++;
				}
			}
			i++;
		}
		if ( left  && top  && !left.getNeighbor ( boxes , "top" ) )
			prevHoleBlocks = 0;
		if ( right  && top  && !right.getNeighbor ( boxes , "top" ) )
			prevHoleBlocks = 0;
		if ( left  && bottom  && !left.getNeighbor ( boxes , "bottom" ) )
			prevHoleBlocks = 0;
		if ( right  && bottom  && !right.getNeighbor ( boxes , "bottom" ) )
			prevHoleBlocks = 0;
		return prevHoleBlocks; 
	}
	
	public virtual void  deleteItem (  ){
		Destroy ( gameObject );
	}
}
