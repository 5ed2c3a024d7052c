/*
 * A navigation dot that marks itself selected by showing its child "active"; init looks up that
 * child and hides it.
 */
using System;
using UnityEngine;

[Serializable]
public class NaviDot : MonoBehaviour
{
	public Transform active;
	int id;
	
	public virtual void init( int id )
	{
		this.id = id;
		active = transform.Find( "active" );
		setInactive();
	}
	
	public virtual void setActive(  )
	{
		active.gameObject.SetActive( true );
	}
	
	public virtual void setInactive(  )
	{
		active.gameObject.SetActive( false );
	}
}
