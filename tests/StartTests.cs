/*
 * Checks what a start shows from the saved state: the story on a new game, the unlock panel after
 * a world opens, and level results written by a finished race. State is saved with GameData.Save
 * or by play, and Restart then reloads it.
 */
namespace VelmeLia.Tests
{
	using UnityEngine;
	using VelmeLia.Example;
	using Xunit;

	public class StartTests : GameTest
	{
		[Fact]
		public void NewGameShowsStoryThenMainMenuWithGreenUnlockedAndSandLocked()
		{
			Assert.Contains("event ActivateStory0", Log);
			Host.Click("Story0/Continue");
			Assert.Equal("green_planet", GameObject.Find("World1").GetComponent<UISprite>().spriteName);
			Assert.Equal("sand_planet_locked", GameObject.Find("World2").GetComponent<UISprite>().spriteName);
			// World3 is not visible on a new save, so its sprite is disabled.
			Assert.False(GameObject.Find("World3").GetComponent<UISprite>().enabled);
		}

		[Fact]
		public void SaveWithNewlyUnlockedWorldShowsUnlockPanelWithItsCarSelected()
		{
			GameData.worlds[1].isUnlocked = GameData.worlds[1].levels[0].isUnlocked = true;
			GameData.Save();
			Restart();
			Assert.True(Ui.Shown("Unlock"));
			// The unlock panel selects car 1 and shows only once, so the next restart does not
			// show it.
			Assert.Equal(1, GameData.SelectedCar);
			Host.Click("Unlock/Continue");
			Assert.Equal("Jack2", GameObject.Find("CarTexture").GetComponent<UITexture>().mainTexture.name);
			Restart();
			Assert.False(Ui.Shown("Unlock"));
		}

		[Fact]
		public void FinishedLevelIsRestoredFromTheSaveFileOnRestart()
		{
			Host.Click("Story0/Continue");
			Ui.RaceGreen1();
			Host.Enter("Flower");
			Engine.Run(1);
			Host.Enter("Finish");
			DataWrapper.Level before = GameData.worlds[0].levels[0];
			Restart();
			DataWrapper.Level after = GameData.worlds[0].levels[0];
			// The best time must differ from int.MaxValue, so the finish has written a real time.
			Assert.NotEqual(int.MaxValue, after.bestTime);
			Assert.Equal((true, true, before.bestTime, before.highestMedal), (after.flowerUnlocked, after.techUnlocked, after.bestTime, after.highestMedal));
			Assert.True(GameData.worlds[0].levels[1].isUnlocked);
		}
	}
}
