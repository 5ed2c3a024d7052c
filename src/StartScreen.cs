/*
 * Title screen that moves the settings button to the right edge, inset by 0.64, and hides itself
 * on Start. Clicks open ThemeSelection or Settings only while no object named "blend" exists. The
 * started flag is reset in showPanel, so ThemeSelection is requested at most once per showing.
 */
using System;
using UnityEngine;

[Serializable]
public class StartScreen : MonoBehaviour
{
	public ScreenManager screenManager;
	bool started;
	
	public virtual void Start(  )
	{
		GameObject obj = GameObject.Find( "UIElements/btnSettings" );
		if ( obj ) 
		{
			Vector3 tempPos = obj.transform.position;
			tempPos.x = Main.screenWidth - 0.64f;
			obj.transform.position = tempPos;
		}
		hidePanel();
	}
	
	public virtual void hidePanel(  )
	{
		gameObject.SetActive( false );
	}
	
	public virtual void showPanel(  )
	{
		started = false;
		gameObject.SetActive( true );
		screenManager.fadeOut();
	}
	
	public virtual void onClick(  )
	{
		if ( !GameObject.Find( "blend" ) && !started ) 
		{
			started = true;
			screenManager.AddScreen( "ThemeSelection", null, false );
		}
	}
	
	public virtual void onClickSettings(  )
	{
		if ( !GameObject.Find( "blend" ) ) 
		{
			screenManager.AddScreen( "Settings", null, false );
		}
	}
	
	public virtual void onClickParent(  )
	{
	}
}
