/*
 * Builds one boat of a convoy. It loads a boat sprite under this object, seats the given cargo box
 * on the boat's platform, measures the boat and hides it to the left of its target. It passes the
 * x position for the next boat to the callback, then slides in toward xPos after a delay that
 * grows with id. A boat marked as last asks the Convoy to reset its container once it has moved
 * past the right edge of the screen.
 */
using System;
using UnityEngine;

[Serializable]
public class ConvoyBoat : MonoBehaviour
{
	Convoy scope;
	public float xPos;
	GameObject boat;
	public Vector3 size;
	int id;
	bool move;
	float speed = 0.9f;
	SeeSawingBoat boatClass;
	int task;
	public bool isLastBoat;
	GameObject charge;
	
	public virtual void init( Convoy scp, Boo.Lang.ICallable callback, float x, string name, int i, StaticBoxBase tempCharge )
	{
		scope = scp;
		xPos = x;
		id = i;
		charge = tempCharge.gameObject;
		boat = Utils.GetGameObject( "boats/" + name + "_Sprite" );
		boat.transform.SetParent( transform );
		boat.transform.localScale = new Vector3( 0.7f, 0.7f, 0.7f );
		
		float tempY = transform.position.y;
		Vector3 tempPos = boat.transform.position;
		tempPos.y = tempY;
		boat.transform.position = tempPos;
		
		Transform imageBG = boat.transform.Find( "boat/image/platform" ).transform;
		Transform imageContainer = boat.transform.Find( "boat/image" ).transform;
		
		charge.transform.SetParent( imageContainer );
		charge.transform.localScale = new Vector3( 1, 1, 1 );
		tempCharge.boxHolder.transform.localPosition = new Vector3( 0, 0, 0 );
		// The box x is the platform's local x plus the box's finalPosition; the y uses the
		// absolute bottomBorder, so a negative border still lifts the box onto the platform.
		float offsetX = imageBG.localPosition.x + tempCharge.finalPosition;
		Vector3 tempPos2 = charge.transform.localPosition;
		tempPos2.x = offsetX;
		charge.transform.localPosition = tempPos2;
		float offsetY = imageBG.localPosition.y + Mathf.Abs( tempCharge.bottomBorder );
		Vector3 tempPos3 = charge.transform.localPosition;
		tempPos3.y = offsetY;
		charge.transform.localPosition = tempPos3;
		Vector3 tempPos4 = charge.transform.position;
		tempPos4.z = 0;
		charge.transform.position = tempPos4;
		transform.rotation = Quaternion.identity;
		
		charge.gameObject.SetActive( true );
		
		boatClass = boat.GetComponent<SeeSawingBoat>();
		
		// The renderer bounds are read while still active; the boat is hidden until moveIn runs.
		size = boatClass.imageRenderer.bounds.size;
		gameObject.SetActive( false );
		
		// Example: xPos 10 and a boat 3 wide give (10 - 5.34) - 3 + 4 = 5.66 for the next boat.
		float nextXPos = ( ( xPos - 5.34f ) - size.x ) + 4;
		Vector3 tempPos5 = transform.position;
		// The start point is left of the target by half the screen width plus half the boat width.
		tempPos5.x = xPos - ( Utils.getScreenSize().x / 2 ) - ( size.x / 2 );
		transform.position = tempPos5;
		callback.Call( new object[]{nextXPos} );
		// Staggers the arrivals: id 0 waits 0.4 s and id 11 waits 2.4 s.
		float delay = 0.4f + ( id / 5.5f );
		Invoke( "moveIn", delay );
	}
	
	public virtual void moveIn(  )
	{
		gameObject.SetActive( true );
		move = true;
	}
	
	public virtual void deleteItem(  )
	{
		// Cancels a pending moveIn so it cannot run on an object that is being destroyed.
		CancelInvoke( "moveIn" );
		if ( charge && charge.GetComponent<StaticBoxBase>() ) 
		{
			charge.GetComponent<StaticBoxBase>().deleteItem();
		}
		UnityEngine.Object.Destroy( charge );
		UnityEngine.Object.Destroy( gameObject );
		UnityEngine.Object.Destroy( this );
	}
	
	public virtual void Update(  )
	{
		if ( move ) 
		{
			if ( gameObject.transform.position.x < xPos ) 
			{
				// speed drops by 2 per second, so each step exp(speed) * dt * 4 shrinks from about
				// 9.8 units/s at the start to 4 units/s after 0.45 s. The exponential stays above
				// zero, so the boat always reaches xPos.
				speed -= Time.deltaTime * 2;
				float slowly = Mathf.Exp( speed ) * Time.deltaTime;
				Vector3 tempPos = transform.position;
				tempPos.x = transform.position.x + ( slowly * 4 );
				transform.position = tempPos;
			}
			else
			{
				// Snaps to xPos so the last step's overshoot is removed.
				move = false;
				Vector3 tempPos2 = transform.position;
				tempPos2.x = xPos;
				transform.position = tempPos2;
			}
		}
		if ( isLastBoat ) 
		{
			// resetContainter is called on every frame for as long as this condition holds.
			if ( transform.position.x - size.x > Utils.getScreenSize().x / 2 ) 
			{
				scope.resetContainter();
			}
		}
	}
}
