/*
 * Checks that Settings.init creates settings.xml in the persistent data path and reloads the
 * session count and rating from it, and that a changed update version resets the rating state.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void InitWritesAnEmptyFileThenKeepsSessionsAndRating()
	{
		Application.persistentDataPath = Play.NewFolder();
		Settings.init();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "settings.xml")));
		Assert.Empty(Settings.data.GameSettingList);

		Settings.sessions = 0;
		Settings.setSessions();
		Settings.setSessions();
		Settings.setRated();
		// Zeroes the in-memory values so the asserts below pass only if init reads them back from
		// the file.
		Settings.sessions = 0;
		Settings.rated = false;
		Settings.init();
		Assert.Equal(2, Settings.sessions);
		Assert.True(Settings.rated);
		Assert.False(Settings.firstRating);
	}

	[Fact]
	public void AnotherUpdateVersionResetsTheRatingState()
	{
		Application.persistentDataPath = Play.NewFolder();
		Settings.init();
		Settings.setSessions();
		Settings.setRated();
		Settings.deactiveRateApp();
		// Main.updateVersion is static, so it is put back in finally for later tests.
		string saved = Main.updateVersion;
		Main.updateVersion = "2";
		try
		{
			Settings.init();
			Assert.False(Settings.rated);
			Assert.Equal(0, Settings.sessions);
			Assert.True(Settings.rateApp);
			Assert.Equal("2", Settings.updateVersion);
		}
		finally { Main.updateVersion = saved; }
	}
}
