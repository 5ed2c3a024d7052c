/*
 * Exercises web loading against the local HTTP server from WebServer: XMLLoader's document, teaser
 * image and level data downloads with their bundled fall-backs, a preview panel filled from a
 * downloaded theme, PanelScroller's drag behaviour, and DataMain.updateStructure's console output.
 * Downloads run as coroutines on the scene's XMLLoader, so the tests advance time with Host.Wait
 * and poll with WaitFor until a callback has fired. Paths containing missing, slow or both drive
 * the error, timeout and late-failure branches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Boo.Lang;
using UnityEngine;
using Xunit;

public class WebTests
{
	/// <summary>
	/// Polls in steps of 0.1 s until done holds or the time is up, then asserts once more; with 1.5
	/// s that is at most 15 waits, so a callback that never fires fails the test instead of hanging
	/// it.
	/// </summary>
	static void WaitFor(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f) Host.Wait(0.1f);
		Assert.True(done());
	}

	static XMLLoader Loader() { return GameObject.Find("XMLLoader").GetComponent<XMLLoader>(); }

	[Fact]
	public void TheLoaderTakesTheServedDocumentAndFallsBackOnAnErrorOrATimeoutThenStaysOffline()
	{
		WebServer.Start();
		Play.Start();
		XMLLoader loader = Loader();
		List<XmlDocument> got = new List<XmlDocument>();
		CallableAction<XmlDocument> callback = new CallableAction<XmlDocument>(d => got.Add(d));

		// This path is answered with the promo document, so the root is promo.
		loader.StartCoroutine(loader.loadExternalData("http://promo.example/appPromotion/promo.xml", "appContent/colors", callback));
		WaitFor(() => got.Count == 1, 1.5f);
		Assert.Equal("promo", got[0].DocumentElement.Name);

		// A 404 makes the loader fall back to the bundled appContent/colors, whose root is data.
		loader.StartCoroutine(loader.loadExternalData("http://promo.example/appPromotion/missing.xml", "appContent/colors", callback));
		WaitFor(() => got.Count == 2, 1.5f);
		Assert.Equal("data", got[1].DocumentElement.Name);

		// The slow path answers only after SlowSeconds: nothing arrives within 1.5 s, yet the
		// fall-back comes within another second, and waiting out the late answer shows it adds no
		// second callback.
		loader.StartCoroutine(loader.loadExternalData("http://promo.example/appPromotion/slow.xml", "appContent/colors", callback));
		Host.Wait(1.5f);
		Assert.Equal(2, got.Count);
		WaitFor(() => got.Count == 3, 1);
		Assert.Equal("data", got[2].DocumentElement.Name);
		Host.Wait(WebServer.SlowSeconds);
		Assert.Equal(3, got.Count);

		// Offline now: the bundled file comes at once, without a request.
		loader.StartCoroutine(loader.loadExternalData("http://promo.example/appPromotion/promo.xml", "appContent/colors", callback));
		Assert.Equal(4, got.Count);
		Assert.Equal("data", got[3].DocumentElement.Name);

		// A slow request that then fails has had its fallback already: the callback runs once.
		Play.Start();
		got.Clear();
		loader = Loader();
		loader.StartCoroutine(loader.loadExternalData("http://promo.example/appPromotion/slow-missing.xml", "appContent/colors", callback));
		Host.Wait(2 + WebServer.SlowSeconds);
		Assert.Single(got);
	}

	/// <summary>
	/// Counts how often the loader invokes it as a callback; the arguments are ignored.
	/// </summary>
	class Calls : ICallable
	{
		public int count;
		public object Call(object[] args) { count++; return null; }
	}

	[Fact]
	public void TeaserImagesAndLevelDataLoadFromTheWeb()
	{
		WebServer.Start();
		Play.Start();
		XMLLoader loader = Loader();
		// Resets the shared teaser list so the single entry checked below comes from this load.
		PromoPage.morAppImageDataBase = new List<Hash>();
		Calls teaser = new Calls();
		loader.StartCoroutine(loader.loadAppTeaserData("http://promo.example/appPromotion/teaser.png", "appContent/none", teaser, "teaser.png"));
		WaitFor(() => teaser.count == 1, 1.5f);
		Assert.Single(PromoPage.morAppImageDataBase);
		Assert.Equal("teaser.png", PromoPage.morAppImageDataBase[0]["path"]);

		// A slow teaser that then fails falls back once.
		Play.Start();
		loader = Loader();
		loader.StartCoroutine(loader.loadAppTeaserData("http://promo.example/appPromotion/slow-missing.png", "appContent/none", teaser, "slow.png"));
		Host.Wait(2 + WebServer.SlowSeconds);
		// The counter is reused, so 2 means exactly one more call for the slow failing teaser.
		Assert.Equal(2, teaser.count);

		List<XmlDocument> got = new List<XmlDocument>();
		// The server returns the bundled level file for this path, which holds two themes.
		loader.StartCoroutine(loader.loadExternalLevelData("http://www.levels.example/appContent/levelData.xml", new CallableAction<XmlDocument>(d => got.Add(d))));
		WaitFor(() => got.Count == 1, 1.5f);
		Assert.Equal(2, got[0].SelectNodes("data/themeCollection/theme").Count);
		// A failed level download gives no document.
		loader.StartCoroutine(loader.loadExternalLevelData("http://www.levels.example/appContent/missing.xml", new CallableAction<XmlDocument>(d => got.Add(d))));
		Host.Wait(1.5f);
		Assert.Single(got);
		Assert.Empty(Engine.errors);
		// Reads a bundled file directly without a coroutine; the callback has fired before the
		// call returns.
		loader.loadLevelData("appContent/content", new CallableAction<XmlDocument>(d => got.Add(d)));
		Assert.Equal("content", got[1].DocumentElement.Name);
	}

	[Fact]
	public void APreviewPanelRendersOneButtonPerLevelOfItsDownloadedTheme()
	{
		WebServer.Start();
		Play.Start();
		// Builds a preview panel by hand: a background sprite and a LevelHook holding twelve
		// PreviewLevelButton children for init to fill.
		Engine.BeginBuild();
		GameObject go = Scenes.Obj("PreviewPanel");
		PreviewPanel panel = Scenes.Add<PreviewPanel>(go);
		panel.bg = Scenes.Obj("bg", go);
		Scenes.Sprite(panel.bg);
		panel.levelHook = Scenes.Obj("LevelHook", go);
		for (int i = 0; i < 12; i++) Scenes.Add<PreviewLevelButton>(Scenes.Obj("Level" + i, panel.levelHook));
		Engine.EndBuild();
		Host.Wait(0.1f);

		ScreenManager manager = Play.Manager;
		Themee page = manager.themesPanel.contentPanel.GetChild(0).GetComponent<Themee>();
		panel.init(page, 0, manager.dataMain.DataThemes[0], manager);
		// Waits for init to activate the level hook, then checks that the downloaded data was
		// stored as PreviewLevelData.xml.
		WaitFor(() => panel.levelHook.activeSelf, 1.5f);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PreviewLevelData.xml")));
		// Buttons keep their level in the private field dat, read here through reflection; exactly
		// as many buttons must have one as the theme has levels across all its harbours.
		FieldInfo dat = typeof(PreviewLevelButton).GetField("dat", BindingFlags.NonPublic | BindingFlags.Instance);
		int levels = 0;
		foreach (DataHarbour harbour in manager.dataMain.DataThemes[0].Harbours) levels += harbour.Level.Count;
		Assert.Equal(levels, panel.buttons.FindAll(b => dat.GetValue(b) != null).Count);
	}

	[Fact]
	public void APanelScrollerDragsGlidesAndSpringsBack()
	{
		Play.Start();
		Engine.BeginBuild();
		GameObject target = Scenes.Obj("Strip");
		PanelScroller scroller = Scenes.Add<PanelScroller>(Scenes.Obj("Scroller"));
		Engine.EndBuild();
		scroller.init(target, 4, new Vector2(20, 4), Vector2.zero, 0, 40, 0);

		// Dragging 300 px left moves the strip below -2, and it keeps gliding left after release
		// until stopScroller halts it.
		Host.Swipe(1024, 768, 724, 768, 1);
		float released = target.transform.position.x;
		Assert.True(released < -2);
		Host.Wait(1);
		Assert.True(target.transform.position.x < released);

		scroller.stopScroller();
		float stopped = target.transform.position.x;
		Host.Wait(0.5f);
		Assert.Equal(stopped, target.transform.position.x);

		// Outside its band the drag does nothing; deactivated, neither does one inside it.
		Host.Swipe(1024, 1268, 1324, 1268, 1);
		Assert.Equal(stopped, target.transform.position.x);
		scroller.deactivate();
		Host.Swipe(1024, 768, 1324, 768, 1);
		Assert.Equal(stopped, target.transform.position.x);

		scroller.activate();
		target.transform.position = Vector3.zero;
		// Dragging right past the start turns on moveBack; within a second the strip springs back
		// to 0, to three decimals, and moveBack clears.
		Host.Swipe(1024, 768, 1524, 768, 1);
		Assert.True(target.transform.position.x > 0);
		Assert.True(scroller.moveBack);
		Host.Wait(1);
		Assert.Equal(0, target.transform.position.x, 3);
		Assert.False(scroller.moveBack);
	}

	[Fact]
	public void UpdateStructurePrintsTheThemeCounts()
	{
		DataMain saved = new DataMain(), update = new DataMain();
		saved.DataThemes.Add(new DataTheme());
		update.DataThemes.Add(new DataTheme());
		update.DataThemes.Add(new DataTheme());
		// Console output is captured and restored in finally so later tests write to the real
		// console again.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { saved.updateStructure(update); }
		finally { Console.SetOut(console); }
		// Expects exactly these three lines in order; Trim drops the final newline so the split
		// leaves no empty entry.
		Assert.Equal(new[] { "2", "0 / 1", "1 / 1" }, output.ToString().Trim().Split('\n'));
	}
}
