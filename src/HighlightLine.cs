/*
 * Hands deletion to its owning HighlightAnim when one is assigned.
 */
using UnityEngine;

[System.Serializable]
public class HighlightLine : MonoBehaviour
{
	public HighlightAnim holder;
	
	public virtual void  deleteItem (  ){
		if ( holder )
			holder.deleteItem ();
	}
}
