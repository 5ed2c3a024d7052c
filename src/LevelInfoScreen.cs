/*
 * Tutorial screen that moves through animation clips on each click and then starts the game.
 * showPanel resets the counter to 1, plays "03_cut" and fades in. The following three clicks play
 * the next clips and change the title. The fourth click opens Game with the stored level data and
 * destroys this screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LevelInfoScreen : MonoBehaviour
{
	public ScreenManager screenManager;
	public GameObject btnBack;
	public GameObject tutorialObject;
	public LevelData dat;
	public Text title;
	int counter = 1;
	
	public virtual void Start(  )
	{
		Vector3 tempPos = btnBack.transform.position;
		// Places the back button at the left screen edge, inset by 0.64.
		tempPos.x = -( Main.screenWidth - 0.64f );
		btnBack.transform.position = tempPos;
		title = transform.Find( "UIElements/Title" ).GetComponent<Text>();
	}
	
	public virtual void hidePanel(  )
	{
		if ( gameObject ) 
		{
			gameObject.SetActive( false );
		}
	}
	
	public virtual void showPanel(  )
	{
		counter = 1;
		gameObject.SetActive( true );
		screenManager = ScreenManager.GetInstance();
		title.text = Utils.getLocatedLabel( "tutorialHead3" );
		transform.Find( "Tutorial" ).GetComponent( "Tutorial" ).SendMessage( "playAnimation", "03_cut" );
		screenManager.fadeOut();
	}
	
	public virtual object data
	{
		set
		{
			dat = (LevelData)value;
		}
	}

	public virtual void onClick(  )
	{
		// Trace: clicks raise counter to 2, 3 and 4, playing "02_combine", "04_load" and
		// "05_combine5". At 5 the else branch starts the game.
		counter++;
		if ( counter <= 4 ) 
		{
			string clipName = null;
			if ( counter == 2 ) 
			{
				clipName = "02_combine";
				title.text = Utils.getLocatedLabel( "tutorialHead" + counter );
			}
			else if ( counter == 3 ) 
			{
				clipName = "04_load";
				title.text = string.Empty;
			}
			else if ( counter == 4 ) 
			{
				clipName = "05_combine5";
				title.text = Utils.getLocatedLabel( "tutorialHead5" );
			}
			if ( counter >= 2 ) 
			{
				tutorialObject.GetComponent( "Tutorial" ).SendMessage( "playAnimation", clipName );
			}
		}
		else
		{
			// screenManager is set in showPanel, so this needs showPanel to have run or an
			// assigned reference.
			screenManager.AddScreen( "Game", dat, true );
			UnityEngine.Object.Destroy( gameObject );
			UnityEngine.Object.Destroy( this );
		}
	}
	
	public virtual void onBack(  )
	{
		screenManager.AddScreen( "Start", null, false );
	}
}
