/*
 * Draws an animated outline around a box group. init hides the frame, parents it to the group and
 * centres it on the group's centerOfMass. It then insets the four corner pieces 0.1 units from the
 * edges of a boxWidth by boxHeight rectangle. fadeIn, started by name through Invoke, reactivates
 * the frame and plays the four line animators.
 */
using UnityEngine;

[System.Serializable]
public class HighlightAnim : MonoBehaviour
{
	public GameObject topLeft;
	public GameObject topRight;
	public GameObject bottomLeft;
	public GameObject bottomRight;
	public Animator topAnim;
	public Animator rightAnim;
	public Animator leftAnim;
	public Animator bottomAnim;
	
	public virtual void  init ( BoxBase scope  ){
		gameObject.SetActive ( false );
		transform.SetParent ( scope.transform );
		transform.localPosition = scope.centerOfMass;
		// Only x and y of each corner change; z keeps its prefab value. Example: boxWidth 3 and
		// boxHeight 2 put the corners at x = ±1.4 and y = ±0.9.
		float offset = 0.1f;
		float left = -scope.boxWidth / 2 + offset;
		Vector3 cornerPos = topLeft.transform.localPosition;
		cornerPos.x = left;
		topLeft.transform.localPosition = cornerPos;
		float top = scope.boxHeight / 2 - offset;
		cornerPos = topLeft.transform.localPosition;
		cornerPos.y = top;
		topLeft.transform.localPosition = cornerPos;
		float right = scope.boxWidth / 2 - offset;
		cornerPos = topRight.transform.localPosition;
		cornerPos.x = right;
		topRight.transform.localPosition = cornerPos;
		top = scope.boxHeight / 2 - offset;
		cornerPos = topRight.transform.localPosition;
		cornerPos.y = top;
		topRight.transform.localPosition = cornerPos;
		left = -scope.boxWidth / 2 + offset;
		cornerPos = bottomLeft.transform.localPosition;
		cornerPos.x = left;
		bottomLeft.transform.localPosition = cornerPos;
		float bottom = -scope.boxHeight / 2 + offset;
		cornerPos = bottomLeft.transform.localPosition;
		cornerPos.y = bottom;
		bottomLeft.transform.localPosition = cornerPos;
		right = scope.boxWidth / 2 - offset;
		cornerPos = bottomRight.transform.localPosition;
		cornerPos.x = right;
		bottomRight.transform.localPosition = cornerPos;
		bottom = -scope.boxHeight / 2 + offset;
		cornerPos = bottomRight.transform.localPosition;
		cornerPos.y = bottom;
		bottomRight.transform.localPosition = cornerPos;
		// Shows the frame once, after 0.2 seconds.
		Invoke ( "fadeIn" , 0.2f );
	}
	
	/// <summary>
	/// Invoke finds this method by its name, so renaming it breaks the delayed reveal.
	/// </summary>
	void  fadeIn (  ){
		gameObject.SetActive ( true );
		topLeft.SetActive ( true );
		topRight.SetActive ( true );
		bottomLeft.SetActive ( true );
		bottomRight.SetActive ( true );
		topAnim.Play ( "lineAnim" );
		bottomAnim.Play ( "lineAnim" );
		leftAnim.Play ( "lineAnim" );
		rightAnim.Play ( "lineAnim" );
	}
	
	/// <summary>
	/// Schedules both the frame object and this component for destruction.
	/// </summary>
	public virtual void  deleteItem (  ){
		Destroy ( gameObject );
		Destroy ( this );
	}
}
