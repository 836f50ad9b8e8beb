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
			Assert.False(GameObject.Find("World3").GetComponent<UISprite>().enabled);
		}
	}
}
