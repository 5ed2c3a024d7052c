/*
 * Settings screen with SFX and music toggles and a level reset. Start localizes the labels and
 * hides the done mark. It syncs both toggle images with the stored settings and then hides itself.
 * Each toggle flips the setting through ScreenManager and refreshes its image, and every refresh
 * saves the data. Reset goes through the LockPanel: the panel is given a ResetCallable, and when
 * the panel calls it, the level data is reset and the done mark appears.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SettingsScreen : MonoBehaviour
{
	public ScreenManager screenManager;
	public GameObject btnBack;
	public GameObject check;
	public Text title;
	public Text labelSFX;
	public Image checkSFX;
	public Text labelMusic;
	public Image checkMusic;
	public Text labelReset;
	public LockPanel lockPanel;
	
	/// <summary>
	/// Passed to lockPanel; calling it runs resetLevelData on the owning screen.
	/// </summary>
	class ResetCallable : Boo.Lang.ICallable
	{
		readonly SettingsScreen owner;
		
		public ResetCallable( SettingsScreen owner )
		{
			this.owner = owner;
		}
		
		public object Call( object[] args )
		{
			owner.resetLevelData();
			return null;
		}
	}
	
	public virtual void Start(  )
	{
		Vector3 tempPos = btnBack.transform.position;
		tempPos.x = -( Main.screenWidth - 0.64f );
		btnBack.transform.position = tempPos;
		title.text = Utils.getLocatedLabel( "preferences" );
		labelSFX.text = Utils.getLocatedLabel( "sfx" );
		labelMusic.text = Utils.getLocatedLabel( "music" );
		labelReset.text = Utils.getLocatedLabel( "levelReset" );
		check.SetActive( false );
		setMusicCheck();
		setSFXCheck();
		// Start leaves the screen hidden, so it becomes visible only through showPanel.
		hidePanel();
	}
	
	public virtual void hidePanel(  )
	{
		gameObject.SetActive( false );
	}
	
	public virtual void showPanel(  )
	{
		// The done mark is hidden on each showing, so it reflects only a reset made during this
		// visit.
		check.SetActive( false );
		gameObject.SetActive( true );
		screenManager.fadeOut();
	}
	
	public virtual void toggleSFX(  )
	{
		screenManager.toggleSFX();
		setSFXCheck();
	}
	
	void setSFXCheck(  )
	{
		if ( screenManager.dataMain.gameSettings.enableSFX ) 
		{
			checkSFX.gameObject.SetActive( true );
		}
		else
		{
			checkSFX.gameObject.SetActive( false );
		}
		// Saves on every refresh, including the first sync in Start.
		screenManager.SaveData();
	}
	
	public virtual void toggleMusic(  )
	{
		screenManager.toggleMusic();
		setMusicCheck();
	}
	
	void setMusicCheck(  )
	{
		if ( screenManager.dataMain.gameSettings.enableMusic ) 
		{
			checkMusic.gameObject.SetActive( true );
		}
		else
		{
			checkMusic.gameObject.SetActive( false );
		}
		screenManager.SaveData();
	}
	
	public virtual void startResetLevelData(  )
	{
		// Any open lock panel is closed before it is reopened with this screen's callback.
		lockPanel.closePanel();
		lockPanel.openPanel( new ResetCallable( this ), true );
	}
	
	public virtual void resetLevelData(  )
	{
		check.SetActive( true );
		screenManager.resetLevelData();
	}
	
	public virtual void onBack(  )
	{
		screenManager.AddScreen( "Start", null, false );
	}
}
