/*
 * Sets up shared app state at startup: caches the camera, the screen width and the device language
 * as statics, and finds the promo page, lock panel and XML loader. It then chains two loads: the
 * colour themes load first, and their callback starts the content load. The content callback
 * initialises the screen manager and the promo page. colorThemes and contentData stay null until
 * their callbacks have run.
 */
using UnityEngine;
using System.Xml;
using UnityEngine.UI;

[System.Serializable]
public class Main: MonoBehaviour {

	public ScreenManager screenManager;

	[System.NonSerialized]
	public static float referenceWidth = 2048;
	[System.NonSerialized]
	public static float referenceHeight = 2726;

 	[System.NonSerialized]
	public static string lan = "en";
	[System.NonSerialized]
	public static string appName = "cyraliaSpotTheDifference";
	[System.NonSerialized]
	public static string externalPromoPath = "http://promo.example/appPromotion/";
	[System.NonSerialized]
	public static string appID = "YOUR_APP_ID";
	[System.NonSerialized]
	public static bool loadLocalXML = true;
	[System.NonSerialized]
	public static string appStore = "apple";
	[System.NonSerialized]
	public static string updateVersion = "0";
	
	// Screen Data
 	[System.NonSerialized]
	public static Camera cam;
 	[System.NonSerialized]
	public static float screenWidth;
 	[System.NonSerialized]
	public static XmlDocument contentData;
 	[System.NonSerialized]
	public static XmlDocument colorThemes;
 	[System.NonSerialized]
	public static PromoPage promoPage;
 	[System.NonSerialized]
	public static XMLLoader loader;
 	[System.NonSerialized]
	public static LockPanel lockPanel;
 	[System.NonSerialized]
	public static bool hasTeaser;

	public virtual void  Awake (){
		Application.targetFrameRate = 600;
		cam = GameObject.Find("Main Camera").GetComponent<Camera>();
		// World x of the right screen edge, which is the half-width of the view when the camera is
		// centred at x = 0.
		screenWidth = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
		lan = LanguageConverter.convertLan(Application.systemLanguage.ToString().ToLower());
		
		promoPage = (PromoPage) GameObject.Find("Promo/PromoPage").GetComponent(typeof(PromoPage));
		lockPanel = GameObject.Find("Promo/LockPanel").GetComponent<LockPanel>();
		loader = GameObject.Find("XMLLoader").GetComponent<XMLLoader>();
		// The content load is started only from initColorThemes, so the two files are always read
		// in this order.
		loader.loadInternalSettings("appContent/colors", new CallableAction<XmlDocument>(initColorThemes));
	}

	public virtual void initColorThemes ( XmlDocument xmlData){
		colorThemes = xmlData;
		loader.loadInternalSettings("appContent/content", new CallableAction<XmlDocument>(initContentData));
	}

	public virtual void initContentData ( XmlDocument xmlData){
		contentData = xmlData;
		screenManager.init();
		
		// Falls back to English when the content's first node has no child element named after the
		// detected language.
		if (contentData.ChildNodes[0].SelectSingleNode(lan) == null)
			lan = "en";

		promoPage.init();
	}

	/// <summary>
	/// Shows a debug message on Debug/Label and does nothing when no object named Debug exists.
	/// </summary>
	public static void  info ( string labelText){
		if (GameObject.Find("Debug"))
			GameObject.Find("Debug/Label").GetComponent<Text>().text = labelText;
	}
}
