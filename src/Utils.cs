/*
 * Static helpers used across the game. They turn hex strings into colours and instantiate prefabs
 * from Resources/assets. They measure the orthographic camera view and push sorting settings down
 * a transform tree. They also look up labels and colours in Main's loaded XML documents. getColor
 * combines an XML attribute lookup with HexToColor.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Globalization;

public class Utils : MonoBehaviour {
	
	/// <summary>
	/// Reads the first six characters as RRGGBB, with no '#' prefix, and alpha is always 255. For
	/// example, "FF8000" gives (255,128,0,255). Fewer than six characters makes Substring throw.
	/// </summary>
	public static Color32 HexToColor(string hex)
	{
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		return new Color32(r,g,b, 255);
	}
	
	
	/// <summary>
	/// Instantiates the prefab at the world origin with no rotation. When no resource is found it
	/// logs and returns null.
	/// </summary>
	public static GameObject GetGameObject(string resourceName)
	{
		GameObject clone = null;
		GameObject gameObject = null;
		
		// Only the first two path segments are used, so "a/b/c" loads assets/a/b.
		if (resourceName.IndexOf("/") > -1)
		{
			var stringArray = resourceName.Split('/');
			gameObject = Resources.Load( Path.Combine(Path.Combine("assets", stringArray[0]), stringArray[1]), typeof(GameObject) ) as GameObject;
		}
		else
			gameObject = Resources.Load( Path.Combine("assets", resourceName), typeof(GameObject) ) as GameObject;
			
		if (gameObject)
			clone = (GameObject)Instantiate(gameObject, Vector3.zero, Quaternion.identity);
		else {
			Debug.Log("Keine Resource mit dem Namen " + Path.Combine("assets", resourceName) + " vorhanden");
			return null;
		}
		
		return clone;
		
	}

	/// <summary>
	/// Returns the visible area in world units. For example, orthographicSize 5 on 1920x1080 gives
	/// height 10 and width 10/1080*1920 ≈ 17.78.
	/// </summary>
	public static Vector2 getScreenSize () {
		float height = Camera.main.orthographicSize * 2.0f;
		float width = (height / Screen.height) * Screen.width;

		return new Vector2(width, height);
	}

	/// <summary>
	/// Recurses into all descendants but leaves the parent's own renderer unchanged.
	/// </summary>
	public static void toggleSortingLayer (Transform parentTransform, int id) {
		foreach (Transform child in parentTransform) { 
			var spriteRenderer = child.GetComponent<SpriteRenderer>();

			if (spriteRenderer)	spriteRenderer.sortingOrder = id;

			toggleSortingLayer(child, id);
		}
		  
	}

	/// <summary>
	/// Works like toggleSortingLayer, but sets the layer name instead of the order.
	/// </summary>
	public static void toggleSortingLayerName (Transform parentTransform, string layerName) {
		foreach (Transform child in parentTransform) { 
			var spriteRenderer = child.GetComponent<SpriteRenderer>();

			if (spriteRenderer)	spriteRenderer.sortingLayerName = layerName;

			toggleSortingLayerName(child, layerName);
		}
		  
	}

    /// <summary>
    /// Searches under the element named by Main.lan for a label whose id matches. It returns null
    /// for an empty id or when there is no match.
    /// </summary>
    public static string getLocatedLabel(string labelID)
    {
        string labelText = null;

        if (!String.IsNullOrEmpty(labelID))
        {
            if (Main.contentData.ChildNodes[0].SelectSingleNode(Main.lan + "/label[@id=\"" + labelID + "\"]") != null)
                labelText = Main.contentData.ChildNodes[0].SelectSingleNode(Main.lan + "/label[@id=\"" + labelID + "\"]").InnerText;
        }
        
        return labelText;
    }
	
	/// <summary>
	/// Throws if no theme has the given id or the attribute is missing, because neither lookup is
	/// null-checked.
	/// </summary>
	public static Color32 getColor(string nodeID, string attributeName)
	{

		XmlNode colorThemes_node = Main.colorThemes.ChildNodes[0].SelectSingleNode("colors/theme[@id=\"" + nodeID + "\"]");

		var attribute = colorThemes_node.Attributes[attributeName];

		var color = HexToColor(attribute.InnerText);

		return color;
	}
}
