/*
 * Loads XML and teaser images from a URL, with a bundled resource as fallback, and delivers the
 * result through a callback. The online methods start a download and arm a two-second timer;
 * whichever finishes first sets isLoaded or cancels the timer, and the other path then does
 * nothing. Once the timer fires, isOnline stays false, so later calls go straight to the bundled
 * resource. The temp fields hold the fallback arguments for the timer handlers.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Xml.XPath;
using System.Xml;
using System.Collections.Generic;

[Serializable]
public class XMLLoader : MonoBehaviour
{

	public XmlDocument xmlData;
	public UnityScript.Lang.Array data;
	public int levelID;
	public WWW www;
	public bool isReady = false;

	private string tempInternalPath;
	private string tempImagePath;
	private Boo.Lang.ICallable tempCallback;
	private bool isOnline = true;
	private bool isLoaded = false;


	virtual public IEnumerator loadExternalData (string externalPath, string internalPath, Boo.Lang.ICallable callback)
	{
		if(isOnline)
		{
			isLoaded = false;
			tempInternalPath = internalPath;
			tempCallback = callback;
			// A single call after two seconds, which is the timeout for the download.
			Invoke("loadInternalXML", 2);
			xmlData = new XmlDocument();
			// A null resolver stops LoadXml from fetching external DTDs or entities.
			xmlData.XmlResolver = null;
			string xmlString = null;
			WWW www = new WWW (externalPath);
			yield return www;
			// Skipped when the timer already loaded the fallback; otherwise a download error
			// switches to the bundled file.
			if ( !isLoaded && !String.IsNullOrEmpty(www.error )) {
				loadInternalData(internalPath, callback);
			} else if (!isLoaded) {
				// Raw ampersands are escaped before parsing so that LoadXml accepts them. Existing
				// entities get escaped again, so "&amp;" ends up as "&amp;amp;".
				xmlString = www.text.ToString().Replace("&","&amp;");
				xmlData.LoadXml (xmlString);
				// Cancelling the timer and clearing the temp fields keeps loadInternalXML from
				// loading a second copy.
				CancelInvoke("loadInternalXML");
				tempInternalPath = null;
				tempCallback = null;
				callback.Call(new object[] { xmlData });
			}
		}
		else
			loadInternalData (internalPath, callback);
	}

	virtual public void loadInternalXML()
	{
		// Clearing isOnline here makes every later loadExternalData and loadAppTeaserData call
		// skip the network.
		isOnline = false;
		isLoaded = true;
		// The temp fields are null once a load has finished, so a late timer call loads nothing.
		if(tempInternalPath != null && tempCallback != null)
			loadInternalData (tempInternalPath, tempCallback);
	}

	virtual public void loadInternalData (string internalPath, Boo.Lang.ICallable callback)
	{
		CancelInvoke("loadInternalXML");
		tempInternalPath = null;
		tempCallback = null;
		isLoaded = true;
		xmlData = new XmlDocument();
		string xmlString = null;
		TextAsset textAsset = Resources.Load (internalPath) as TextAsset;
		xmlString = textAsset.ToString ().Replace("&","&amp;");
		xmlData.LoadXml (xmlString);
		callback.Call(new object[] { xmlData });
	}

	/// <summary>
	/// Parses the same way as loadInternalData but leaves the timer, the temp fields and isLoaded
	/// untouched, so it can run beside an online load.
	/// </summary>
	virtual public void loadInternalSettings (string internalPath, Boo.Lang.ICallable callback)
	{
		xmlData = new XmlDocument();
		string xmlString = null;
		TextAsset textAsset = Resources.Load (internalPath) as TextAsset;
		xmlString = textAsset.ToString ().Replace("&","&amp;");
		xmlData.LoadXml (xmlString);
		callback.Call(new object[] { xmlData });
	}

	virtual public IEnumerator loadAppTeaserData(string externalPath, string internalPath, Boo.Lang.ICallable callback, string imagePath)
	{
		if(isOnline)
		{
			isLoaded = false;
			tempInternalPath = internalPath;
			tempCallback = callback;
			tempImagePath = imagePath;
			Invoke("loadInternalAppTaser", 2);
			WWW www = new WWW (externalPath);
			yield return www;
			if ( !isLoaded && !String.IsNullOrEmpty(www.error )) {
				loadInternalAppTaserData(internalPath, callback, imagePath);
			} else if(!isLoaded) {
				tempInternalPath = null;
				tempCallback = null;
				Texture2D texture = null;
				Boo.Lang.Hash dataSet = new Boo.Lang.Hash();
				texture = www.texture;
				// Only a non-null texture is stored; the callback runs either way.
				if(texture)
				{
					dataSet["path"] = imagePath;
					dataSet["texture"] = texture;
					PromoPage.morAppImageDataBase.Add(dataSet);
				}
				CancelInvoke("loadInternalAppTaser");
				// The callback takes no arguments; the texture reaches callers only through the
				// shared image list.
				callback.Call(new object[0]);
			}
		}
		else
			loadInternalAppTaserData (internalPath, callback,imagePath);
	}

	virtual public void loadInternalAppTaser()
	{
		isOnline = false;
		isLoaded = true;
		if(tempInternalPath != null && tempCallback != null)
			loadInternalAppTaserData (tempInternalPath, tempCallback, tempImagePath);
	}

	/// <summary>
	/// The local texture is added to the image database like a downloaded one. The callback gets no
	/// arguments.
	/// </summary>
	virtual public void loadInternalAppTaserData (string internalPath, Boo.Lang.ICallable callback, string imagePath)
	{
		CancelInvoke("loadInternalAppTaser");
		Texture2D _texture = null;
		Boo.Lang.Hash dataSet = new Boo.Lang.Hash();
		isLoaded = true;
		// A missing resource gives null, so nothing is added.
		_texture = (Texture2D)Resources.Load (internalPath);
		if(_texture)
		{
			dataSet["path"] = imagePath;
			dataSet["texture"] = _texture;
			PromoPage.morAppImageDataBase.Add(dataSet);
		}
		tempInternalPath = null;
		tempCallback = null;
		tempImagePath = null;

		callback.Call(new object[0]);
	}

	virtual public void loadLevelData (string internalPath, Boo.Lang.ICallable callback)
	{
		xmlData = new XmlDocument();
		TextAsset textAsset = Resources.Load(internalPath) as TextAsset;
		// Unlike the other loaders, this one parses the text without escaping ampersands, so level
		// files must already be valid XML.
		xmlData.LoadXml (textAsset.text);
		callback.Call(new object[] { xmlData });
	}

	/// <summary>
	/// A failed request ends here, without a document and without the callback.
	/// </summary>
	virtual public IEnumerator loadExternalLevelData(string externalPath, Boo.Lang.ICallable callback)
	{
		xmlData = new XmlDocument();
		xmlData.XmlResolver = null;
		string xmlString = null;
		WWW www = new WWW (externalPath);
		yield return www;
		if ( !String.IsNullOrEmpty(www.error ))
			yield break;
		xmlString = www.text.ToString().Replace("&","&amp;");
		xmlData.LoadXml (xmlString);
		tempInternalPath = null;
		tempCallback = null;
		callback.Call(new object[] { xmlData });
	}
}
