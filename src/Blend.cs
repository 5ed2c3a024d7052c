/*
 * Builds a dark, clickable overlay at runtime. createBlend adds a sprite renderer, a loaded square
 * sprite tinted black at alpha 200, and a box collider that lets OnMouseUp fire the stored
 * callback. Callers then adjust its sorting order and callback, fade it in with iTween, and tear
 * it down with deleteBlend.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;

[Serializable]
public class Blend : MonoBehaviour 
{
	
	public GameObject blend;
	public SpriteRenderer spriteRenderer;
	public Boo.Lang.ICallable callback;
	public Transform parent;


	virtual public void createBlend(Transform parent, string blendName, string layerName, int zIndex, Vector2 scale, Vector2 coords, ICallable callback) {
		this.parent = parent;
		this.callback = callback;

		gameObject.name = blendName;
		gameObject.AddComponent (typeof(SpriteRenderer));
		gameObject.transform.localScale = scale;
		gameObject.transform.position = coords;
		// The renderer fetched here is the one the z-index and delete methods use, so createBlend
		// must run before them.
		spriteRenderer = gameObject.GetComponent (typeof(SpriteRenderer)) as SpriteRenderer;
		spriteRenderer.sprite = Resources.Load ("GUI/square",typeof(Sprite)) as Sprite;
		spriteRenderer.color = new Color32(0, 0, 0, 200);
		spriteRenderer.sortingLayerName = layerName;
		spriteRenderer.sortingOrder = zIndex;
		gameObject.AddComponent (typeof(BoxCollider));
	}

	virtual public int getZIndex() {
		return spriteRenderer.sortingOrder;
	}

	virtual public void setZIndex(int zIndex) {
		spriteRenderer.sortingOrder = zIndex;
	}

	virtual public void setCallback(ICallable callback) {
		this.callback = callback;
	}

	virtual public void setVisibility(bool  _bool) {
		gameObject.SetActive (_bool);
	}

	virtual public void fadeIn () {
		// ColorFrom animates from alpha 0 to the current colour over 0.35 seconds.
		Hashtable changeTo = iTween.Hash("a", 0f, "time", 0.35f, "easetype", "linear");
		iTween.ColorFrom(gameObject, changeTo);
	}

	virtual public GameObject deleteBlend() {
		iTween.Stop(gameObject);
		Resources.UnloadAsset(spriteRenderer.sprite);
		spriteRenderer.sprite = null;
		Destroy(gameObject.GetComponent(typeof(BoxCollider)));
		Destroy(gameObject);
		return null;
	}
		

	virtual public void OnMouseUp(){		
		if(callback != null)		
			callback.Call(new object[0]);
	}


}
