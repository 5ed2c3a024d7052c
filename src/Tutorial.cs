using UnityEngine;

/// <summary>
/// The tutorial clip player of the LevelInfo screen; each step names its clip, e.g. "03_cut".
/// </summary>
[System.Serializable]
public class Tutorial : MonoBehaviour {

	public Animator anim;

	public virtual void playAnimation (string clipName) {
		anim.Play(clipName);
	}
}
