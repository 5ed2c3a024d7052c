/*
 * Level-select button with three visual states (disabled, active, unlock) that shrinks while
 * pressed. On release it acts only if the press is still inside and status is 1. It then makes
 * this level, harbour and theme current in ScreenManager and opens LevelInfo with level data
 * saving on. Update cancels the press while ThemesPanel has clicks turned off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LevelButton : MonoBehaviour
{
	public Themee scope;
	public Text unlockedLabel;
	public Text lockedLabel;
	public GameObject unlockBtn;
	public GameObject disableBtn;
	public GameObject activeBtn;
	public Image bg;
	LevelData dat;
	DataHarbour datHarbour;
	DataTheme dataTheme;
	int status;
	ScreenManager screenManager;
	Vector3 defaultScale;
	bool isInside;
	
	public virtual void Awake(  )
	{
		// Every state change and release restores this scale, so an interrupted shrink tween
		// leaves no trace.
		defaultScale = transform.localScale;
	}
	
	public virtual void lockButton(  )
	{
		disableBtn.SetActive( true );
		activeBtn.SetActive( false );
		unlockBtn.SetActive( false );
		transform.localScale = defaultScale;
	}
	
	public virtual void activateButton(  )
	{
		disableBtn.SetActive( false );
		activeBtn.SetActive( true );
		unlockBtn.SetActive( false );
		status = 1;
		transform.localScale = defaultScale;
	}
	
	public virtual void unlockButton(  )
	{
		disableBtn.SetActive( false );
		activeBtn.SetActive( false );
		unlockBtn.SetActive( true );
		transform.localScale = defaultScale;
	}
	
	public virtual void setThemeData( Themee scp, LevelData levelData, DataHarbour data, DataTheme datTheme, string labelText, ScreenManager scrManager )
	{
		scope = scp;
		dat = levelData;
		// status comes from the level data; of the state methods only activateButton changes it,
		// setting it to 1.
		status = dat.status;
		datHarbour = data;
		dataTheme = datTheme;
		screenManager = scrManager;
		unlockedLabel.text = labelText;
		lockedLabel.text = labelText;
		lockedLabel.color = Utils.getColor( datHarbour.colorTheme, "textColor" );
		bg.color = Utils.getColor( datHarbour.colorTheme, "buttonColor" );
		transform.localScale = defaultScale;
	}
	
	public virtual void onDown(  )
	{
		SoundEffects.playSound( "buttonClick" );
		// Example: a default scale of 1 shrinks to 0.8 on all three axes within 0.2 s.
		float pressedScale = defaultScale.x - 0.2f;
		iTween.ScaleTo( gameObject, iTween.Hash( "x", pressedScale, "y", pressedScale, "z", pressedScale, "easeType", "easeOutExp", "time", 0.2f ) );
		isInside = true;
	}
	
	public virtual void onUp(  )
	{
		if ( isInside && status == 1 ) 
		{
			scope.setPanelActive();
			screenManager.saveLevelData = true;
			screenManager.CurrentTheme = dataTheme;
			screenManager.CurrentHarbour = datHarbour;
			screenManager.CurrentLevel = dat;
			screenManager.AddScreen( "LevelInfo", dat, true );
		}
		// The tween is stopped before the scale is reset; otherwise the running tween would keep
		// writing the pressed scale.
		iTween.Stop( gameObject );
		transform.localScale = defaultScale;
	}
	
	public virtual void onExit(  )
	{
		iTween.Stop( gameObject );
		transform.localScale = defaultScale;
		isInside = false;
	}
	
	public virtual void Update(  )
	{
		if ( isInside && !ThemesPanel.clickEnable ) 
		{
			onExit();
		}
	}
}
