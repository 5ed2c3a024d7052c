/*
 * Sets up and sizes a stationary group of boxes laid out on a unit grid under a "Boxes" child.
 * Awake caches the holder, the "Number" label and the ScreenManager, so it must run before any
 * other call. init writes or hides the number and calls setBoxes, which registers every Box and
 * picks the one at local (0,0) as centre. setBoxes then measures the group with setBoxSizes, links
 * neighbours and places the number. setAsCopyBox and setAsBoatCopyBox instead prepare the group as
 * a copy, with its number raised into the "middle" sorting layer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class StaticBoxBase : MonoBehaviour
{
	[HideInInspector]
	public bool isInit = false;
	[HideInInspector]
	public bool fadeIn = true;
	[HideInInspector]
	public bool isActive = false;
	[HideInInspector]
	public bool isInSky = false;
	[HideInInspector]
	public float topBorder = 0;
	[HideInInspector]
	public float bottomBorder = 0;
	[HideInInspector]
	public float leftBorder = 0;
	[HideInInspector]
	public float rightBorder = 0;
	[HideInInspector]
	public bool numberEnable = true;
	[HideInInspector]
	public bool insertEnable = false;
	[HideInInspector]
	public float boxWidth = 0;
	[HideInInspector]
	public float boxHeight = 0;
	public Transform boxHolder;
	[HideInInspector]
	public Vector2 centerOfMass;
	[HideInInspector]
	public float finalPosition;
	GameAssetData assetData;
	Vector3 offset;
	List<Box> boxSelection;
	List<Box> startSelection;
	List<Box> lockedSelection;
	List<Box> stands;
	List<Box> bottomLine;
	float startDelay;
	Transform number;
	Text numberLabel;
	Vector3 defaultPosition;
	bool animatedBox;
	Vector2 _bounds;
	ScreenManager screenManager;
	public List<Box> boxes;
	Box centerBox;
	GameData gameData;
	
	public virtual void  Awake (  ){
		// The holder's world y is forced to 0, and x and z stay as placed.
		boxHolder = transform.Find ( "Boxes" );
		Vector3 holderPos = boxHolder.position;
		holderPos.y = 0;
		boxHolder.position = holderPos;
		transform.Find ( "Shadows" ).gameObject.SetActive ( false );
		number = transform.Find ( "Boxes/Number" );
		number.GetComponent < Canvas > (  ).sortingOrder = 0;
		numberLabel = number.Find ( "Label" ).GetComponent ( typeof ( UnityEngine.UI.Text ) ) as UnityEngine.UI.Text;
		Destroy ( GetComponent ( typeof ( Animator ) ) );
		screenManager = ScreenManager.GetInstance();
	}
	
	public virtual void  init ( int num , bool hideNumber  ){
		if ( !hideNumber )
		{
			numberLabel.text = "" + num;
			number.GetComponent < Canvas > (  ).sortingOrder = -11;
		}
		else
			number.gameObject.SetActive ( false );
		transform.rotation = Quaternion.identity;
		transform.Rotate ( new Vector3 ( 0 , 0 , 0 ) );
		setBoxes ();
	}
	
	/// <summary>
	/// Unlike setBoxes, this rebuilds the list without a duplicate check, deletes the colliders and
	/// leaves the object inactive; pos is only stored in finalPosition.
	/// </summary>
	public virtual void  setAsCopyBox ( float pos  ){
		Destroy ( GetComponent ( typeof ( Animator ) ) );
		finalPosition = pos;
		boxes = new List<Box> ();
		foreach (Transform child in boxHolder)
		{
			Box box = child.GetComponent ( typeof ( Box ) ) as Box;
			if ( box )
			{
				boxes.Add ( box );
				if ( box.unbreakable )
					box.setUnbeakableLines ();
				box.deleteCollider ();
				box.setToConvoyBoat ();
				if ( box.transform.localPosition.x == 0 )
					if ( box.transform.localPosition.y == 0 )
						centerBox = box;
			}
			
		}
		if ( centerBox )
			setBoxSizes ();
		// The number's canvas order grows with the game id: gameID 2 gives 5 + 30 = 35.
		int level = 15 * screenManager.gameScreen.gameID;
		number.GetComponent < Canvas > (  ).sortingOrder = 5 + level;
		number.GetComponent < Canvas > (  ).sortingLayerName = "middle";
		boxHolder.position = new Vector2 ( 0 , 0 );
		gameObject.SetActive ( false );
	}
	
	/// <summary>
	/// Leaves the boxes list and colliders as they are, restyles each box and reactivates the
	/// object.
	/// </summary>
	public virtual void  setAsBoatCopyBox (  ){
		foreach (Transform child in boxHolder)
		{
			Box box = child.GetComponent ( typeof ( Box ) ) as Box;
			if ( box )
			{
				if ( box.unbreakable )
					box.setUnbeakableLines ();
				box.setToConvoyBoat ();
			}
			
		}
		int level = 15 * screenManager.gameScreen.gameID;
		number.GetComponent < Canvas > (  ).sortingOrder = 5 + level;
		number.GetComponent < Canvas > (  ).sortingLayerName = "middle";
		gameObject.SetActive ( true );
	}
	
	/// <summary>
	/// The number is first reset to the holder's origin, so it stays there when setNumberPosition
	/// decides not to move it.
	/// </summary>
	public virtual void  setBoxes (  ){
		number.transform.localPosition = new Vector2 ( 0 , 0 );
		boxes = new List<Box> ();
        foreach (Transform child in boxHolder)
        {
			Box box = child.GetComponent ( typeof ( Box ) ) as Box;
			if ( box )
			{
				box.gameObject.layer = LayerMask.NameToLayer ( "StaticBoxes" );
				if ( !boxes.Contains ( box ) )
					boxes.Add ( box );
				if ( box.transform.localPosition.x == 0 )
					if ( box.transform.localPosition.y == 0 )
						centerBox = box;
				box.initAsStaticBox ();
				if ( box.boxAnimation )
				{
					box.setBoxAnimation ();
					animatedBox = true;
				}
			}
        }
		if ( centerBox )
			setBoxSizes ();
		// Neighbours are linked only after the loop above has collected every box, since each
		// setNeighbors call receives the full list.
		for ( int i = 0; i < boxes.Count; i++ )
		{
			Box box = boxes[i];
			box.setNeighbors ( boxes );
			box.hideShadow ();
		}
		setNumberPosition ( centerOfMass );
	}
	
	/// <summary>
	/// The ±1000 starts let the first qualifying box set each border, which ends half a unit past
	/// the outermost box on its side of centerBox. Because centerBox counts on every side, left
	/// stays at or below -0.5 and right at or above 0.5, so the Abs sums give the full span.
	/// Example: boxes at (0,0), (1,0) and (0,1) give size 2 by 2 and centerOfMass (0.5, 0.5).
	/// </summary>
	void  setBoxSizes (  ){
		topBorder = -1000;
		bottomBorder = 1000;
		leftBorder = 1000;
		rightBorder = -1000;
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
	
	/// <summary>
	/// Moves the number to the centre only when enough boxes touch that point. A centre half a unit
	/// off on one axis needs 2 boxes half a unit away on that axis, and one off on both axes needs
	/// 4 diagonal boxes. A whole-unit centre needs a box exactly on it. Example: an L of three
	/// boxes touches 3 of 4 at (0.5, 0.5), so the number stays at the origin.
	/// </summary>
	void  setNumberPosition ( Vector2 pos  ){
		int numInnerBoxes = 0;
		int size = 2;
		for ( int i = 0; i < boxes.Count; i++ )
		{
			Box item = boxes[i];
			// The int cast truncates toward zero, so a half-unit offset is detected for negative
			// centres as well.
			int intX = (int)pos.x;
			int intY = (int)pos.y;
			float diffX = Mathf.Abs ( pos.x - intX );
			float diffY = Mathf.Abs ( pos.y - intY );
			if ( diffX > 0 || diffY > 0 )
			{
				if ( diffX > 0 && diffY == 0 )
				{
					size = 2;
					if ( item.transform.localPosition.y == pos.y )
						if ( item.transform.localPosition.x + 0.5f == pos.x || item.transform.localPosition.x - 0.5f == pos.x )
							numInnerBoxes++;
				}
				else
					if ( diffX == 0 && diffY > 0 )
				{
					size = 2;
					if ( item.transform.localPosition.x == pos.x )
						if ( item.transform.localPosition.y + 0.5f == pos.y || item.transform.localPosition.y - 0.5f == pos.y )
							numInnerBoxes++;
				}
				else
					if ( diffX > 0 && diffY > 0 )
				{
					size = 4;
					if ( item.transform.localPosition.x + 0.5f == pos.x && item.transform.localPosition.y + 0.5f == pos.y || item.transform.localPosition.x + 0.5f == pos.x && item.transform.localPosition.y - 0.5f == pos.y || item.transform.localPosition.x - 0.5f == pos.x && item.transform.localPosition.y + 0.5f == pos.y || item.transform.localPosition.x - 0.5f == pos.x && item.transform.localPosition.y - 0.5f == pos.y )
						numInnerBoxes++;
				}
			}
			else
				if ( item.transform.localPosition == (Vector3)pos )
				numInnerBoxes = 2;
		}
		if ( numInnerBoxes >= size )
			number.transform.localPosition = centerOfMass;
	}
	
	/// <summary>
	/// Forwards hideMarker to every registered box.
	/// </summary>
	public virtual void  hideMarker (  ){
		for ( int i = 0; i < boxes.Count; i++ )
		{
			Box box = boxes[i];
			box.hideMarker ();
		}
	}
	
	/// <summary>
	/// The guards let this run even when setBoxes was never called.
	/// </summary>
	public virtual void  deleteItem (  ){
		if ( boxes != null )
			boxes.Clear ();
		if ( boxHolder )
			Destroy ( boxHolder.gameObject );
		if ( gameObject )
			Destroy ( gameObject );
	}
}
