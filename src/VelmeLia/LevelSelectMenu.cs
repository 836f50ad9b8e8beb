namespace VelmeLia
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	
	[RequireComponent(typeof(SwipeDetector))]
	public class LevelSelectMenu : MenuPanel
	{
		public MenuPanel launcherPanel;
		
		public float switchTime = 0.5f;
		
		//Array of the the five level screen panels, for transitioning
		UIWidget[] levelPanels = new UIWidget[5];
		//Array of the five level screens as GameObjects for activating/deactivating
		public GameObject[] levelScreens;
		//Store the Starting position, scale and alpha for each panel
		private BasePositionInfo[] baseInfo = new BasePositionInfo[5];
		private struct BasePositionInfo
		{
			public Vector3 position;
			public Vector3 scale;
			public float alpha;
		}
		
		//Check whether we are animating so we don't mess things up when the user spams clicks or swipes
		private bool animating = false;
		
		//Store the Medals' best time for later comparisons
		DataWrapper.Medal bestMedal = DataWrapper.Medal.None;
		
		bool medalTimesStored = false;
		
		
		protected override void Start()
		{
			base.Start();
			
			// This assumes exactly five level screens. The base layout of each slot is stored here
			// as the target for slot positions 0 to 4.
			for(int i = 0; i < 5; i++)
			{
				levelPanels[i] = levelScreens[i].GetComponent<UIWidget>();
				baseInfo[i].position = levelPanels[i].transform.localPosition;
				baseInfo[i].scale = levelPanels[i].transform.localScale;
				baseInfo[i].alpha = levelPanels[i].alpha;
			}
		}
		
		public override void PanelActivated()
		{
			base.PanelActivated();
			
			
			// Removes any level scene still loaded from the last race before the panels are
			// rebuilt.
			DestroyImmediate(GameObject.Find ("Level"));
			animating = false;
			
			UpdateLevelInfo();
			
			Transform label = transform.FindChild("Label");
			label.GetComponent<UILabel>().text = GameData.WorldNames[GameData.CurrentWorld];
			
			GotoPanel(GameData.CurrentLevel, 0.0f);
		}
		
		void UpdateLevelInfo()
		{
			for(int i = 0; i < levelScreens.Length; i++)
			{
				// World index 3 has only four levels, so the fifth screen is hidden and given no
				// level object.
				if(GameData.CurrentWorld == 3 && i == 4)
				{
					levelScreens[i].SetActive(false);
				}
				else
				{
					levelScreens[i].SetActive(true);
					GameData.worlds[GameData.CurrentWorld].levels[i].levelObject = levelScreens[i];
				}
			}
			
			// This loops over the level array of the world. For world 3, a fifth entry would have
			// no levelObject assigned above.
			for(int i = 0; i < GameData.worlds[GameData.CurrentWorld].levels.Length; i++)
			{
				
				DataWrapper.Level level = GameData.worlds[GameData.CurrentWorld].levels[i];
				
				UISprite[] sprites = level.levelObject.GetComponentsInChildren<UISprite>();
				
				// The best medal is reset for each level, so only medals of this level are
				// compared.
				bestMedal = DataWrapper.Medal.None;
				UISprite highestMedalSprite = null;
				// medalTimes keeps 4 entries per level and 20 per world. Example: world 1, level 2
				// gives 20 + 8 = 28.
				int levelCountMedals = (GameData.CurrentWorld * 20) + (i * 4);
				foreach(UISprite sprite in sprites)
				{
					switch(sprite.name)
					{
						case "Bronze":
							SetMedal(sprite, DataWrapper.Medal.Bronze, levelCountMedals, ref level, ref highestMedalSprite);
							break;
						case "Silver":
							SetMedal(sprite, DataWrapper.Medal.Silver, levelCountMedals, ref level, ref highestMedalSprite);
							break;
						case "Gold":
							SetMedal(sprite, DataWrapper.Medal.Gold, levelCountMedals, ref level, ref highestMedalSprite);
							break;
						case "Platinum":
							SetMedal(sprite, DataWrapper.Medal.Platinum, levelCountMedals, ref level, ref highestMedalSprite);
							break;
						case "Flower":
							sprite.spriteName = GameData.GetFlowerSpriteName(GameData.CurrentWorld, i);
							break;
						case "Engine":
							sprite.spriteName = GameData.GetAlienTechSpriteName(GameData.CurrentWorld, i);
							break;
						case "BlockingSprite":
							if(level.isUnlocked)
								sprite.enabled = false;
							else
								sprite.enabled = true;
							break;
							
					}

				}
				
				foreach(UISprite sprite in sprites)
				{
					if(sprite == highestMedalSprite)
					{
						UILabel label = highestMedalSprite.GetComponentInChildren<UILabel>();
						
						//we need to use the highest level in the level panel to display a bestTime
						//because not required medals are fake timed
						int bestTime = GameData.worlds[GameData.CurrentWorld].levels[i].bestTime;
						TimeSpan time = TimeSpan.FromMilliseconds(bestTime);
						label.text = GameManager.Instance.FormatTimerText(time);
					}
				}
			}
		}
		
		void SetMedal(UISprite sprite, DataWrapper.Medal medal, int levelCountMedals, ref DataWrapper.Level level, ref UISprite highestMedalSprite)
		{
			UILabel label = sprite.GetComponentInChildren<UILabel>();
			// The medal enum starts at 1 for Bronze, hence the -1. Example: Gold (3) reads entry
			// base+2.
			label.text = GameManager.Instance.levelTimesList.medalTimes[levelCountMedals + ((int)medal - 1)];
			
			//z represents 1/100's of a second
			string[] bestTimeInfo = label.text.Split(':');
			// The time string is read as "seconds:hundredths" and turned into milliseconds.
			// Example: "45:50" gives 45500.
			int medalGameTime = (Convert.ToInt32(bestTimeInfo[0])*1000) + (Convert.ToInt32(bestTimeInfo[1])*10);
			// A medal counts only when the best time is strictly faster than its limit.
			if(level.bestTime < medalGameTime)
			{
				sprite.spriteName = sprite.gameObject.name.ToLower();
				
				if(medal > bestMedal)
				{
					//store best medal earned
					bestMedal = medal;
					highestMedalSprite = sprite;
				}
			}
			else
			{
				sprite.spriteName = "no_medal";
			}
		}
		
		//Swipes left or right should send us to the previous or next level
		public void OnDragDetected(DragMessageParams parameters)
		{
			// A positive x drag goes to the previous level. GotoPanel ignores indices outside
			// 0..4.
			if(parameters.distance.x > 0)
			{
				// moving left -> panel should animate right
				GotoPanel(GameData.CurrentLevel - 1, switchTime);
			}
			else
			{
				// moving right -> panel should animate left
				GotoPanel(GameData.CurrentLevel + 1, switchTime);
			}
		}
		
		//This is attached to the inactive buttons for non-current levels
		//In order to locate the button that was pressed, we need to tell the
		//selected level panel to receive its events and process them.
		public void SelectLevel()
		{
			if(animating)
				return;
			
			string name = UIButton.current.transform.parent.name;
			//Find the number at the end of the name to get the level index
			int panel = int.Parse(name.Substring(name.Length-1)) - 1;
			// A locked current level is not launched; the tap falls through to GotoPanel, which
			// only recentres it.
			if(panel == (GameData.CurrentLevel) && GameData.worlds[GameData.CurrentWorld].levels[panel].isUnlocked)
			{
				//If we are currently on the level, go to the launcher
				MenuManager.Instance.GotoPanel(launcherPanel);
			}
			else
			{
				//Otherwise, go to the selected level
				GotoPanel(panel, switchTime);
			}
		}
		
		//Move from one level to another, performing the animations and other function calls necessary
		public void GotoPanel(int panel, float seconds)
		{
			//Make sure we aren't animating and that the given panel is valid
			if(animating)
			{
				return;
			}
			if(panel < 0 || panel >= 5)
			{
				return;
			}
			if(GameData.CurrentWorld == 3 && panel == 4)
			{
				return;
			}
			
			//Make sure that the panels are each on the correct layer.
			//Ordered furthest from the current panel to closest.
			//Each panel / depth offset is composed of four layers.
			//1 - The background is the "base" layer.
			//2 - Anything that needs to exist above the background, but below the next window, e.g. icons.
			//3 - The window for that panel, which is darkened for all but the selected panel.
			//4 - A "locked img" blocking sprite which also needs to blend with the window.
			for(int i = 0; i < levelPanels.Length; i++)
			{
				int dist = Mathf.Abs(i - panel);
				// Each step away from the selected panel lowers the depth by 10. Example: distance
				// 2 gives base 10 and child layers 11 to 13.
				int depth = 30 - (10 * dist);
				levelPanels[i].depth = depth;
				UIWidget[] widgets = levelPanels[i].GetComponentsInChildren<UIWidget>();
				foreach(UIWidget widg in widgets)
				{
					if(widg.gameObject.name == "Window")
					{
						widg.depth = depth+1;
					}
					else if(widg.gameObject.name == "BlockingSprite")
					{ 
						widg.depth = depth+3;
					}
					else if(widg != levelPanels[i])
					{
						widg.depth = depth+2;
					}
				}
			}
			
			//For each level, get the position that it must animate to
			// -2 ... 0 ... 2 are which "Position" they will animate to
			// -2 == far left; 0 == middle (main, selected); 2 == far right
			// -3+ and 3+ are animated off screen
			for(int i = 0; i < 5; i++)
			{
				int newPos = 0;
				if(i < panel)
				{
					// The selected panel goes to slot 2. Example: panel 3 and i 0 give slot -1,
					// which animates off screen.
					newPos = 2 - (panel - i);
				}
				if(i > panel)
				{
					newPos = 2 + (i - panel);
				}
				if(i == panel)
				{
					newPos = 2;
				}
				
				StartCoroutine( AnimatePanel(i, newPos, seconds) );
			}
			
			GameData.CurrentLevel = panel;
		}
		
		IEnumerator AnimatePanel(int panel, int position, float seconds)
		{
			// Every panel coroutine sets this flag, and the first one to finish clears it. Equal
			// durations keep them in step.
			animating = true;
			
			// interpolate curve
			float time = 0;
			float lastTime = Time.realtimeSinceStartup;
			
			Vector3 newPosition;
			Vector3 newScale;
			float newAlpha;
			
			// animate position and scale at the same time
			if( position >= 0 && position < 5 )
			{
				newPosition = baseInfo[position].position;
				newScale = baseInfo[position].scale;
				newAlpha = baseInfo[position].alpha;
			}
			else
			{
				// if position is outside of the visible panels, animate it off the screen
				// just bump to 1024, even though it should prolly be using width and all that, can adjust that later
				newPosition = (baseInfo[2].position + new Vector3(1024,0,0) * Mathf.Sign(position));
				newScale = new Vector3(0,0,1f);
				newAlpha = 0;
			}
			
			// With seconds 0 the loop is skipped and the final values are applied at once.
			while(time < seconds)
			{
				// interpolate from current to new
				float delta = Mathf.Clamp01( time / seconds );
				
				// Each frame moves toward the target from the current value, so the easing is
				// faster than a linear move.
				levelPanels[panel].transform.localPosition = levelPanels[panel].transform.localPosition.LerpTowards(newPosition, delta);
				levelPanels[panel].transform.localScale = levelPanels[panel].transform.localScale.LerpTowards(newScale, delta);
				levelPanels[panel].alpha = Mathf.Lerp(levelPanels[panel].alpha, newAlpha, delta);
				
				// wait till next frame and update timers
				yield return null;
				time += Time.realtimeSinceStartup - lastTime;
				lastTime = Time.realtimeSinceStartup;
			}
			
			// set final values
			levelPanels[panel].transform.localPosition = newPosition;
			levelPanels[panel].transform.localScale = newScale;
			levelPanels[panel].alpha = newAlpha;
			
			animating = false;
		}
	}
}
