/*
 * Preview level button that, once init has run, makes its level, harbour and theme current in
 * ScreenManager. It then opens LevelInfo with level data saving off and destroys the panel passed
 * in as parent.
 */
using System;
using UnityEngine;

[Serializable]
public class PreviewLevelButton : MonoBehaviour
{
	Themee scope;
	GameObject parentObject;
	LevelData dat;
	DataHarbour datHarbour;
	DataTheme dataTheme;
	public int id;
	ScreenManager screenManager;
	
	public virtual void init( Themee scp, GameObject parent, LevelData levelData, DataHarbour data, DataTheme dTheme )
	{
		screenManager = ScreenManager.GetInstance();
		scope = scp;
		parentObject = parent;
		dat = levelData;
		datHarbour = data;
		dataTheme = dTheme;
	}
	
	public virtual void onClick(  )
	{
		scope.setPanelActive();
		screenManager.saveLevelData = false;
		screenManager.CurrentTheme = dataTheme;
		screenManager.CurrentHarbour = datHarbour;
		screenManager.CurrentLevel = dat;
		screenManager.AddScreen( "LevelInfo", dat, false );
		Destroy( parentObject );
	}
}
