/*
 * Sets up a loaded world prefab's colours and depth from the harbour's colour theme, then switches
 * its sky, water reflection and background sprites between a normal, an error and a correct
 * palette. init must run first, because it assigns skyRenderer, waterReflection and the
 * backgroundRenderer list that the other methods use. It calls the callback synchronously before
 * returning, so Game.onAssetsComplete runs inside Game.addAsset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameAssets : MonoBehaviour
{
	public GameObject sky;

	public GameObject background;

	public GameObject foreground;

	public SpriteRenderer skyRenderer;

	public List<SpriteRenderer> backgroundRenderer;

	public Color32 skyColor;

	public Color32 bgAssetColor;

	public Color32 errorSkyColor;

	public Color32 correctSkyColor;

	public Color32 errorAssetColor;

	public Color32 correctAssetColor;

	private WaterReflection waterReflection;

	public virtual void init(DataHarbour data, Boo.Lang.ICallable callback)
	{
		skyColor = Utils.getColor(data.colorTheme, "skyColor");
		bgAssetColor = Utils.getColor(data.colorTheme, "bgAssetColor");
		errorSkyColor = Utils.getColor(data.colorTheme, "errorSkyColor");
		correctSkyColor = Utils.getColor(data.colorTheme, "correctSkyColor");
		errorAssetColor = Utils.getColor(data.colorTheme, "errorAssetColor");
		correctAssetColor = Utils.getColor(data.colorTheme, "correctAssetColor");
		skyRenderer = sky.GetComponent<SpriteRenderer>();
		skyRenderer.color = skyColor;
		// The sky at -30 sorts behind the background sprites at -20.
		skyRenderer.sortingOrder = -30;
		backgroundRenderer = new List<SpriteRenderer>();
		waterReflection = GameObject.Find("GameWaterReflection").GetComponent<WaterReflection>();
		waterReflection.init(skyColor);
		// Only children with a SpriteRenderer are tinted, moved to z 1 and kept for later palette
		// switches.
		foreach (Transform child in background.transform)
		{
			SpriteRenderer spriteRenderer = child.GetComponent<SpriteRenderer>();
			if (spriteRenderer)
			{
				spriteRenderer.sortingOrder = -20;
				Vector3 position = child.position;
				position.z = 1f;
				child.position = position;
				spriteRenderer.color = bgAssetColor;
				backgroundRenderer.Add(spriteRenderer);
			}
		}
		foreach (Transform child in foreground.transform)
		{
			Vector3 position = child.position;
			// Children whose name lacks "wall" move 0.1 further back, so z 0.5 becomes 0.6; wall
			// children are set to exactly 0.2.
			if (child.name.IndexOf("wall") < 0)
			{
				position.z = child.position.z + 0.1f;
			}
			else
			{
				position.z = 0.2f;
			}
			child.position = position;
		}
		callback.Call(new object[0]);
	}

	public virtual void setError()
	{
		skyRenderer.color = errorSkyColor;
		waterReflection.setColor(errorSkyColor);
		foreach (SpriteRenderer renderer in backgroundRenderer)
		{
			renderer.color = errorAssetColor;
		}
	}

	public virtual void setCorrect()
	{
		skyRenderer.color = correctSkyColor;
		waterReflection.setColor(correctSkyColor);
		foreach (SpriteRenderer renderer in backgroundRenderer)
		{
			renderer.color = correctAssetColor;
		}
	}

	public virtual void resetSky()
	{
		if (skyRenderer)
		{
			Color currentColor = skyRenderer.color;
			Color targetColor = skyColor;
			// Colours are compared after conversion to Color, and nothing is rewritten when the
			// sky already shows its default colour.
			if (currentColor != targetColor)
			{
				skyRenderer.color = skyColor;
				waterReflection.setColor(skyColor);
				foreach (SpriteRenderer renderer in backgroundRenderer)
				{
					renderer.color = bgAssetColor;
				}
			}
		}
	}
}
