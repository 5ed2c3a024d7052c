/*
 * Panel that drops in from above the screen showing a task number and slows until it reaches
 * endPos. After 0.25 s it calls scope.addBoxes once. reset hides it and parks it above the screen,
 * and fadeIn repositions it, sets the label and starts the drop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TaskPanel : MonoBehaviour
{
	GameScreen scope;
	public Text label;
	public Animator anim;
	bool move;
	bool addDelay;
	float endPos = 5.3f;
	float speed = 0.6f;
	float speedLimiter = 0.005f;
	float addStartTime;
	
	public virtual void init( GameScreen scp )
	{
		scope = scp;
	}
	
	public virtual void prepare( int task )
	{
		label.text = string.Empty + task;
	}
	
	public virtual void reset(  )
	{
		anim.Play( "default" );
		Vector3 tempPos = transform.position;
		// Parks the panel 1.5 units above the top edge, half the screen height.
		tempPos.y = 1.5f + ( Utils.getScreenSize().y / 2 );
		transform.position = tempPos;
		gameObject.SetActive( false );
		// The drop starts at 0.25 per frame after a reset; the field's 0.6 applies only if fadeIn
		// runs first.
		speed = 0.25f;
		move = false;
	}
	
	public virtual void fadeIn( int task )
	{
		anim.SetTrigger( "goOut" );
		Vector3 tempPos = transform.position;
		tempPos.y = 1.5f + ( Utils.getScreenSize().y / 2 );
		transform.position = tempPos;
		label.text = string.Empty + task;
		gameObject.SetActive( true );
		move = true;
	}
	
	public virtual void fadeOut(  )
	{
		anim.Play( "task_out_01" );
	}
	
	public virtual void Update(  )
	{
		if ( move ) 
		{
			// Steps are per frame and shrink by 0.005 while they stay positive: from 0.25 the step
			// falls to 0.005 after 49 frames and holds there.
			if ( transform.position.y - speed > endPos ) 
			{
				Vector3 tempPos = transform.position;
				tempPos.y = transform.position.y - speed;
				transform.position = tempPos;
				if ( speed - speedLimiter > 0 ) 
				{
					speed -= speedLimiter;
				}
			}
			else
			{
				Vector3 tempPos2 = transform.position;
				tempPos2.y = endPos;
				transform.position = tempPos2;
				move = false;
				addDelay = true;
				addStartTime = Time.time;
			}
		}
		// addBoxes fires on the first frame at least 0.25 s after the panel settles; clearing
		// addDelay first keeps it to one call.
		if ( addDelay && !( Time.time < ( addStartTime + 0.25f ) ) ) 
		{
			addDelay = false;
			scope.addBoxes();
		}
	}
}
