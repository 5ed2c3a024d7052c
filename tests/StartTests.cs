/*
 * Starts the game on fresh or prepared folders and checks what start-up leaves behind: the Start
 * screen, and a levelData.xml save that mirrors the bundled level data's structure. It also checks
 * that themes new to the bundle are merged into an older save, that the content language follows
 * the system language, and Piet's reaction to a charge. Bundled and Saved deserialize the two
 * files with XmlSerializer so their structures can be compared directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

public class StartTests
{
	static DataMain Bundled()
	{
		using (FileStream s = File.OpenRead(Path.Combine(Resources.folder, "appContent/levelData.xml")))
			return (DataMain)new XmlSerializer(typeof(DataMain)).Deserialize(s);
	}

	static DataMain Saved(string folder)
	{
		using (FileStream s = File.OpenRead(Path.Combine(folder, "levelData.xml")))
			return (DataMain)new XmlSerializer(typeof(DataMain)).Deserialize(s);
	}

	[Fact]
	public void TheStartEndsOnTheStartScreenWithTheBundledDataSaved()
	{
		string folder = Play.Start();
		Assert.Equal(new List<string> { "Start" }, Host.Screens());
		Assert.False(GameObject.Find("logo"));
		Assert.Empty(Engine.errors);
		DataMain saved = Saved(folder), bundled = Bundled();
		Assert.Equal(bundled.DataThemes.Count, saved.DataThemes.Count);
		// Saved and bundled must agree theme by theme on status, harbour count and the level count
		// of each harbour.
		for (int t = 0; t < bundled.DataThemes.Count; t++)
		{
			Assert.Equal(bundled.DataThemes[t].status, saved.DataThemes[t].status);
			Assert.Equal(bundled.DataThemes[t].Harbours.Count, saved.DataThemes[t].Harbours.Count);
			for (int h = 0; h < bundled.DataThemes[t].Harbours.Count; h++)
				Assert.Equal(bundled.DataThemes[t].Harbours[h].Level.Count, saved.DataThemes[t].Harbours[h].Level.Count);
		}

		// A second run on the same folder reads the save back.
		Play.Manager.dataMain.DataThemes[0].Harbours[0].Level[0].status = 1;
		Play.Manager.SaveData();
		Play.Start(folder);
		Assert.Equal(1, Play.Manager.dataMain.DataThemes[0].Harbours[0].Level[0].status);
		Assert.Equal(new List<string> { "Start" }, Host.Screens());
	}

	[Fact]
	public void NewBundledThemesAreAppendedToAnOlderSaveThatKeepsItsProgress()
	{
		string folder = Play.NewFolder();
		DataMain old = Bundled();
		// Builds an older save by dropping the second theme and marking one level done; start-up
		// must append the missing theme with status 0 and keep that level's status.
		old.DataThemes.RemoveAt(1);
		old.DataThemes[0].Harbours[0].Level[0].status = 1;
		using (FileStream s = File.Create(Path.Combine(folder, "levelData.xml")))
			new XmlSerializer(typeof(DataMain)).Serialize(s, old);

		Play.Start(folder);
		DataMain saved = Saved(folder);
		Assert.Equal(Bundled().DataThemes.Count, saved.DataThemes.Count);
		Assert.Equal(1, saved.DataThemes[0].Harbours[0].Level[0].status);
		Assert.Equal(0, saved.DataThemes[1].status);
		Assert.Equal(saved.DataThemes.Count, Play.Manager.dataMain.DataThemes.Count);
	}

	[Fact]
	public void TheSystemLanguagePicksTheContentNodeAndFallsBackToEnglish()
	{
		Assert.Equal("de", LanguageConverter.convertLan("german"));
		try
		{
			Application.systemLanguage = SystemLanguage.German;
			Play.Start();
			Assert.Equal("de", Main.lan);
			// French yields en, the fallback, whose label for preferences reads Settings.
			Application.systemLanguage = SystemLanguage.French;
			Play.Start();
			Assert.Equal("en", Main.lan);
			Assert.Equal("Settings", Utils.getLocatedLabel("preferences"));
		}
		finally { Application.systemLanguage = SystemLanguage.English; }
	}

	[Fact]
	public void AChargeAboveTheTaskReachesPietAsMinCharge()
	{
		Play.Start();
		Game game = Play.Manager.game;
		// The game holder is switched on first so Piet can be found and animated.
		Play.Manager.gameHolder.SetActive(true);
		Animator piet = GameObject.Find("Piet").GetComponent<Animator>();
		// A charge of 5 against a task of 3 gives minCharge; an equal 3 gives maxCharge.
		game.setErrorReaction(5, 3);
		Assert.True(piet.GetCurrentAnimatorStateInfo(0).IsName("minCharge"));
		game.setErrorReaction(3, 3);
		Assert.True(piet.GetCurrentAnimatorStateInfo(0).IsName("maxCharge"));
	}
}
