/*
 * Each frame, moves a label relative to this object's starting position, using the shared
 * AnimationInterface.textPosition with y scaled by anim's vertical scale. The object destroys
 * itself once the label's y stops changing between frames.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityEngine.UI;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public class BoxHighlight : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform labelTransform;
	public UnityEngine.UI.Text label;
	public UnityEngine.Transform anim;
	public string labelID;
	private UnityEngine.Vector2 defaultPosition;
	private float lastYPos;

	public virtual void Start()
	{
		this.defaultPosition = this.transform.position;
		string newLabel = Utils.getLocatedLabel(this.labelID);
		this.label.text = newLabel;
	}

	public virtual void Update()
	{
		this.anim.GetComponent("Higlights").SendMessage("getTextPosition");
		UnityEngine.Vector3 labelPosition = this.labelTransform.position;
		labelPosition.x = this.defaultPosition.x + AnimationInterface.textPosition.x;
		this.labelTransform.position = labelPosition;
		labelPosition = this.labelTransform.position;
		labelPosition.y = this.defaultPosition.y + AnimationInterface.textPosition.y * this.anim.localScale.y;
		this.labelTransform.position = labelPosition;
		// lastYPos starts at 0, so a label whose first computed y is exactly 0 is destroyed on the
		// first frame.
		if(this.lastYPos == this.labelTransform.position.y)
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
		this.lastYPos = this.labelTransform.position.y;
	}
}
