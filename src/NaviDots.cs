/*
 * Row of dots spawned from a prefab, each 0.5 right of the last. setToCenter centres the row, and
 * setDot keeps at most one dot active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NaviDots : MonoBehaviour
{
	public GameObject dotPrefab;
	public float xPos;
	int id;
	List<NaviDot> dots;
	NaviDot currentDot;
	
	public NaviDots(  )
	{
		dots = new List<NaviDot>();
	}
	
	public virtual void addDot(  )
	{
		GameObject dot = Instantiate<GameObject>( dotPrefab );
		dot.transform.SetParent( transform );
		dot.transform.position = new Vector3( xPos, transform.position.y, 0 );
		dot.GetComponent<NaviDot>().init( id );
		dots.Add( dot.GetComponent<NaviDot>() );
		id++;
		xPos += 0.5f;
	}
	
	public virtual void setToCenter(  )
	{
		Vector3 tempPos = transform.position;
		// Example with xPos starting at 0: three dots leave xPos at 1.5, so the row moves to -0.5
		// and its dots sit at -0.5, 0 and 0.5.
		tempPos.x = -( ( xPos - 0.5f ) / 2 );
		transform.position = tempPos;
	}
	
	public virtual void setDot( int dotID )
	{
		if ( currentDot ) 
		{
			currentDot.setInactive();
		}
		// dotID must be a valid index into dots; otherwise the list throws.
		dots[ dotID ].setActive();
		currentDot = dots[ dotID ];
	}
}
