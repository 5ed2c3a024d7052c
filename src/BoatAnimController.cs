/*
 * Relays the fade-out and fade-in calls to the grandparent object by SendMessage, with no error if
 * nothing receives them.
 */
using UnityEngine;

[System.Serializable]
public class BoatAnimController : MonoBehaviour
{
	public Animator anim;
	
	public virtual void  onResultFadeOut (){
		transform.parent.parent.SendMessage("onResultFadeOut", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void  onResultFadeIn (){
		transform.parent.parent.SendMessage("onResultFadeIn", SendMessageOptions.DontRequireReceiver);
	}
}
