/*
 * Shows the logo and then switches to the Game scene, keeping this object through the load; the
 * pen and sound methods do nothing.
 */
using UnityEngine;

[System.Serializable]
public class LogoAnimation : MonoBehaviour
{
	public virtual void  Start (){
	// Runs loadScene once after 2.5 seconds.
	Invoke("loadScene",2.5f);
	}
	
	public virtual void  loadScene (){
	DontDestroyOnLoad(gameObject);
		Application.LoadLevel("Game");
	}
	
	public virtual void  playPen (){
	}
	
	public virtual void  playSound1 (){
	}
	
	public virtual void  playSound2 (){
	}
	
	public virtual void  playSound3 (){
	}
}
