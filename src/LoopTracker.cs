/*
 * Holds the game's music loops and tracks which one is current, so fadeOutCurrentSound fades
 * whichever loop toggleLoop or startLoops last started. toggleLoop stops no other loop.
 */
using UnityEngine;

[System.Serializable]
public class LoopTracker : MonoBehaviour {
	public AudioLoop startLoop;
	public AudioLoop menuLoop;
	public AudioLoop gameLoop1;
	public AudioLoop gameLoop2;
	public AudioLoop resultLoop;
	public AudioLoop paketLoop;
	public AudioLoop currentSound;



	public virtual void startLoops () {
		startLoop.playSound ();
		currentSound = startLoop;
	}

	public virtual void fadeOutCurrentSound() {
		currentSound.fadeOut();
	}

	public virtual void toggleLoop (string loopName) {
	
		if(loopName == "startLoop") {
			startLoop.playSound ();
			currentSound = startLoop;
		} else if (loopName == "menuLoop") {
			menuLoop.playSound ();
			currentSound = menuLoop;
		} else if (loopName == "gameLoop") {
			// Range(0, 2) on ints yields 0 or 1, picking either game loop with equal chance.
			int soundNumber = UnityEngine.Random.Range(0, 2);
			if(soundNumber == 0) {
				gameLoop1.playSound ();
				currentSound = gameLoop1;
			} else {
				gameLoop2.playSound ();
				currentSound = gameLoop2;
			}
		} else if (loopName == "resultLoop") {
			resultLoop.playSound ();
			currentSound = resultLoop;
		} else if (loopName == "paketLoop") {
			paketLoop.playSound ();
			currentSound = paketLoop;
		} 
	}

	public virtual void enableLoops (bool enable) {
		if(!enable) {
			startLoop.mute();
			menuLoop.mute ();
			gameLoop1.mute ();
			gameLoop2.mute ();
			resultLoop.mute ();
		} else 
			startLoop.playSound ();
	}
}
