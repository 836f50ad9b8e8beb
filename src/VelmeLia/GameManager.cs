namespace VelmeLia
{
	using UnityEngine;
	using System;
	using System.Collections;

	/// <summary>
	/// Runs a race from the start to the finish, fades the screen and shows the story.
	/// </summary>
	public class GameManager : SceneBehaviour
	{
		public static GameManager Instance = null;

		public enum InitType
		{
			Default,
			LockAll,
			AccessAll_AllCars,
			GoldTimes_AllCars,
			UnlockAll_AllCars,
			UnlockLevelsNotWorlds
		}

		public InitType initType { get; set; }

		public float fadeTime = 0.5f;
		/// <summary>One texture a car, indexed by GameData.SelectedCar.</summary>
		public Texture[] renderTextures;
		public LevelTimesList levelTimesList = new LevelTimesList();
		public MenuPanel hudPanel, levelSelectPanel;
		public MenuPanel[] storyPanels;
		public bool reachedFinish;

		private float startTime;

		protected override void Awake()
		{
			if(Instance != null)
			{
				Debug.LogError("Another instance of GameManager is being created. Destroying it now!");
				DestroyImmediate(gameObject);
				return;
			}
			Instance = this;

			base.Awake();

			Social.localUser.Authenticate(success => { });
		}

		/// <summary>Eases the fade sprite to clear (fadeIn) or to black over fadeTime.</summary>
		public void SetFading(bool fadeIn)
		{
			StartCoroutine(Fade(GameObject.FindGameObjectWithTag("FadeSprite").GetComponent<UISprite>(), fadeIn ? 0f : 1f));
		}

		IEnumerator Fade(UISprite sprite, float alpha)
		{
			float from = sprite.alpha;
			for(float time = 0; time < fadeTime; time += Time.deltaTime)
			{
				sprite.alpha = Mathf.Lerp(from, alpha, time / fadeTime);
				yield return null;
			}
			sprite.alpha = alpha;
		}

		public void DisplayStory(int index)
		{
			MenuManager.Instance.GotoPanel(storyPanels[index]);
		}

		public void StartRace()
		{
			reachedFinish = false;
			startTime = Time.time;
			MenuManager.Instance.GotoPanel(hudPanel);
			ValmebexPlayer.Instance.StartRace();
		}

		/// <summary>Records the race and opens what it earned, saves, and goes back to the level select after 2 s.</summary>
		public IEnumerator Finished()
		{
			reachedFinish = true;
			ValmebexPlayer.Instance.StopDriving();

			int world = GameData.CurrentWorld, level = GameData.CurrentLevel;
			DataWrapper.World[] worlds = GameData.worlds;
			DataWrapper.Level[] levels = worlds[world].levels;
			levels[level].bestTime = Math.Min(levels[level].bestTime, (int)((Time.time - startTime) * 1000));
			levels[level].techUnlocked = true;
			for(DataWrapper.Medal medal = DataWrapper.Medal.Bronze; medal <= DataWrapper.Medal.Platinum; medal++)
			{
				if(levels[level].bestTime < levelTimesList.MedalTime(world, level, medal))
					levels[level].highestMedal = (int)medal;
			}

			if(level + 1 < levels.Length)
				levels[level + 1].isUnlocked = true;
			else if(world + 1 < worlds.Length)
			{
				worlds[world + 1].isUnlocked = worlds[world + 1].isVisible = worlds[world + 1].levels[0].isUnlocked = true;
				if(world + 2 < worlds.Length)
					worlds[world + 2].isVisible = true;
			}

			bool allGold = true;
			foreach(DataWrapper.Level l in levels)
				allGold &= l.highestMedal >= (int)DataWrapper.Medal.Gold;
			if(allGold)
				GameData.StickerPacksUnlocked[world] = GameData.UnlockedSticker = true;

			GameData.Save();

			yield return new WaitForSeconds(2f);

			ExitToLevelOverview();
		}

		public void ExitToLevelOverview()
		{
			ValmebexPlayer.Instance.StopRace();
			ValmebexPlayer.Instance.ResetCarModel();
			MenuManager.Instance.GotoPanel(levelSelectPanel);
		}

		public void RestartScene()
		{
			ValmebexPlayer.Instance.StopRace();
			ValmebexPlayer.Instance.ResetCarModel();
			DestroyImmediate(GameObject.Find("Level"));
			MenuManager.Instance.StartLevel();
		}

		/// <summary>"seconds:hundredths", the form of the medal limits: 45.5 s gives "45:50".</summary>
		public string FormatTimerText(TimeSpan time)
		{
			return (int)time.TotalSeconds + ":" + (time.Milliseconds / 10).ToString("00");
		}
	}
}
