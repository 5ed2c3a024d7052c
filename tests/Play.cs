// Test helpers: a fresh save folder, and the game started through the host's scenes.
using System;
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

	public static ScreenManager Manager { get { return GameObject.Find("ScreenManager").GetComponent<ScreenManager>(); } }
}
