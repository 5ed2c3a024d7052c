/*
 * When sound effects are enabled, plays every child of the SoundEffects object whose name matches
 * and that has an audio source.
 */
using UnityEngine;

[System.Serializable]
public class SoundEffects : MonoBehaviour {
		
	public static void playSound (string soundName) {
		if(ScreenManager.enableSFX) {
			foreach (Transform effect in GameObject.Find("SoundEffects").transform) {
				AudioSource sound = effect.GetComponent<AudioSource>();
				if(sound && effect.name == soundName ) {
					sound.Play ();
				}
			}
		}
	}
}
