using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The highlight animation. Its text child moves with the clip; getTextPosition publishes that
/// offset for BoxHighlight.
/// </summary>
[System.Serializable]
public class Higlights : MonoBehaviour {

	public Transform text;
	public Animator anim;

	public virtual void getTextPosition () {
		AnimationInterface.textPosition = text.localPosition;
	}

	/// <summary>
	/// The first entry names the state to play, e.g. "wiggle flag".
	/// </summary>
	public virtual void playAnimationParam (List<string> param) {
		anim.Play(param[0]);
	}
}
