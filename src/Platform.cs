/*
 * Sets up one boat platform: Awake finds the dot, highlight and base children, gives each a
 * sorting order of 0 and a local z of 0.5 or 1, and removes the dot when hasDot is off.
 * setHighlight toggles the highlight child. setOccupied hides the whole platform and resetPlatform
 * shows it again.
 */
using UnityEngine;

[System.Serializable]
public class Platform : MonoBehaviour
{
	public bool hasDot = true;
	public bool occupied;

	private GameObject highlight;
	public SpriteRenderer baseRenderer;
	public SpriteRenderer dotRenderer;
	public SpriteRenderer highlightRenderer;
	
	public virtual void  Awake (){
		// A platform without a dot drops its dot child if one exists, but the highlight and base
		// children are still required.
		if(!hasDot) {
			if(transform.Find("dot")) Destroy(transform.Find("dot").gameObject);
		} else {
			dotRenderer = transform.Find("dot").GetComponent<SpriteRenderer>();
			dotRenderer.sortingOrder = 0;
			float zChangeLayer = 0.5f;
			Vector3 pos = dotRenderer.transform.localPosition;
				pos.z = zChangeLayer;
			dotRenderer.transform.localPosition = pos;
		}
		
		
		highlight = transform.Find("highlight").gameObject;
		highlight.SetActive(false);
			Vector3 posHigh = highlight.transform.localPosition;
					posHigh.z = 1;
			highlight.transform.localPosition = posHigh;
		highlightRenderer = highlight.GetComponent<SpriteRenderer>();
		highlightRenderer.sortingOrder = 0;
		
		baseRenderer = transform.Find("base").GetComponent<SpriteRenderer>();
		baseRenderer.sortingOrder = 0;
			int zChangeBase = 1;
			Vector3 posBase = baseRenderer.transform.localPosition;
					posBase.z = zChangeBase;
			baseRenderer.transform.localPosition = posBase;
	}
	
	public virtual void  setHighlight ( bool  @bool  ){
		highlight.SetActive(@bool);
	}
	
	public virtual void  setOccupied (){
		occupied = true;
		gameObject.SetActive(false);
	}
	
	public virtual void  resetPlatform (){
		occupied = false;
		gameObject.SetActive(true);
	}
	
}
