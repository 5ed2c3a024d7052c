using UnityEngine;

[System.Serializable]
public class BoxAsset : MonoBehaviour {
		// The object wich need to be removed to create a door.
		public GameObject objectToDelete;	
		/// <summary>
		/// Destroy is deferred to frame end; the wall persists until then.
		/// </summary>
		public void deleteItem () {
			//destroy a wall to make room for a door.
			Destroy(objectToDelete);
		}
}
