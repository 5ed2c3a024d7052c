/*
 * Drives the game's menus end to end. Each xUnit test starts on a fresh save folder with
 * Play.Start, taps named objects or swipes through Host, and advances time with Host.Wait. It then
 * checks the screens shown, the text of the save file and the fields of the ScreenManager. The
 * lock tests reach LockPanel's private caseID by reflection: one reads it to swipe the way the
 * lock asks, the other sets it to force a case. Unlocks feeds touches frame by frame through
 * Input.touches and Engine.Step, then clears them so later frames see no finger.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Boo.Lang;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void SettingsToggleMusicAndSoundAndSaveThemAtOnce()
	{
		string folder = Play.Start();
		Play.Tap("btnSettings");
		Host.Wait(1);
		Assert.Equal(new List<string> { "Settings" }, Host.Screens());
		SettingsScreen settings = Play.Manager.settingsScreen;
		Play.Tap("SettingsScreen/btnMusic");
		// The file is read straight after the tap, so toggling music must save at once.
		Assert.Contains("enableMusic=\"false\"", Play.SavedText(folder));
		Assert.False(settings.checkMusic.gameObject.activeSelf);
		Assert.False(Play.Manager.loopTracker.startLoop.sound.isPlaying);
		Play.Tap("SettingsScreen/btnSFX");
		Assert.Contains("enableSFX=\"false\"", Play.SavedText(folder));
		// A second tap turns the effects back on, so the button flips the setting rather than only
		// clearing it.
		Play.Tap("SettingsScreen/btnSFX");
		Assert.Contains("enableSFX=\"true\"", Play.SavedText(folder));
		Assert.True(settings.checkSFX.gameObject.activeSelf);
		Play.Tap("SettingsScreen/btnBack");
		Host.Wait(1);
		Assert.Equal(new List<string> { "Start" }, Host.Screens());
	}

	/// <summary>
	/// GetField returns null if the field is renamed or removed, and the call on it then throws a
	/// NullReferenceException.
	/// </summary>
	static int LockCase() { return (int)typeof(LockPanel).GetField("caseID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main.lockPanel); }

	/// <summary>A two-finger swipe in the direction the lock's case asks for.</summary>
	static void SwipeAsAsked(bool right)
	{
		int c = LockCase();
		// Case 1 gives +400 in y, case 2 gives +400 in x, case 3 gives -400 in y and case 4 gives
		// -400 in x. Any other case gives no movement. For example, case 3 with right false turns
		// into +400 in y, the opposite of what is asked.
		int dx = c == 2 ? 400 : c == 4 ? -400 : 0, dy = c == 1 ? 400 : c == 3 ? -400 : 0;
		if (!right) { dx = -dx; dy = -dy; }
		Host.Swipe(800, 700, 800 + dx, 700 + dy, 2);
	}

	[Fact]
	public void ResetRunsOnlyAfterATwoFingerSwipeTheAskedWay()
	{
		string folder = Play.Start();
		// The first level is marked as status 1 and saved, so that a reset can be seen to remove
		// it from the file.
		Play.Manager.dataMain.DataThemes[0].Harbours[0].Level[0].status = 1;
		Play.Manager.SaveData();
		Play.Tap("btnSettings");
		Host.Wait(1);
		Play.Tap("SettingsScreen/btnReset");
		Host.Wait(1);
		Assert.Contains("LockPanel", Host.Screens());
		// A swipe the wrong way closes the lock but must leave the save untouched.
		SwipeAsAsked(false);
		Assert.DoesNotContain("LockPanel", Host.Screens());
		Assert.Contains("<level status=\"1\"", Play.SavedText(folder));

		Play.Tap("SettingsScreen/btnReset");
		Host.Wait(1);
		// These are one-finger swipes, one on each axis. Neither may reset, whatever the case.
		Host.Swipe(800, 700, 800, 1100, 1);
		Host.Swipe(800, 700, 1200, 700, 1);
		Assert.Contains("<level status=\"1\"", Play.SavedText(folder));

		Play.Tap("SettingsScreen/btnReset");
		Host.Wait(1);
		SwipeAsAsked(true);
		Host.Wait(1);
		Assert.DoesNotContain("<level status=\"1\"", Play.SavedText(folder));
		Assert.Equal(0, Play.Manager.dataMain.DataThemes[0].Harbours[0].Level[0].status);
		Assert.True(Play.Manager.settingsScreen.check.activeSelf);
		// After the reset the theme pages are back at the first page, no "blend" object is left
		// over, and the engine logged no errors.
		Assert.Equal(0, Play.Manager.themesPanel.contentPanel.position.x);
		Assert.False(GameObject.Find("blend"));
		Assert.Empty(Engine.errors);
	}

	class Counter : ICallable
	{
		public int calls;
		/// <summary>
		/// Counts its calls, so a test can check that the lock's callback ran and ran at most once.
		/// </summary>
		public object Call(object[] args) { calls++; return null; }
	}

	/// <summary>Opens the lock with the given case and swipes with fingers on one track, so each finger's end sees the
	/// same distances; true if its callback ran.</summary>
	static bool Unlocks(int lockCase, float dx, float dy, int fingers = 2)
	{
		Counter counter = new Counter();
		Main.lockPanel.openPanel(counter, true);
		// The case is set after openPanel, so the test rather than the panel decides which
		// direction is asked.
		typeof(LockPanel).GetField("caseID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Main.lockPanel, lockCase);
		Host.Wait(0.5f);
		TouchPhase[] phases = { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Ended };
		for (int i = 0; i < phases.Length; i++)
		{
			Touch[] touches = new Touch[fingers];
			for (int f = 0; f < fingers; f++)
				touches[f] = new Touch { fingerId = f, phase = phases[i], position = new Vector2(800 + dx * i / 3, 700 + dy * i / 3) };
			Input.touches = touches;
			Engine.Step(Host.FrameTime);
		}
		Input.touches = new Touch[0];
		// The panel must close after any swipe, whether it unlocked or not.
		Assert.False(Main.lockPanel.isOpen);
		Assert.True(counter.calls <= 1);
		return counter.calls > 0;
	}

	[Fact]
	public void TheLockOpensForItsCaseDirectionWithinTheThresholds()
	{
		Play.Start();
		Assert.True(Unlocks(1, 0, 300));
		// A swipe opposite to the asked direction must fail.
		Assert.False(Unlocks(1, 0, -300));
		Assert.True(Unlocks(2, 300, 0));
		Assert.False(Unlocks(2, -300, 0));
		Assert.True(Unlocks(3, 0, -300));
		Assert.True(Unlocks(4, -300, 0));
		Assert.False(Unlocks(4, 0, -300));
		// At least 30 pixels along the asked axis, less than 300 across it.
		Assert.True(Unlocks(2, 30, 0));
		Assert.False(Unlocks(2, 29, 0));
		Assert.True(Unlocks(1, 299, 400));
		Assert.False(Unlocks(1, 300, 400));
		// A single finger fails even with a valid distance.
		Assert.False(Unlocks(2, 300, 0, 1));
	}

	[Fact]
	public void ThemePagesSwipeShowTheirLockAndGoBack()
	{
		Play.Start();
		Play.Tap("StartScreen/bg");
		Host.Wait(1);
		Assert.Equal(new List<string> { "ThemeSelection" }, Host.Screens());
		ThemesPanel panel = Play.Manager.themesPanel;
		Themee first = panel.contentPanel.GetChild(0).GetComponent<Themee>(), second = panel.contentPanel.GetChild(1).GetComponent<Themee>();
		Assert.True(first.buttons[0].activeBtn.activeSelf);
		Assert.True(first.buttons[1].disableBtn.activeSelf);
		Assert.False(first.lockSprite.activeSelf);
		Assert.True(second.lockSprite.activeSelf);
		Assert.False(second.levelHook.activeSelf);

		// A leftward swipe of 800 pixels moves the pages by one whole screen width. Position is
		// compared to three decimal places.
		Host.Swipe(1500, 700, 700, 700, 1);
		Host.Wait(1);
		float width = Utils.getScreenSize().x;
		Assert.Equal(-width, panel.contentPanel.position.x, 3);
		Assert.True(panel.naviDots.transform.GetChild(1).Find("active").gameObject.activeSelf);
		Assert.False(panel.naviDots.transform.GetChild(0).Find("active").gameObject.activeSelf);
		// A finished level's update keeps the dot on the page shown.
		Play.Manager.updateThemeSelectionScreen();
		Assert.True(panel.naviDots.transform.GetChild(1).Find("active").gameObject.activeSelf);
		Host.Swipe(700, 700, 1500, 700, 1);
		Host.Wait(1);
		Assert.Equal(0, panel.contentPanel.position.x, 3);

		Play.Tap("ThemesPanel/btnBack");
		Host.Wait(1);
		Assert.Equal(new List<string> { "Start" }, Host.Screens());
	}

	static string TutorialState() { return Play.Manager.tutorial.tutorialObject.GetComponent<Animator>().state; }

	[Fact]
	public void ALevelButtonOpensTheTutorialOnceThenGoesStraightToTheGame()
	{
		Play.Start();
		Play.Tap("StartScreen/bg");
		Host.Wait(1);
		Play.Tap("Level1");
		Host.Wait(1);
		Assert.Equal(new List<string> { "LevelInfo" }, Host.Screens());
		// The first clip is recorded before any tap, then one more after each of the three taps.
		List<string> clips = new List<string> { TutorialState() };
		for (int i = 0; i < 3; i++)
		{
			Play.Tap("LevelInfo");
			clips.Add(TutorialState());
		}
		Assert.Equal(new List<string> { "03_cut", "02_combine", "04_load", "05_combine5" }, clips);
		// A fifth tap ends the tutorial and the level loads. The flag is cleared, so the second
		// visit to Level1 goes straight to the Game screen.
		Play.Tap("LevelInfo");
		Host.Wait(6);
		Assert.Equal(new List<string> { "Game" }, Host.Screens());
		Assert.False(Play.Manager.dataMain.gameSettings.tutorial);

		Play.Tap("GameScreen/btnBack");
		Host.Wait(1);
		Play.Tap("Level1");
		Host.Wait(1);
		Assert.Equal(new List<string> { "Game" }, Host.Screens());
	}

	[Fact]
	public void AFinishedThemesRandomButtonPlaysALevelOfALaterHarbour()
	{
		Play.Start();
		// Once the first theme is marked finished and the selection screen is refreshed, the
		// random button picks a harbour past the first and sets finalStatus.
		Play.Manager.dataMain.DataThemes[0].finished = true;
		Play.Manager.themesPanel.updateThemeSelectionScreen();
		Play.Tap("StartScreen/bg");
		Host.Wait(1);
		Play.Tap("btnRandom");
		Host.Wait(6);
		Assert.Equal(new List<string> { "Game" }, Host.Screens());
		Assert.True(Play.Manager.currentHarbourID >= 1);
		Assert.True(Play.Manager.dataMain.DataThemes[0].finalStatus);
	}

	[Fact]
	public void EachScreenPlaysItsLoopAndSoundsOnlyWhileTurnedOn()
	{
		Play.Start();
		LoopTracker loops = Play.Manager.loopTracker;
		Assert.True(loops.startLoop.sound.isPlaying);
		Play.Tap("StartScreen/bg");
		Host.Wait(2);
		Assert.Equal(loops.menuLoop, loops.currentSound);
		Assert.True(loops.menuLoop.sound.isPlaying);
		Assert.False(loops.startLoop.gameObject.activeSelf);
		Play.Level(0, 0, 0);
		// The game picks one of two loops, so either one is accepted.
		Assert.True(loops.currentSound == loops.gameLoop1 || loops.currentSound == loops.gameLoop2);
		Assert.False(loops.menuLoop.gameObject.activeSelf);
		// A loop played again while it fades out keeps playing.
		AudioLoop loop = loops.currentSound;
		// The loop is replayed 0.2 seconds into its fade-out. Two seconds later its object must
		// still be active.
		loops.fadeOutCurrentSound();
		Host.Wait(0.2f);
		loop.playSound();
		Host.Wait(2);
		Assert.True(loop.gameObject.activeSelf);

		AudioSource click = GameObject.Find("SoundEffects/buttonClick").GetComponent<AudioSource>();
		// The click is stopped first, so its playing state after the tap comes from that tap. In
		// the stub, an AudioSource plays until it is stopped.
		click.Stop();
		Play.Tap("GameScreen/btnReset");
		Assert.True(click.isPlaying);
		click.Stop();
		// Sound effects start on in a fresh save, so this toggle turns them off and the next tap
		// must stay silent.
		Play.Manager.toggleSFX();
		Play.Tap("GameScreen/btnReset");
		Assert.False(click.isPlaying);
	}
}
