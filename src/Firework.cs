/*
 * Firework that stays hidden until its delay ends, then shows itself and plays "explosion". Only
 * the instance with id 1 plays the sound.
 */
using System;
using UnityEngine;

[Serializable]
public class Firework : MonoBehaviour
{
	public Animator anim;
	int id;
	
	public virtual void init( float delay, int i )
	{
		gameObject.SetActive( false );
		Invoke( "explode", delay );
		id = i;
	}
	
	public virtual void explode(  )
	{
		gameObject.SetActive( true );
		anim.Play( "explosion" );
		if ( id == 1 ) 
		{
			SoundEffects.playSound( "firework" );
		}
	}
}
