/*
 * Shows an upper-cased title near the top edge of a box group, floats it 1.2 units upward with
 * iTween and then removes it once the move completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class HighlightLabel : MonoBehaviour
{
	
	public virtual void  init ( BoxBase scope , string labelText  ){
		transform.SetParent ( scope.transform.parent );
		transform.position = scope.transform.position + (Vector3)scope.centerOfMass;
		// Example: a group of height 2 puts the label 0.75 above its centre.
		float top = transform.position.y + ( scope.boxHeight / 2 - 0.25f );
		Vector3 labelPos = transform.position;
		labelPos.y = top;
		transform.position = labelPos;
		top = transform.position.y + 1.2f;
		transform.Find ( "UIElements/Title" ).GetComponent < Text > (  ).text = labelText.ToUpper (  );
        // onComplete calls deleteLabel by name on this object, so that method must keep its name.
        iTween.MoveTo(gameObject, iTween.Hash("y", top, "easeType", "easeOutQuad", "speed", 2.0f, "onComplete", "deleteLabel", "onCompleteTarget", gameObject));
	}
	
	public virtual IEnumerator  deleteLabel (  ){
		yield return new WaitForSeconds ( 0.1f );
		Destroy ( gameObject );
	}
	
	public virtual void  deleteItem (  ){
        iTween.Stop(gameObject);
		Destroy ( gameObject );
	}
}
