using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	static void Finish()
	{
		Play.DragToBoat(-2.5f, -0.5f);
		Host.Wait(8);
	}

	[Fact]
	public void TheEndScreenShowsTheResultsAndItsButtonsGoOn()
	{
		Play.Start();
		Play.Level(0, 0, 0);
		Finish();
		Assert.Equal(new List<string> { "GameEnd" }, Host.Screens());
		GameEndScreen end = Play.Manager.gameEndScreen;
		XmlNode titles = Main.contentData.ChildNodes[0].SelectSingleNode("en/label[@id=\"resultTitle\"]");
		Assert.Contains(end.title.text, new List<string> { titles.ChildNodes[0].InnerText, titles.ChildNodes[1].InnerText });
		Assert.Single(end.convoy.GetComponentsInChildren<ConvoyBoat>());

		Play.Tap("btnReplay");
		Host.Wait(6);
		Assert.Equal(new List<string> { "Game" }, Host.Screens());
		Assert.Equal(0, Play.Manager.currentLevelID);
		Finish();
		Play.Tap("btnNextLevel");
		Host.Wait(6);
		Assert.Equal(1, Play.Manager.currentLevelID);
		Assert.Equal(3, GameScreen.task);
		Play.Tap("GameScreen/btnBack");
		Host.Wait(1);
		Assert.Equal(new List<string> { "ThemeSelection" }, Host.Screens());
	}

	[Fact]
	public void ALevelsNewBoxComesInAPresentBeforeTheConvoy()
	{
		Play.Start();
		Play.Level(0, 0, 1);
		Play.Swipe(-1.9f, 1, -1.9f, -2);
		Play.DragToBoat(-0.5f, -0.5f);
		Host.Wait(6);
		Play.DragToBoat(-2.5f, -0.5f);
		Host.Wait(8);
		GameEndScreen end = Play.Manager.gameEndScreen;
		Assert.False(end.title.gameObject.activeSelf);
		Play.Tap("Present");
		Host.Wait(2);
		Assert.True(end.btnCheck.activeSelf);
		Assert.True(GameObject.Find("B2(Clone)").GetComponent<PresentBox>());
		Play.Tap("GameEndScreen/btnCheck");
		Host.Wait(1);
		Assert.True(end.title.gameObject.activeSelf);
		Assert.Equal(2, end.convoy.GetComponentsInChildren<ConvoyBoat>().Length);
		Play.Tap("btnLevelSelection");
		Host.Wait(1);
		Assert.Equal(new List<string> { "ThemeSelection" }, Host.Screens());
	}

	/// <summary>The end of a level's last game as GameScreen.startNextGame hands it on: GameEnd with checkSave on the blend.
	/// No game was played, so the end screen's convoy has no charges to carry.</summary>
	static void End(int theme, int harbour, int level)
	{
		ScreenManager m = Play.Manager;
		m.saveLevelData = true;
		m.CurrentTheme = m.dataMain.DataThemes[theme];
		m.CurrentHarbour = m.CurrentTheme.Harbours[harbour];
		m.CurrentLevel = m.CurrentHarbour.Level[level];
		m.gameScreen.gameIndex = m.CurrentLevel.games.Count - 1;
		m.AddScreen("GameEnd", m.CurrentLevel, true);
		m.blendCloseCallback = new LockPanel.CallbackAdapter(m.checkSave);
		// Past the end screen's own fade out at 0.7 s, which would stop the next end's fade in.
		Host.Wait(1.5f);
	}

	[Fact]
	public void ProgressIsSavedForLevelHarbourAndTheNextTheme()
	{
		string folder = Play.Start();
		DataMain data = Play.Manager.dataMain;
		End(0, 0, 0);
		Assert.Equal(1, data.DataThemes[0].Harbours[0].Level[0].status);
		Assert.Contains("<level status=\"1\" anim=\"birds\">", Play.SavedText(folder));
		Themee page = Play.Manager.themesPanel.contentPanel.GetChild(0).GetComponent<Themee>();
		Assert.True(page.buttons[0].unlockBtn.activeSelf);
		Assert.True(page.buttons[1].activeBtn.activeSelf);
		Assert.True(page.buttons[2].disableBtn.activeSelf);

		// The last level of the second harbour finishes it, but unlocks no theme.
		End(0, 1, 1);
		Assert.Equal(1, data.DataThemes[0].Harbours[1].status);
		Assert.Equal(0, data.DataThemes[1].status);
		// The last level of the third harbour unlocks the next theme and finishes this one.
		End(0, 2, 0);
		Assert.Equal(0, data.DataThemes[1].status);
		End(0, 2, 1);
		Assert.Equal(1, data.DataThemes[0].Harbours[2].status);
		Assert.True(data.DataThemes[0].finished);
		Assert.Equal(1, data.DataThemes[1].status);
		Assert.Contains("<theme status=\"1\" finished=\"false\"", Play.SavedText(folder));
		Themee next = Play.Manager.themesPanel.contentPanel.GetChild(1).GetComponent<Themee>();
		Assert.False(next.lockSprite.activeSelf);

		// A replay in the finished theme records nothing.
		End(0, 0, 3);
		Assert.Equal(0, data.DataThemes[0].Harbours[0].Level[3].status);
		// The last theme's third harbour has no theme to unlock; the end screen still follows.
		End(1, 2, 0);
		Assert.True(data.DataThemes[1].finished);
		Assert.Equal(data.DataThemes[1].Harbours[2].Level[0], Play.Manager.gameEndScreen.dat);
	}

	[Fact]
	public void TheFifthLevelOfTheFirstHarbourOpensTheUnlockPanelWhileTheNextThemeIsLocked()
	{
		string folder = Play.Start();
		ScreenManager m = Play.Manager;
		End(0, 0, 3);
		Assert.Equal(new List<string> { "GameEnd" }, Host.Screens());
		End(0, 1, 4 - 3);
		Assert.Equal(new List<string> { "GameEnd" }, Host.Screens());

		End(0, 0, 4);
		Assert.Equal(new List<string> { "UnlockPanel" }, Host.Screens());
		Host.Wait(3);
		Assert.True(m.unlockPanel.highlights.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("wiggle flag"));
		Assert.True(m.unlockPanel.btnCheck.activeSelf);
		Assert.Equal(1, m.dataMain.DataThemes[1].status);
		Assert.DoesNotContain("<theme status=\"0\"", Play.SavedText(folder));
		Play.Tap("UnlockPanel/btnCheck");
		Host.Wait(1);
		Assert.Equal(new List<string> { "GameEnd" }, Host.Screens());

		// With the next theme unlocked, the fifth level ends on the end screen.
		End(0, 0, 4);
		Assert.Equal(new List<string> { "GameEnd" }, Host.Screens());
	}
}
