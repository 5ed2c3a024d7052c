/*
 * Plays the snap_bottom animation on request and destroys its assigned object on deleteItem.
 */
using UnityEngine;

[System.Serializable]
public class BoxSlice : MonoBehaviour
{
	public GameObject objectToDelete;
	public Animator anim;
	
	public virtual void  playAnim (  ){
		anim.Play ( "snap_bottom" );
	}
	
	public virtual void  deleteItem (  ){
		Destroy ( objectToDelete );
	}
}
