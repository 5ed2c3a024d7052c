/*
 * Animates a water reflection while enabled. Each frame it bobs the object up to 0.065 units below
 * its starting local y and back. Every 0.8 s it swaps which of two reflection sprites is shown. It
 * drifts the world x back and forth between about -1.5 and 1.5. All steps are fixed per frame, so
 * speed follows the frame rate. init colours the sprites, restarts the swap timer and shows the
 * panel. hidePanel and showPanel toggle the object, the blend sprite and the enable flag together.
 */
using UnityEngine;

public class WaterReflection : MonoBehaviour {

	public GameObject reflection01;
	public GameObject reflection02;
	public GameObject blend;
	public GameObject endPart;
	public GameObject endPart2;

	/// <summary>
	/// Captured once in Start; the bob range is measured from it.
	/// </summary>
	private Vector3 defaultPosition;
	private float startTime;

	public bool autoScroll = true;
	public bool autoPlay;
	public bool moveUpAndDown = true;
	private bool moveDown = true;
	private bool moveLeft = true;
	private bool enable;
	
	public void Start ()
	{
		// Must run before Update bobs, since the bounds depend on it.
		defaultPosition = transform.localPosition;

		if (!autoPlay) {
			hidePanel();
		} else {
			startTime = Time.time;
			reflection02.SetActive(false);
			showPanel();
		}
	}

	public void hidePanel(){
		enable = false;
		this.gameObject.SetActive(false);
		blend.SetActive(false);
	}

	public void showPanel()
	{
		enable = true;
		this.gameObject.SetActive(true);
		blend.SetActive(true);
	}

	public void reset()
	{
		hidePanel();
		// Resets world x to 0 and keeps y and z.
		transform.position = new Vector3(0, transform.position.y, transform.position.z);
		moveLeft = true;
		reflection01.SetActive(true);
		reflection02.SetActive(false);
	}

	public void init(Color32 color)
	{
		setColor(color);
		startTime = Time.time;
		reflection02.SetActive(false);
		showPanel();
	}

	public void setColor(Color32 color){
		reflection01.transform.GetComponent<SpriteRenderer>().color = color;
		reflection02.transform.GetComponent<SpriteRenderer>().color = color;
		blend.transform.GetComponent<SpriteRenderer>().color = color;
		endPart.transform.GetComponent<SpriteRenderer>().color = color;

		// endPart2 is optional; the other four sprites must exist.
		if (endPart2)
			endPart2.transform.GetComponent<SpriteRenderer>().color = color;
	}

	public void Update ()
	{
		if (enable)
		{
			//move reflection up and down
			if (moveUpAndDown)
			if (moveDown) {
				// For example, with default y at 0 it takes 130 steps of 0.0005 to reach -0.065,
				// then turns upward.
				if (transform.localPosition.y >= defaultPosition.y - (65/1000f)) {
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 0.0005f, transform.localPosition.z);
					if (transform.localPosition.y <= defaultPosition.y -(65/1000f))
						moveDown = false;
				}
			} else {
				if (transform.localPosition.y <= defaultPosition.y) {
					transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 0.0005f, transform.localPosition.z);

					if (transform.localPosition.y >= defaultPosition.y)
						moveDown = true;
				}
			}


			// The swap fires on the first frame past 0.8 s, so the interval is a little over 0.8
			// s.
			if (Time.time - startTime > 0.8f) {
				if (reflection01.activeSelf) {
					reflection01.SetActive(false);
					reflection02.SetActive(true);
				} else {
					reflection01.SetActive(true);
					reflection02.SetActive(false);
				}
				startTime = Time.time;
			}

			if (autoScroll) {
				//move reflection to left
				if (moveLeft) {
					// Leftward travel is faster: crossing 3 units takes 1500 frames leftward and
					// 3750 frames rightward.
					if (transform.position.x >= -1.5f) {
						transform.position = new Vector3(transform.position.x - 0.002f, transform.position.y, transform.position.z);
					} else {
						moveLeft = false;
					}
				} else {
					if (transform.position.x <= 1.5f) {
						transform.position = new Vector3(transform.position.x + 0.0008f, transform.position.y, transform.position.z);
					} else {
						moveLeft = true;
					}
				}
			}
		}
	}

}
