/*
 * Checks the services behind the main menu: mute, leaderboards, achievements, clearing the save
 * and analytics. It reads MasterAudio, PlayerPrefs and the captured console log. A Restart in the
 * middle of a test reloads from the same save file, which is how each test checks persistence.
 */
namespace VelmeLia.Tests
{
	using System.Text.RegularExpressions;
	using UnityEngine;
	using VelmeLia.Example;
	using Xunit;

	public class ServiceTests : GameTest
	{
		[Fact]
		public void MuteToggleMutesSavesAndIsRestoredOnRestart()
		{
			Host.Click("Story0/Continue");
			// The toggle reads true while sound is on, and clicking it mutes the mixer.
			Assert.True(GameObject.Find("Mute").GetComponent<UIToggle>().value);
			Host.Click("Mute");
			Assert.True(MasterAudio.MixerMuted);
			Restart();
			Assert.True(MasterAudio.MixerMuted);
			Host.Click("Mute");
			Assert.False(MasterAudio.MixerMuted);
			Assert.Equal(0, PlayerPrefs.GetInt("Muted"));
			// With GameData.Initialized cleared, clicking Mute is expected to leave the mixer
			// unmuted.
			GameData.Initialized = false;
			Host.Click("Mute");
			Assert.False(MasterAudio.MixerMuted);
		}

		[Fact]
		public void LeaderboardsAndAchievementsShowOnlyOnceSignedIn()
		{
			// A bare MainMenu on an empty engine is not signed in, so both calls log a refusal and
			// show nothing.
			Engine.Reset();
			MainMenu menu = new GameObject("m").AddComponent<MainMenu>();
			menu.ShowLeaderboards();
			menu.ShowAchievements();
			Assert.Equal(2, Regex.Matches(Log, "User not authenticated").Count);
			Assert.DoesNotContain("Leaderboard shown", Log);
			Assert.DoesNotContain("Achievements:", Log);
			Restart();
			Host.Click("Story0/Continue");
			Host.Click("Leaderboards");
			Host.Click("Achievements");
			Assert.Contains("Leaderboard shown", Log);
			Assert.Contains("Achievements:", Log);
		}

		[Fact]
		public void ClearDataResetsTheSaveAndLoadsTheLoaderAgain()
		{
			GameData.worlds[0].levels[1].isUnlocked = true;
			GameData.Save();
			Host.Click("Story0/Continue");
			Host.Click("ClearData");
			// One frame after ClearData, the story panel is back.
			Engine.Frame();
			Assert.True(Ui.Shown("Story0"));
			Restart();
			Assert.False(GameData.worlds[0].levels[1].isUnlocked);
		}

		[Fact]
		public void AnalyticsStartOneSessionAndLogPanelsAndLevelsPlayed()
		{
			Host.Click("Story0/Continue");
			Ui.RaceGreen1();
			Assert.Contains("Flurry: event ActivateLauncher", Log);
			Assert.Contains("Flurry: event PlayGreen1", Log);
			Restart();
			// Restarting must not start a second Flurry session.
			Assert.True(Regex.Matches(Log, "Flurry: session started").Count <= 1);
		}
	}
}
