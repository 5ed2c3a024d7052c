/*
 * Builds a preview of a box group. init collects the Box children under "Boxes", prepares each one
 * as a present and removes the "Number" child. When a box sits at local (0,0), it measures the
 * group's borders, size and centerOfMass. It then shifts the object horizontally, tints and shows
 * the shadows with the given colour, and starts an intro animation that repeats until the object
 * is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PresentBox : MonoBehaviour
{
	public List<Box> boxes;
	public Box centerBox;
	public float topBorder = 0;
	public float bottomBorder = 0;
	public float leftBorder = 0;
	public float rightBorder = 0;
	public bool numberEnable = true;
	public float boxWidth = 0;
	public float boxHeight = 0;
	public Vector2 centerOfMass;
	Vector3 defaultPosition;
	Animator anim;
	
	public virtual void  init ( Color32 bgColor  ){
		anim = (Animator)transform.GetComponent ( typeof ( Animator ) );
		boxes = new List<Box> ();
        foreach (Transform child in transform.Find("Boxes").transform)
        {
			Box box = child.GetComponent ( typeof ( Box ) ) as Box;
			if ( box )
			{
				if ( !boxes.Contains ( box ) )
					boxes.Add ( box );
				if ( box.transform.localPosition.x == 0 )
					if ( box.transform.localPosition.y == 0 )
						centerBox = box;
				box.initAsPresent ();
				if ( box.boxAnimation )
					box.setBoxAnimation ();
			}
			if ( child.name == "Number" )
				Destroy ( child.gameObject );
        }
		// Without a box at the origin, the borders and centerOfMass keep their existing values.
		// Each border ends half a unit beyond the outermost box on its side. Example: boxes at x 0
		// and 1 give left -0.5, right 1.5, width 2 and centerOfMass.x 0.5.
		if ( centerBox )
		{
			for ( int i = 0; i < boxes.Count; i++ )
			{
				Box item = boxes[i];
				if ( !( item.transform.localPosition.y < centerBox.transform.localPosition.y ) )
					if ( !( item.transform.localPosition.y < topBorder ) )
						topBorder = item.transform.localPosition.y + 0.5f;
				if ( !( item.transform.localPosition.y > centerBox.transform.localPosition.y ) )
					if ( !( item.transform.localPosition.y > bottomBorder ) )
						bottomBorder = item.transform.localPosition.y - 0.5f;
				if ( !( item.transform.localPosition.x > centerBox.transform.localPosition.x ) )
					if ( !( item.transform.localPosition.x > leftBorder ) )
						leftBorder = item.transform.localPosition.x - 0.5f;
				if ( !( item.transform.localPosition.x < centerBox.transform.localPosition.x ) )
					if ( !( item.transform.localPosition.x < rightBorder ) )
						rightBorder = item.transform.localPosition.x + 0.5f;
			}
			boxWidth = Mathf.Abs ( leftBorder ) + Mathf.Abs ( rightBorder );
			boxHeight = Mathf.Abs ( topBorder ) + Mathf.Abs ( bottomBorder );
			centerOfMass = new Vector2 ( boxWidth / 2 + leftBorder , boxHeight / 2 + bottomBorder );
		}
		// Setting world x to -centerOfMass.x puts the group's middle at world x 0 when the boxes
		// are not rotated or scaled.
		float left = -centerOfMass.x;
		Vector3 boxPos = transform.position;
		boxPos.x = left;
		transform.position = boxPos;
        foreach (Transform child in transform.Find("Shadows").transform)
        {
			SpriteRenderer shadow = child.GetComponent ( typeof ( SpriteRenderer ) ) as SpriteRenderer;
			if ( shadow )
			{
				shadow.color = bgColor;
				shadow.gameObject.SetActive ( true );
			}
        }
		playAnim ();
	}
	
	/// <summary>
	/// playAnim and setToDefault re-invoke each other by name, giving a 2.6-second loop of BoxIntro
	/// then BoxDefault.
	/// </summary>
	void  playAnim (  ){
		anim.Play ( "BoxIntro" );
		Invoke ( "setToDefault" , 2.5f );
	}
	
	void  setToDefault (  ){
		anim.Play ( "BoxDefault" );
		Invoke ( "playAnim" , 0.1f );
	}
	
	public virtual void  deleteItem (  ){
		Destroy ( gameObject );
	}
}
