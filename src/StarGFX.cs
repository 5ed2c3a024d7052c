/*
 * Star graphic whose write-only setActive converts any value to bool to show or hide gfxActive;
 * gfxInactive is not touched.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class StarGFX : MonoBehaviour
{
	public GameObject gfxActive;
	public GameObject gfxInactive;
	
	public virtual object setActive
	{
		set
		{
			if ( RuntimeServices.ToBool( value ) ) 
			{
				gfxActive.SetActive( true );
			}
			else
			{
				gfxActive.SetActive( false );
			}
		}
	}

	public virtual void Main(  )
	{
	}
}
