/*
 * Holds a dust effect's animator at defaultBox on wake, switches it to drop_left on landing, and
 * destroys its target object.
 */
using UnityEngine;

[System.Serializable]
public class Dust : MonoBehaviour
{
	public GameObject objectToDelete;
	public Animator anim;
	
	public virtual void  Awake (  )
 { 
		anim.Play ( "defaultBox" );
	}
	
	public virtual void  onGround (  ){
		anim.Play ( "drop_left" );
	}
	
	public virtual void  deleteItem (  ){
		Destroy ( objectToDelete );
	}
}
