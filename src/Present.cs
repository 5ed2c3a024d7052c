/*
 * Shows a clickable present for the game end screen. init colours its knot from the harbour theme
 * and plays idle, and clicks are accepted after 0.7 s. The first accepted click fades the music,
 * plays sounds and starts the explosion animation.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Present : MonoBehaviour {

	public Animator anim;
	public SpriteRenderer slipKnot;
	private GameEndScreen scope;
	private PresentAnimation animClass;
	public ScreenManager screenManager;
	private bool clicked;
	private bool isInit;

	public virtual void Awake() {
		gameObject.SetActive(false);
		isInit = false;
	}
	
	public virtual void init(GameEndScreen scp) {
		scope = scp;
		screenManager = ScreenManager.GetInstance();
		anim.StopPlayback();
		clicked = false;
		slipKnot.color = Utils.getColor(screenManager.CurrentHarbour.colorTheme, "presentColor");
		gameObject.SetActive(true);
		anim.Play("idle");
		Invoke("setInit",0.7f);
	}

	public virtual void setInit() {
		isInit = true;
	}

	public virtual void hitPresent() {
		// clicked makes the click one-shot, and isInit blocks clicks before setInit.
		if(!clicked && isInit) {
			print("******************************");
			clicked = true;
			isInit = false;
			screenManager.loopTracker.fadeOutCurrentSound();
			SoundEffects.playSound("snare");
			SoundEffects.playSound("buttonClick");
			setExplosion();
		}
	}

	public virtual void setExplosion() {
		anim.StopPlayback();
		anim.Play("explosion");
	}

	public virtual void addPresent() {
		scope.addPresent();
	}

	public virtual void deleteItem() {
		anim = null;
		Destroy(gameObject);
	}

}
