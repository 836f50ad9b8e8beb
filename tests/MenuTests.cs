/*
 * Drives the front-end menus through Host clicks, swipes and keys, then checks GameData and the
 * positions, sprites and labels of the objects it finds. Ui holds lookup helpers that the race,
 * service and start tests also use: a panel counts as shown when its local x is exactly zero, and
 * Until steps Engine frames until a condition holds or a frame cap runs out. Each test begins from
 * GameTest's fresh start, so most first click Story0/Continue to leave the story panel. Save
 * fields in GameData are set before the screens that read them are opened.
 */
namespace VelmeLia.Tests
{
	using System;
	using System.Linq;
	using UnityEngine;
	using VelmeLia.Example;
	using Xunit;

	static class Ui
	{
		/// <summary>
		/// A panel that is still sliding in reads as hidden, and a name that finds no object makes
		/// the call fail instead of returning false.
		/// </summary>
		public static bool Shown(string panel) { return GameObject.Find(panel).transform.localPosition.x == 0; }
		public static string Sprite(string path) { return GameObject.Find(path).GetComponent<UISprite>().spriteName; }
		public static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

		public static void Until(Func<bool> done)
		{
			// The wait stops at 3000 frames without failing, so a caller that needs the condition
			// asserts it afterwards, as the launcher test does with the power height.
			for (int i = 0; i < 3000 && !done(); i++)
				Engine.Frame();
		}

		/// <summary>From the main menu: opens Green's level and presses Launch.</summary>
		public static void Launch(int level = 1)
		{
			// Card Level1 is GameData level index 0, so the default level 1 opens Green's first
			// level.
			Host.Click("World1");
			Host.Click("Level" + level + "/Button");
			Host.Click("Launch");
		}

		/// <summary>
		/// Needs the main menu to be showing, and returns once the in-game HUD is at local x zero
		/// or the frame cap is reached.
		/// </summary>
		public static void RaceGreen1()
		{
			Launch();
			Until(() => Shown("InGameHUD"));
		}
	}

	public class MenuTests : GameTest
	{
		[Fact]
		public void CarouselTurnsToAWorldAndOpensOnlyAnUnlockedCurrentWorldAndEscapeQuits()
		{
			// With indices 1 and 2 unlocked, the later check expects CurrentLevel 2, the last of
			// the three open levels.
			GameData.worlds[0].levels[1].isUnlocked = GameData.worlds[0].levels[2].isUnlocked = true;
			Host.Click("Story0/Continue");
			// A negative swipe turns the carousel to Sand, and Engine.Run(1) lets the turn finish
			// before the name is read.
			Host.Swipe(-200);
			Engine.Run(1);
			Assert.Equal("Sand", Ui.Text("WorldName"));
			Assert.Equal(0, GameData.CurrentLevel);
			// Sand is locked on a new save, so clicking it leaves LevelSelect hidden.
			Host.Click("World2");
			Assert.False(Ui.Shown("LevelSelect"));
			// Clicking the Green card while it is not centred turns the carousel back instead of
			// opening it, and the name only changes once the turn has run.
			Host.Click("World1");
			Assert.Equal("Sand", Ui.Text("WorldName"));
			Engine.Run(1);
			Assert.Equal("Green", Ui.Text("WorldName"));
			Assert.Equal(2, GameData.CurrentLevel);
			// A second click on the now centred Green card opens the level select.
			Host.Click("World1");
			Assert.True(Ui.Shown("LevelSelect"));
			Host.Click("LevelSelect/Back");
			// Escape on the main menu sets Engine.Quitting.
			Host.Key(KeyCode.Escape, 0);
			Assert.True(Engine.Quitting);
		}

		[Fact]
		public void CarouselWrapsAroundTheVisibleWorlds()
		{
			// With only Green and Sand visible, a positive swipe goes from world 0 to world 1 and
			// a negative swipe comes back.
			Host.Click("Story0/Continue");
			Host.Swipe(200);
			Engine.Run(1);
			Assert.Equal(1, GameData.CurrentWorld);
			Host.Swipe(-200);
			Engine.Run(1);
			Assert.Equal(0, GameData.CurrentWorld);
			// After worlds 2 and 3 are made visible and Green's level select is opened and closed,
			// the same positive swipe from Green is expected to land on Lava instead.
			GameData.worlds[2].isVisible = GameData.worlds[3].isVisible = true;
			Host.Click("World1");
			Host.Click("LevelSelect/Back");
			Host.Swipe(200);
			Engine.Run(1);
			Assert.Equal("Lava", Ui.Text("WorldName"));
		}

