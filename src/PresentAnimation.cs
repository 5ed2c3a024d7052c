/*
 * Passes onExplode and deleteItem calls on to its Present.
 */
using UnityEngine;

[System.Serializable]
public class PresentAnimation : MonoBehaviour {

	public Present scope;
	public virtual void onExplode() {
		scope.addPresent();
	}

	public virtual void deleteItem() {
		scope.deleteItem();
	}
}
