/*
 * Sets up a boat and its mirrored reflection. Awake binds both Animators, and each animation
 * method plays the same state or trigger on both so they stay in step. init must run before the
 * game methods: it caches the ScreenManager, snaps the boat's grandparent to the waterline and
 * gathers the Platform children. When the current game carries a charge, init also builds a
 * StaticBoxBase on the first platform and marks the platforms it covers. resetBoat and
 * resetPlatforms undo that work, and since staticBoxBase and chargeNum are static, every Boat
 * shares them.
 */
using UnityEngine;

[System.Serializable]
public class Boat : MonoBehaviour
{
	public System.Collections.Generic.List<Platform> platforms;
	public bool preallocate;
	public BoxBase boxBase;
	public BoxBase charge;
	
	private int max = 5;
	private ScreenManager screenManager;
	
	/**
	* Platform Variables
	*/
	public SpriteRenderer platform;

	public Transform platformHolder;
	
	private string chargeName;
	[System.NonSerialized]
	public static int chargeNum;

	[System.NonSerialized]
	public static StaticBoxBase staticBoxBase;
	
	private Animator anim;
	private Animator reflectionAnim;
	public virtual void  Awake (){
		anim = transform.GetComponent<Animator>();
		anim.enabled = true;
		anim.ResetTrigger("LeaveHabour");
		// The reflection sits under the same grandparent as this boat, at Reflection/Boat, so
		// deleteBoat removes it along with the boat.
		reflectionAnim = transform.parent.transform.parent.Find("Reflection/Boat").GetComponent<Animator>();
		reflectionAnim.enabled = true;
		reflectionAnim.ResetTrigger("LeaveHabour");
		
	}
	
	public virtual void init (){
		screenManager = ScreenManager.GetInstance();
		
		GameObject waterLine = GameObject.Find("waterline");
		Vector3 boatPosition = transform.parent.parent.transform.localPosition;
		boatPosition = waterLine.transform.localPosition;
		transform.parent.parent.transform.localPosition = boatPosition;


		platforms = new System.Collections.Generic.List<Platform>();
		platformHolder = transform.Find("Platforms");

		foreach(Transform platform in platformHolder){

			Platform platformObj = platform.GetComponent<Platform>();

			// Children without a Platform component are skipped.
			if(platformObj) platforms.Add(platformObj);
		}
		if(screenManager.CurrentGame != null){
			max = screenManager.CurrentGame.task;
			
			chargeName = screenManager.CurrentGame.boat.chargeName;
			chargeNum = screenManager.CurrentGame.boat.chargeValue;
			
			// A charge is built only for a positive value and a name other than the text 0.
			if(screenManager.CurrentGame.boat.chargeValue > 0 && chargeName != "0") {
				preallocate = true;
				
				GameObject box = Utils.GetGameObject("Boxes/" + chargeName.ToUpper());//create charge
				// The BoxBase on the fetched object is swapped for a StaticBoxBase before init is
				// called on it.
				Destroy(box.GetComponent<BoxBase>());
				
				box.AddComponent<StaticBoxBase>();
				staticBoxBase = box.GetComponent<StaticBoxBase>();
				
				staticBoxBase.init(chargeNum, screenManager.CurrentGame.hideNumber);
				
				staticBoxBase.transform.rotation = Quaternion.identity;
				staticBoxBase.transform.SetParent(transform);
				
				// This needs at least one Platform under Platforms.
				Platform platform = platforms[0];
				
				Vector3 pos = staticBoxBase.transform.position;
					pos.x = platform.transform.position.x;
				staticBoxBase.transform.position = pos;
				
				// Example: a platform at world y 2 with local y -1 puts the charge at 2 + 0.5 + 1
				// = 3.5.
				float finalPosition = platform.transform.position.y +0.5f + Mathf.Abs(platform.transform.localPosition.y);
				
				pos = staticBoxBase.transform.position;
					pos.y = finalPosition;
				staticBoxBase.transform.position = pos;
				staticBoxBase.transform.localRotation = Quaternion.identity;
				
			
				// This runs after the charge is placed, because it measures box positions against
				// the platforms.
				occupyPlatform();
			}
			
			
		}
		
	}
	
	public virtual void  resetBoat (){
		clearCharge();
		
		
		if(staticBoxBase) staticBoxBase.deleteItem();
		
		for(int i =0; i < platforms.Count; i++){
			Platform platform = platforms[i];
			// resetPlatform reactivates the platforms that occupyPlatform hid.
			platform.resetPlatform();
		}
		preallocate = false;
		
		chargeNum = 0;
	}
	
	public virtual void  setToDefaultPosition (){
		anim.Play("defaultBoat");
		reflectionAnim.Play("defaultBoat");
	}
	
	public virtual void setToStartPosition(){
		anim.Play("startPosition");
		reflectionAnim.Play("startPosition");
	}
	
	public virtual void  moveIn (){
		anim.Play("Boat Arrives");
		reflectionAnim.Play("Boat Arrives");
	}
	
	public virtual void  clearCharge (){
		if(charge) {
			charge.deleteItem();
			charge = null;
		}
		
	}

	public virtual void  occupyPlatform (){
		for(int i =0; i < platforms.Count; i++){
			
			
			Transform platform = platforms[i].transform;
			for(int j =0; j < staticBoxBase.boxes.Count; j++){
				Transform box = staticBoxBase.boxes[j].transform;
				
				Vector2 dist = (platform.position - box.position);
				
				// A platform counts as covered when any box lies within 0.5 horizontally and 1.5
				// vertically of it, and setOccupied then hides it.
				if(Mathf.Abs(dist.y) > 1.5f || Mathf.Abs(dist.x) > 0.5f) continue;
				
				
				
				platform.GetComponent<Platform>().setOccupied();
			
			}
		}
	}

	public virtual void  resetPlatforms (){
		for(int i =0; i < platforms.Count; i++){
			Platform platform = platforms[i];
			platform.setHighlight(false);
		}
		
		if(staticBoxBase) staticBoxBase.hideMarker();
	}
	
	
	Vector2 _bounds;
	public virtual Vector2 bounds {
		get{
			
			// This uses the single platform SpriteRenderer, not the platforms list. Example: x 3
			// with a sprite width of 2 gives (2, 4).
			float platformX = platform.transform.position.x;
			float range = platform.bounds.size.x /2;
			
			_bounds = new Vector2(platformX-range, platformX+range);
			
			return _bounds;
		}
		
	}
	
	public virtual void onArrive (){
		
		// screenManager is set only in init, so arrival must come after init.
		screenManager.gameScreen.onBoatArrive();
		
	}
	
	
	
	
	public virtual void  leaveHabour (){
		anim.SetTrigger("LeaveHabour");
		
		reflectionAnim.SetTrigger("LeaveHabour");
	}
	
	
	
	public virtual void  playWoosh (){
		SoundEffects.playSound("woosh");
	}
	
	
	public virtual void  deleteBoat (){
		if(boxBase) boxBase.deleteItem();
		anim = null;
		Destroy(transform.parent.parent.gameObject);
	}
}
