using UnityEngine;

/// <summary>
/// The character beside the boat. Game sends it its reactions: a charge above the task gives
/// "minCharge", one at or below it "maxCharge", a correct one "setChargeOK".
/// </summary>
[System.Serializable]
public class Piet : MonoBehaviour {

	public Animator anim;

	public virtual void letsDance () {
		anim.Play("dance");
	}

	public virtual void resetAnimation () {
		anim.Play("idle");
	}

	public virtual void playInsertAnim () {
		anim.Play("insert");
	}

	public virtual void minCharge () {
		anim.Play("minCharge");
	}

	public virtual void maxCharge () {
		anim.Play("maxCharge");
	}

	public virtual void setChargeOK () {
		anim.Play("chargeOK");
	}

	public virtual void resetIdle () {
		anim.Play("idle");
	}
}
