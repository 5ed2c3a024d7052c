/*
 * Builds a row of boats one at a time as children of this object, then slides the whole row to the
 * right. init resets the state and adds the first boat. Each ConvoyBoat gets a callback to
 * addBoat, so it can ask for the next boat at an x position it supplies. When the names run out,
 * the most recent boat is flagged as the last and movement starts. deleteConvoy clears the
 * reflection, the boats and the children, and puts the container back at x 0.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public class Convoy : UnityEngine.MonoBehaviour
{
	public WaterReflection waterReflection;
	private List<string> boats;
	private List<ConvoyBoat> convoyBoats = new List<ConvoyBoat>();
	private int counter;
	private float xPos;
	private bool move;
	private ConvoyBoat convoyBoat;
	private LevelData levelData;
	private List<StaticBoxBase> chargeList;

	public virtual void init(List<string> boatNames, LevelData currentLevel, List<StaticBoxBase> charge)
	{
		this.boats = boatNames;
		this.levelData = currentLevel;
		this.chargeList = charge;
		this.convoyBoats = new List<ConvoyBoat>();
		this.counter = 0;
		this.xPos = 0;
		this.addBoat(this.xPos);
	}

	public virtual void addBoat(float xPos)
	{
		if(this.counter < this.boats.Count)
		{
			string boatName = this.boats[this.counter];
			// chargeList is indexed in step with the boat names, so it needs at least as many
			// entries as there are names.
			StaticBoxBase boatCharge = this.chargeList[this.counter];
			this.counter++;
			UnityEngine.GameObject boatHolder = new UnityEngine.GameObject();
			// counter has already been incremented, so names are one-based: the first boat is
			// named boat1.
			boatHolder.name = RuntimeServices.op_Addition("boat", ((object)this.counter));
			boatHolder.transform.SetParent(this.transform);
			UnityEngine.Vector3 boatPosition = boatHolder.transform.localPosition;
			boatPosition.y = 0;
			boatHolder.transform.localPosition = boatPosition;
			this.convoyBoat = boatHolder.AddComponent<ConvoyBoat>();
			this.convoyBoats.Add(this.convoyBoat);
			this.convoyBoat.init(this, new CallableAction<float>(this.addBoat), xPos, boatName, this.counter, boatCharge);
		}
		else
		{
			this.convoyBoat.isLastBoat = true;
			this.move = true;
		}
	}

	public virtual void startDeleteConvoy()
	{
		// A one-off call after one second.
		this.Invoke("deleteConvoy", 1f);
	}

	public virtual void resetContainter()
	{
		// Puts the first boat's right edge at x = -screenWidth/2. Example: screen width 10 and a
		// first boat at local x 2 with width 4 give -(5 + (2 + 2)) = -9.
		float containerX = -(Utils.getScreenSize().x / 2 + (this.convoyBoats[0].transform.localPosition.x + this.convoyBoats[0].size.x / 2));
		UnityEngine.Vector3 containerPosition = this.transform.position;
		containerPosition.x = containerX;
		this.transform.position = containerPosition;
	}

	public virtual void deleteConvoy()
	{
		// Drops any pending delayed call, so a direct call is not followed by a second deletion
		// one second later.
		this.CancelInvoke("deleteConvoy");
		this.waterReflection.reset();
		foreach (ConvoyBoat convoyBoat in this.convoyBoats)
		{
			convoyBoat.deleteItem();
		}
		foreach (Transform anim in this.transform)
		{
			UnityEngine.Object.Destroy(anim.gameObject);
		}
		this.convoyBoats = new List<ConvoyBoat>();
		this.move = false;
		UnityEngine.Vector3 containerPosition = this.transform.position;
		containerPosition.x = 0;
		this.transform.position = containerPosition;
	}

	public virtual void Update()
	{
		if(this.move)
		{
			// Moves 2 world units per second, scaled by deltaTime so the speed does not depend on
			// frame rate.
			this.transform.position += new UnityEngine.Vector3(2 * UnityEngine.Time.deltaTime, 0, 0);
		}
	}
}
