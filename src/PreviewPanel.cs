/*
 * Shows a preview of one theme's levels. init tints the background with the first harbour's
 * bgColor and starts a coroutine that loads the level XML. The callback saves the XML to
 * persistent storage, deserializes it into DataMain, and render binds each level to a preview
 * button. levelHook stays hidden from Start until render has filled it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PreviewPanel : MonoBehaviour
{
	Themee scope;
	public GameObject levelHook;
	public List<PreviewLevelButton> buttons;
	public GameObject bg;
	SpriteRenderer bgRenderer;
	DataMain dataMain;
	public int id;
	ScreenManager screenManager;
	DataTheme dataTheme;
	
	/// <summary>
	/// Adapter that lets the loader call onXMLData with the XmlDocument as its first argument.
	/// </summary>
	class XmlDataCallable : Boo.Lang.ICallable
	{
		readonly PreviewPanel owner;
		
		public XmlDataCallable( PreviewPanel owner )
		{
			this.owner = owner;
		}
		
		public object Call( object[] args )
		{
			owner.onXMLData( (XmlDocument)args[ 0 ] );
			return null;
		}
	}
	
	public virtual void Start(  )
	{
		levelHook.SetActive( false );
	}
	
	public virtual void init( Themee scp, object panelID, DataTheme data, ScreenManager scrManager )
	{
		scope = scp;
		// The unboxed id becomes the index into DataThemes in render.
		id = RuntimeServices.UnboxInt32( panelID );
		dataTheme = data;
		screenManager = scrManager;
		bgRenderer = bg.GetComponent<SpriteRenderer>();
		bgRenderer.color = Utils.getColor( dataTheme.Harbours[0].colorTheme, "bgColor" );
		XMLLoader loader = GameObject.Find( "XMLLoader" ).GetComponent<XMLLoader>();
		StartCoroutine_Auto( loader.loadExternalLevelData( "http://www.levels.example/appContent/levelData.xml", new XmlDataCallable( this ) ) );
	}
	
	public virtual void onXMLData( XmlDocument xmlData )
	{
		// The document is written to a file and read back from the same path; each load overwrites
		// that file.
		xmlData.Save( Path.Combine( Application.persistentDataPath, "PreviewLevelData.xml" ) );
		XmlSerializer serializer = new XmlSerializer( typeof( DataMain ) );
		Stream reader = new FileStream( Path.Combine( Application.persistentDataPath, "PreviewLevelData.xml" ), FileMode.Open );
		object data;
		try
		{
			data = serializer.Deserialize( reader );
		}
		finally
		{
			// Closed in finally so the file handle is released even when deserialization throws.
			reader.Close();
		}
		dataMain = (DataMain)data;
		render();
	}
	
	public virtual void render(  )
	{
		// Children without a PreviewLevelButton are skipped; buttons keep hierarchy order.
		foreach ( Transform el in levelHook.transform )
		{
			PreviewLevelButton buttonClass = el.GetComponent<PreviewLevelButton>();
			if ( buttonClass ) 
			{
				buttons.Add( buttonClass );
			}
		}
		int i = 0;
		DataTheme currentTheme = dataMain.DataThemes[ id ];
		foreach ( DataHarbour currentHarbour in dataMain.DataThemes[ id ].Harbours )
		{
			foreach ( LevelData currentLevel in currentHarbour.Level )
			{
				// i runs across all harbours, so there must be at least as many buttons as levels
				// in the theme; any extra buttons stay uninitialised.
				buttons[ i ].init( scope, gameObject, currentLevel, currentHarbour, currentTheme );
				i++;
			}
		}
		levelHook.SetActive( true );
	}
}
