// Test helpers: a fresh save folder, and the game started through the host's scenes.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>The host's start on the given (or a new) save folder, run until the Start screen is shown.</summary>
	public static string Start(string folder = null)
	{
		folder = folder ?? NewFolder();
		Host.Start(folder);
		Host.Wait(4);
		return folder;
	}

	/// <summary>The save file as text.</summary>
	public static string SavedText(string folder) { return File.ReadAllText(Path.Combine(folder, "levelData.xml")); }

	public static ScreenManager Manager { get { return GameObject.Find("ScreenManager").GetComponent<ScreenManager>(); } }

	/// <summary>Opens a level as a level button does with the tutorial seen, and waits for the boat.</summary>
	public static void Level(int theme, int harbour, int level)
	{
		ScreenManager m = Manager;
		m.dataMain.gameSettings.tutorial = false;
		m.CurrentTheme = m.dataMain.DataThemes[theme];
		m.CurrentHarbour = m.CurrentTheme.Harbours[harbour];
		m.CurrentLevel = m.CurrentHarbour.Level[level];
		m.AddScreen("LevelInfo", m.CurrentLevel, true);
		Host.Wait(6);
		Assert.True(GameScreen.isInit);
	}

	/// <summary>Screen pixels of a world point (the camera at the origin, 100 pixels a unit).</summary>
	public static string Px(float x, float y) { return (int)Math.Round(x * 100 + 1024) + " " + (int)Math.Round(y * 100 + 768); }

	/// <summary>A one-finger swipe between two world points.</summary>
	public static void Swipe(float x1, float y1, float x2, float y2)
	{
		Assert.True(Host.Run("swipe " + Px(x1, y1) + " " + Px(x2, y2)));
	}

	/// <summary>Drags the piece under the first point onto the boat's middle platform, the grabbed cell 1.5 above it.</summary>
	public static void DragToBoat(float x, float y)
	{
		Swipe(x, y, 7, 1.5f);
	}

	public static List<BoxBase> Pieces()
	{
		List<BoxBase> pieces = new List<BoxBase>();
		foreach (BoxBase b in GameObject.Find("GameScreen/BoxHolder").GetComponentsInChildren<BoxBase>())
			if (b.gameObject.activeInHierarchy) pieces.Add(b);
		return pieces;
	}

	public static void Tap(string path) { Assert.True(Host.Tap(path), "no object " + path); }
}
