/*
 * Marks the cursor as inside once it touches a trigger collider whose object has a Box, and draws
 * its trail at sorting order 200.
 */
using UnityEngine;

[System.Serializable]
public class SliceCursor : MonoBehaviour
{
	public bool isInside = false;
	
	public virtual void  Start (  ){
		((TrailRenderer)transform.GetComponent ( typeof ( TrailRenderer ) ) ).sortingOrder = 200;
		isInside = false;
	}
	
	/// <summary>
	/// Only Start clears the flag in this class; once set, it stays true unless another component
	/// resets it.
	/// </summary>
	public virtual void  OnTriggerEnter2D ( Collider2D coll  ){
		if ( coll.isTrigger )
		{
			Box box = coll.transform.GetComponent ( typeof ( Box ) ) as Box;
			if ( box )
				isInside = true;
		}
	}
	
	public virtual void  OnTriggerStay2D ( Collider2D coll  ){
		if ( coll.isTrigger )
		{
			Box box = coll.transform.GetComponent ( typeof ( Box ) ) as Box;
			if ( box )
				isInside = true;
		}
	}
}
