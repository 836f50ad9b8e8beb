namespace VelmeLia
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	
	public class MenuManager : SceneBehaviour
	{
		// singleton
		public static MenuManager Instance = null;
		#region Singleton
		protected override void Awake()
		{
			// A second manager destroys itself, so the first instance stays the singleton.
			if(Instance != null)
			{
				Debug.LogError("Another instance of MenuManager is being created. Destroying it now!");
				DestroyImmediate(gameObject);
				return;
			}
			Instance = this;
			
			base.Awake(); // check for parents!
		}
		#endregion
		
		public const float OFFSCREEN_POSITION = 5000.0f;
		
		public MenuPanel startPanel;
		public UISprite driverIcon;
		
		private MenuPanel[] panels;
		private MenuPanel currentPanel;
		private bool levelStarting = false;
		
		public List<string> levelNames = new List<string>();

		protected override void Start()
		{
			panels = GetComponentsInChildren<MenuPanel>();
			
			// hide panels
			foreach(MenuPanel panel in panels)
			{
				// All panels are moved off screen so that only the panel shown by GotoPanel is
				// visible.
				panel.transform.localPosition = new Vector3(OFFSCREEN_POSITION, 0, 0);
			}
			
			Initialize();
			
			//Check to see if we have just unlocked a car
			if(GameData.CheckUnlockedCar() == false)
			{
				GotoPanelByName("Unlock");
			}
			else
				GotoPanel(startPanel);
		}

		public void SetDriverIcon()
		{
			if(GameData.SelectedCar == 0 || GameData.SelectedCar == 1)
				driverIcon.spriteName = "jack";
			else
				driverIcon.spriteName = "daisy";
		}
		
		void Initialize()
		{
			UISprite fadeSprite = GameObject.FindGameObjectWithTag("FadeSprite").GetComponent<UISprite>();
			fadeSprite.alpha = 0;
			
			// This is forced to Default just before the switch, so the other data modes are not
			// reached from here.
			GameManager.Instance.initType = GameManager.InitType.Default;
			
			switch(GameManager.Instance.initType)
			{
			case GameManager.InitType.Default:
				GameData.InitializeData(); // loads data from the device
				break;
				
			case GameManager.InitType.LockAll:
				GameData.InitializeDataClearAll();
				break;
				
			case GameManager.InitType.AccessAll_AllCars:
				GameData.InitializeDataAccessAllPlusCars();
				break;
				
			case GameManager.InitType.GoldTimes_AllCars:
				GameData.InitializeDataGoldTimesPlusCars();
				break;
			
			case GameManager.InitType.UnlockAll_AllCars:
				GameData.InitializeDataUnlockAllPlusCars();
				break;
			
			case GameManager.InitType.UnlockLevelsNotWorlds:
				GameData.InitializeDataUnlockLevelsNotWorlds();
				break;
			}
			
			ValmebexPlayer.Instance.boostIcons = GameObject.FindGameObjectsWithTag("BoostIcon");
			ValmebexPlayer.Instance.UpdateBoostIcons();
		}
		
		public void GotoPanelByName(string name)
		{
			foreach(MenuPanel panel in panels)
			{
				if(panel.name == name)
				{
					GotoPanel(panel);
					return;
				}
			}
			return;
		}

		// hides the current panel, then shows panel
		public void GotoPanel(MenuPanel panel)
		{
			// World buttons also call GotoPanel. If they name a different world, the carousel only
			// turns to it and no panel opens.
			if(UIButton.current != null && 
					UIButton.current.name.StartsWith("World"))
			{
				// get the world number from button name; <world1, 2, 3, 4>_button
				string s = UIButton.current.name;
				// This uses the last character of the name. Example: "World3" gives index 2.
				int worldSelected = int.Parse( s.Substring(s.Length-1) ) - 1;
				if(worldSelected != GameData.CurrentWorld)
				{
					MainMenu.NextWorldValue = worldSelected;
					return;
				}
			}
			//else player is trying to go to the level select menu on a locked world, DO NOT ALLOW!
			if(panel.name == "LevelSelect" && GameData.worlds[GameData.CurrentWorld].isUnlocked != true)
			{
				return;
			}
			
			// HidePanel(null) falls back to currentPanel, so the first call works with no current
			// panel.
			HidePanel(currentPanel);
			currentPanel = panel;
			ShowPanel(panel);
		}
		
		// puts a panel into view
		public void ShowPanel(MenuPanel panel)
		{
			if(panel == null)
				return;
			
			Flurry.logEvent("Activate" + panel.name, false);
			
			// moves panel to visible area
			panel.transform.localPosition = new Vector3(0, 0, 0);
			
			// tell the panel it was activated
			panel.PanelActivated();
		}
		
		public void HidePanel(MenuPanel panel = null)
		{
			if(panel == null)
			{
				if(currentPanel == null)
					return;

				panel = currentPanel;
			}
			
			// moves panel away from visible area
			panel.transform.localPosition = new Vector3(OFFSCREEN_POSITION, 0, 0);
			
			// tell the panel it wasn't activated
			panel.PanelDeactivated();
		}
		
		//This is added so that the post game modal can have a button to jump back to mainmenu
		public void GotoMain()
		{
			GotoPanel(startPanel);
		}
		
		//This is for doing black fade out and loading in the new level.
		public void StartLevel()
		{
			// A level already fading out or loading blocks a second StartLevel.
			if(Application.isLoadingLevel == true || levelStarting == true)
				return;
			//trying to play a locked level, DO NOT ALLOW THIS!
			if(GameData.worlds[GameData.CurrentWorld].levels[GameData.CurrentLevel].isUnlocked == false)
				return;
			
			GameData.UnlockedSticker = false;
				
			levelStarting = true;
			// Levels are listed 5 per world. Example: world 2, level 3 gives levelNames[13].
			StartCoroutine(LoadAndStartLevel(levelNames[GameData.CurrentWorld * 5 + GameData.CurrentLevel]));
		}
		
		//This is called when debug data is to be cleared, DO NOT CALL OUT SIDE OF PRE-RELEASE because it ruins the save file
		public void ClearAllData()
		{
			// Clearing this flag makes the next load treat the save as new.
			PlayerPrefs.SetInt("GameWasSaved", 0);
			PlayerPrefs.Save();
			
			Initialize(); // reinitializes the data object
			GameData.Save(); // saves blank engine settings
			
			Application.LoadLevel("Loader"); //screen is blank / black while loading
		}

		// yield until fade is done, then load the level
		private IEnumerator LoadAndStartLevel(string levelName)
		{
			// fade game screen
			GameManager.Instance.SetFading(false);
			// The wait lets the fade to black finish before the additive load begins.
			yield return new WaitForSeconds(GameManager.Instance.fadeTime);
			
			// load the level
			Debug.Log("Loading level " + levelName);
			
			Flurry.logEvent("Play" + levelName, false);
			
			// The level is added to the open menu scene, so the menu objects stay loaded.
			AsyncOperation op = Application.LoadLevelAdditiveAsync(levelName);
			yield return op;
			levelStarting = false;
			
			// find the GeneralTest object and destroy it
			GameObject general = GameObject.Find("GeneralTest");
			if(general != null)
			{
				general.SetActive(false);
				DestroyImmediate(general);
			}
			
			// This gives the level a second to settle before the fade in and the race start.
			yield return new WaitForSeconds(1f);

			// unfade screen
			GameManager.Instance.SetFading(true);
			
			GameManager.Instance.StartRace();
		}
		
	}

}
