/*
 * Each Awake overwrites the static instance, so the component awakened last is kept.
 */
using UnityEngine;

[System.Serializable]
public class BoxSounds : MonoBehaviour
{
	[System.NonSerialized]
	public static BoxSounds instance = null;
	
	public virtual void  Awake (  )
 { 
		instance = this;
	}
	
	public static void  playSound ( string soundName  ){
	}
}
