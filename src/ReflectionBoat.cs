/*
 * Provides empty onArrive and playWoosh methods with the same names as Boat's.
 */
using UnityEngine;

[System.Serializable]
public class ReflectionBoat : MonoBehaviour
{
	
	public virtual void  onArrive (){
	}
	public virtual void  playWoosh (){
	}
}