		[Fact]
		public void LevelSelectShowsTheSaveAndMovesOrOpensTheLauncher()
		{
			// Level 1 gets a best time of 32000, which is labelled 32:00, plus its flower; level 2
			// is unlocked with its tech; level 3 stays locked.
			DataWrapper.Level[] levels = GameData.worlds[0].levels;
			levels[0].bestTime = 32000;
			levels[0].flowerUnlocked = true;
			levels[1].isUnlocked = levels[1].techUnlocked = true;
			Host.Click("Story0/Continue");
			Host.Click("World1");
			string[] medals = { "Bronze", "Silver", "Gold", "Platinum" };
			// At 32000 the level earns bronze and silver but not gold, and the time label sits
			// under Silver, the highest medal earned.
			Assert.Equal(new[] { "bronze", "silver", "no_medal", "no_medal" }, medals.Select(m => Ui.Sprite("Level1/" + m)));
			Assert.Equal("32:00", Ui.Text("Level1/Silver/Label"));
			Assert.Equal(new[] { "flower", "no_engine", "no_flower", "engine" }, new[] { "Level1/Flower", "Level1/Engine", "Level2/Flower", "Level2/Engine" }.Select(Ui.Sprite));
			// Only the locked Level3 has its blocking sprite enabled.
			Assert.Equal(new[] { false, false, true }, new[] { 1, 2, 3 }.Select(i => GameObject.Find("Level" + i + "/BlockingSprite").GetComponent<UISprite>().enabled));
			// The current card, Level1, is drawn at depth 30 with its window and flower just above
			// it, and Level2 sits at 20.
			Assert.Equal(new[] { 30, 31, 32, 20 }, new[] { "Level1", "Level1/Window", "Level1/Flower", "Level2" }.Select(p => GameObject.Find(p).GetComponent<UIWidget>().depth));
			// Clicking a card that is not current only moves the selection, even onto a locked
			// level; a second click on the locked level leaves the launcher hidden.
			Host.Click("Level3/Button");
			Engine.Run(1);
			Assert.Equal(2, GameData.CurrentLevel);
			Host.Click("Level3/Button");
			Engine.Run(1);
			Assert.False(Ui.Shown("Launcher"));
			// A positive swipe moves the selection back one place to index 1, and clicking that
			// unlocked, current level opens the launcher.
			Host.Swipe(200);
			Engine.Run(1);
			Assert.Equal(1, GameData.CurrentLevel);
			Host.Click("Level2/Button");
			Assert.True(Ui.Shown("Launcher"));
		}

		[Fact]
		public void MedalNeedsABestTimeUnderItsLimit()
		{
			// 30000 leaves gold empty and puts the label under Silver, while 29999 earns gold and
			// moves the label there.
			GameData.worlds[0].levels[0].bestTime = 30000;
			Host.Click("Story0/Continue");
			Host.Click("World1");
			Assert.Equal("no_medal", Ui.Sprite("Level1/Gold"));
			Assert.Equal("30:00", Ui.Text("Level1/Silver/Label"));
			GameData.worlds[0].levels[0].bestTime = 29999;
			// The level select is closed and reopened before the changed best time is read.
			Host.Click("LevelSelect/Back");
			Host.Click("World1");
			Assert.Equal("gold", Ui.Sprite("Level1/Gold"));
			Assert.Equal("29:99", Ui.Text("Level1/Gold/Label"));
		}

		[Fact]
		public void LauncherTakesThePowerAndStartsTheRaceOrGoesBackUntilLaunched()
		{
			Host.Click("Story0/Continue");
			Host.Click("World1");
			Host.Click("Level1/Button");
			// Before Launch is pressed, the exit sign returns to the level select.
			Host.Click("ExitSign");
			Assert.True(Ui.Shown("LevelSelect"));
			Host.Click("Level1/Button");
			UISprite power = GameObject.Find("PowerSprite").GetComponent<UISprite>();
			// Launch is pressed only once the power meter has dropped below 15; the test then
			// expects a LaunchPowerScale of exactly 0.9.
			Ui.Until(() => power.height < 15);
			Assert.True(power.height < 15);
			Host.Click("Launch");
			Engine.Run(0.1f);
			Assert.Equal(0.9f, ValmebexPlayer.Instance.LaunchPowerScale);
			// After launching, the exit sign no longer leaves the launcher, and the launched car
			// has moved to a z between 10 and 25.
			Host.Click("ExitSign");
			Assert.True(Ui.Shown("Launcher"));
			Assert.InRange(RotateCarManager.Instance.cars[0].transform.localPosition.z, 10, 25);
			// The level object appears while the fade sprite is fully opaque; the HUD and an
			// enabled car follow, and the fade clears within half a second.
			Ui.Until(() => GameObject.Find("Level") != null);
			Assert.Equal(1, GameObject.Find("FadeSprite").GetComponent<UISprite>().alpha);
			Ui.Until(() => Ui.Shown("InGameHUD"));
			Assert.Null(GameObject.Find("GeneralTest"));
			Assert.True(ValmebexPlayer.Instance.enabled);
			Engine.Run(0.5f);
			Assert.Equal(0, GameObject.Find("FadeSprite").GetComponent<UISprite>().alpha);
		}

		[Fact]
		public void SelectedCarTurnsInShowroomIsSetUpOnLauncherAndPutBackAfterRace()
		{
			// The default driver icon is jack, and setting SelectedCar to 2 before leaving the
			// story switches it to daisy.
			Assert.Equal("jack", Ui.Sprite("DriverIcon"));
			GameData.SelectedCar = 2;
			Host.Click("Story0/Continue");
			Assert.Equal("daisy", Ui.Sprite("DriverIcon"));
			RotateCarManager showroom = RotateCarManager.Instance;
			Transform car = showroom.cars[2].transform;
			float yaw = car.eulerAngles.y;
			Engine.Run(0.5f);
			// Half a second of frames is enough for the showroom to rotate the selected car.
			Assert.NotEqual(yaw, car.eulerAngles.y);
			Host.Click("World1");
			Host.Click("Level1/Button");
			// Opening the launcher leaves only the selected car active and shows its key launcher.
			Assert.Equal(new[] { false, false, true, false }, showroom.cars.Select(c => c.gameObject.activeSelf));
			Assert.True(showroom.keyLaunchers[2].activeSelf);
			Host.Click("Launch");
			Ui.Until(() => Ui.Shown("InGameHUD"));
			Host.Click("InGameHUD/PauseButton");
			Host.Click("Pause/Quit");
			// Quitting from pause puts the car back under the showroom and hides its key launcher,
			// and going back to the main menu activates car 0 again.
			Assert.Equal(showroom.transform, car.parent);
			Assert.False(showroom.keyLaunchers[2].activeSelf);
			Host.Click("LevelSelect/Back");
			Assert.True(showroom.cars[0].gameObject.activeSelf);
		}
	}
}
