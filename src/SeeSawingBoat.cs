/*
 * Shows, fades and removes a result boat. Start hides the highlights. The fadeIn coroutine waits
 * 0.15 seconds, scales the object to 0.8 and activates it, then starts ResultFadeIn and turns the
 * highlights on 0.2 seconds later. fadeOut plays ResultFadeOut, and onFadeOut destroys the object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SeeSawingBoat : MonoBehaviour
{
	public Animator animator;
	public Animator boat;
	public Animator reflection;
	public SpriteRenderer imageRenderer;
	
	public GameObject highlights;
	
	public virtual void  Start (){
		highlights.SetActive(false);
	}
	
	public virtual void  showBoat (){
		gameObject.SetActive(true);
	}
	
	public virtual void  hideBoat (){
		gameObject.SetActive(false);
	}
	
	public virtual void  fadeOut (){
		animator.Play("ResultFadeOut");
	}
	
	public virtual void  onFadeOut (){
		 Destroy(gameObject);
	}
	
	public virtual IEnumerator fadeIn() {
       yield return new WaitForSeconds(.15f);
       transform.localScale = new Vector3(.8f, .8f,.8f);
	   showBoat();
       yield return new WaitForSeconds(.00001f);
       animator.Play("ResultFadeIn");
       yield return new WaitForSeconds(.2f);
	   highlights.SetActive(true);
    }
}
