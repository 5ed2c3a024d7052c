using UnityEngine;

[System.Serializable]
public class PlayClipAndDelete : MonoBehaviour
{
	// Script when attached to a gameobject will play a clip called 
	// 'clipNameToPlayToEnd' and delete the 'gameObjectToDelete' once 
	// the clip has finished playing
	
	public GameObject gameObjectToDelete;
	public string clipNameToPlayToEnd;
	
	public virtual void  Update (){
		Animator a = GetComponent<Animator>();
		
		// Deletes the target as soon as layer 0 is no longer in the named state, so a wrong name
		// deletes it on the first frame.
		if(!a.GetCurrentAnimatorStateInfo(0).IsName(clipNameToPlayToEnd)) finish();
	}
	
	public virtual void finish(){
		Destroy(gameObjectToDelete);
	}
}
