/*
 * Plays one music track with a per-frame fade-out: playSound restarts it at maxVolume, fadeOut
 * only raises a flag, and Update lowers the volume until the object deactivates itself, all gated
 * by the static music switch.
 */
using UnityEngine;

[System.Serializable]
public class AudioLoop : MonoBehaviour {

	public AudioSource sound;
	public float maxVolume = 1;
	bool fadingOut = false;
	bool fadeIn = false;

	public virtual void Start () {
		gameObject.SetActive (false);
		sound.enabled = false;
	}

	public virtual void playSound () {
		if(ScreenManager.enableMusic) {
			fadingOut = false;
			gameObject.SetActive(true);
			sound.enabled = true;
			sound.volume = maxVolume;
			sound.Play ();		
		}
	}

	public virtual void fadeOut () {
		fadingOut = true;
	}

	public virtual void mute () {
		sound.enabled = false;
		gameObject.SetActive(false);
	} 

	public virtual void Update () {
		if(ScreenManager.enableMusic) {
			if(fadingOut) {
				if(sound.volume >= 0.00f) {
					// Starting from a volume of 1, fifty frames reach zero.
					sound.volume -= 0.02f;
					if(sound.volume <= 0) {
						fadingOut = false;
						sound.volume = 0f;
						gameObject.SetActive(false);
					}
				}
			}
		}
	}
		
}
