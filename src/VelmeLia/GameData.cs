namespace VelmeLia
{
	using UnityEngine;
	using System;
	using System.Linq;

	/// <summary>
	/// The save: worlds and their levels, sticker packs, cars and mute state, kept in PlayerPrefs.
	/// </summary>
	public static class GameData
	{
		public static DataWrapper.World[] worlds;
		public static string[] WorldNames = { "Green", "Sand", "Ice", "Lava" };
		public static int CurrentWorld { get; set; }
		public static int CurrentLevel { get; set; }
		public static int SelectedCar;
		public static bool[] StickerPacksUnlocked;
		public static bool UnlockedSticker;
		public static bool Initialized;
		public static bool TiltEnabled = true;

		/// <summary>Cars shown to the player so far; car k comes with world k.</summary>
		static int carsShown;

		public static void InitializeData()
		{
			Init(PlayerPrefs.GetInt("GameWasSaved", 0) == 1);
		}

		public static void InitializeDataClearAll()
		{
			Init(false);
		}

		public static void InitializeDataUnlockLevelsNotWorlds()
		{
			Init(false);
			EachLevel((w, l) => worlds[w].levels[l].isUnlocked |= worlds[w].isUnlocked);
		}

		public static void InitializeDataAccessAllPlusCars()
		{
			Init(false);
			EachLevel((w, l) => worlds[w].isUnlocked = worlds[w].isVisible = worlds[w].levels[l].isUnlocked = true);
			carsShown = worlds.Length;
		}

		public static void InitializeDataGoldTimesPlusCars()
		{
			InitializeDataAccessAllPlusCars();
			EachLevel((w, l) =>
			{
				worlds[w].levels[l].bestTime = GameManager.Instance.levelTimesList.MedalTime(w, l, DataWrapper.Medal.Gold) - 10;
				worlds[w].levels[l].highestMedal = (int)DataWrapper.Medal.Gold;
			});
		}

		public static void InitializeDataUnlockAllPlusCars()
		{
			InitializeDataAccessAllPlusCars();
			EachLevel((w, l) => StickerPacksUnlocked[w] = worlds[w].levels[l].flowerUnlocked = worlds[w].levels[l].techUnlocked = true);
		}

		/// <summary>Makes a new game, loads the save over it when asked, and restores the mute state.</summary>
		static void Init(bool load)
		{
			int[] levelCounts = { 5, 5, 5, 4 };
			worlds = new DataWrapper.World[levelCounts.Length];
			for(int w = 0; w < worlds.Length; w++)
			{
				worlds[w].name = WorldNames[w];
				worlds[w].isVisible = w < 2;
				worlds[w].levels = new DataWrapper.Level[levelCounts[w]];
			}
			EachLevel((w, l) => worlds[w].levels[l].bestTime = int.MaxValue);
			worlds[0].isUnlocked = worlds[0].levels[0].isUnlocked = true;
			StickerPacksUnlocked = new bool[worlds.Length];
			CurrentWorld = CurrentLevel = SelectedCar = 0;
			carsShown = 1;

			if(load)
				Sync(false);
			if(load && PlayerPrefs.GetInt("Muted", 0) == 1)
				MasterAudio.MuteEverything();
			else
				MasterAudio.UnmuteEverything();
			Initialized = true;
		}

		public static void Save()
		{
			Sync(true);
			PlayerPrefs.SetInt("Muted", MasterAudio.MixerMuted ? 1 : 0);
			PlayerPrefs.SetInt("GameWasSaved", 1);
			PlayerPrefs.Save();
		}

		/// <summary>Writes every value to PlayerPrefs (save) or reads it back, under the same keys.</summary>
		static void Sync(bool save)
		{
			EachLevel((w, l) =>
			{
				string key = "Level" + w + "_" + l;
				Bool(key + "Unlocked", ref worlds[w].levels[l].isUnlocked, save);
				Bool(key + "Flower", ref worlds[w].levels[l].flowerUnlocked, save);
				Bool(key + "Tech", ref worlds[w].levels[l].techUnlocked, save);
				Int(key + "BestTime", ref worlds[w].levels[l].bestTime, save);
				Int(key + "Medal", ref worlds[w].levels[l].highestMedal, save);
			});
			for(int w = 0; w < worlds.Length; w++)
			{
				Bool("World" + w + "Unlocked", ref worlds[w].isUnlocked, save);
				Bool("World" + w + "Visible", ref worlds[w].isVisible, save);
				Bool("StickerPack" + w, ref StickerPacksUnlocked[w], save);
			}
			Int("SelectedCar", ref SelectedCar, save);
			Int("CarsShown", ref carsShown, save);
		}

		static void Int(string key, ref int value, bool save)
		{
			if(save)
				PlayerPrefs.SetInt(key, value);
			else
				value = PlayerPrefs.GetInt(key, value);
		}

		static void Bool(string key, ref bool value, bool save)
		{
			int i = value ? 1 : 0;
			Int(key, ref i, save);
			value = i == 1;
		}

		static void EachLevel(Action<int, int> action)
		{
			for(int w = 0; w < worlds.Length; w++)
				for(int l = 0; l < worlds[w].levels.Length; l++)
					action(w, l);
		}

		public static int GetWorldsActive()
		{
			return worlds.Count(w => w.isVisible);
		}

		/// <summary>False when a world unlocked since the cars were last shown: its car is then selected and saved.</summary>
		public static bool CheckUnlockedCar()
		{
			int unlocked = worlds.Count(w => w.isUnlocked);
			if(unlocked <= carsShown)
				return true;
			carsShown = unlocked;
			SelectedCar = unlocked - 1;
			Save();
			return false;
		}

		public static string GetFlowerSpriteName(int world, int level)
		{
			return worlds[world].levels[level].flowerUnlocked ? "flower" : "no_flower";
		}

		public static string GetAlienTechSpriteName(int world, int level)
		{
			return worlds[world].levels[level].techUnlocked ? "engine" : "no_engine";
		}
	}
}
