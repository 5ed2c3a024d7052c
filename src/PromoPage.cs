/*
 * Links the promo page to the shared lock panel: init takes the panel from Main and hands it this
 * object, and closeLockPanel forwards closing to it. XMLLoader fills the static image list.
 */
using System;
using UnityEngine;
using System.Xml.XPath;
using System.Xml;
using System.Collections.Generic;

[Serializable]
public class PromoPage : MonoBehaviour {

	public LockPanel lockPanel;
	GameObject uiElements;
	public XMLLoader loader;
	[NonSerialized]public static XmlDocument promoData;
	[NonSerialized]public static List<Boo.Lang.Hash> moreAppsData;
	[NonSerialized]public static int morAppImageCount;
	[NonSerialized]public static List<Boo.Lang.Hash> morAppImageDataBase;

	public virtual void init (){
		lockPanel = Main.lockPanel;
		lockPanel.init (gameObject);
	}

	public virtual void closeLockPanel() {
		if(lockPanel)
			lockPanel.closePanel();
	}
}
