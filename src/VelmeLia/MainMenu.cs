namespace VelmeLia
{
	using UnityEngine;
	
	[RequireComponent(typeof(SwipeDetector))]
	public class MainMenu : MenuPanel
	{
		private const float maxAnimTime = 1.0f;
		
		public AnimationCurve worldX;
		public AnimationCurve worldY;
		public AnimationCurve worldScale;
		public AnimationCurve worldDepth;
		public UISprite[] worlds;
		public UILabel worldName;
		public UITexture carTexture;
		
		private int worldsActive;
		private float time; // time since transition
		/// <summary>
		/// This is static so that NextWorldValue can set the requested world from MenuManager
		/// before this panel activates.
		/// </summary>
		private static int nextWorld;
		private bool isFirstTime = true;
		
		protected override void Start()
		{
			base.Start();
			
			time = 0;
		}
		
		public override void PanelActivated()
		{
			base.PanelActivated();
			time = 0;
			
			// A value of 0 means no request, so a button request for world 0 falls back to the
			// current world.
			if(NextWorldValue != 0)
				nextWorld = NextWorldValue;
			else
				nextWorld = GameData.CurrentWorld;
			
			worldsActive = GameData.GetWorldsActive();
			
			worldName.text = GameData.WorldNames[GameData.CurrentWorld];
			
			// activate worlds that are active
			for(int i = 0; i < worldsActive; i++)
			{
				UIButton buttonComp = worlds[i].GetComponent<UIButton>();
				worlds[i].enabled = true;
				buttonComp.enabled = true;
				
				worlds[i].spriteName = GameData.WorldNames[i].ToLower() + "_planet";
				
				if(GameData.worlds[i].isUnlocked == false)
				{
					worlds[i].spriteName += "_locked";
				}
				
				buttonComp.normalSprite = worlds[i].spriteName;
			}
			// deactivate others
			for(int i = worldsActive; i < 4; i++)
			{
				worlds[i].enabled = false;
				worlds[i].GetComponent<UIButton>().enabled = false;
			}
			
			if(GameManager.Instance.renderTextures != null)
				carTexture.mainTexture = GameManager.Instance.renderTextures[GameData.SelectedCar];
			
			RotateCarManager.Instance.Enable(true);
			for(int i = 0; i < RotateCarManager.Instance.cars.Length; i++)
			{
				RotateCarManager.Instance.cars[i].gameObject.SetActive(true);
			}
			RotateCarManager.Instance.cars[GameData.SelectedCar].Enable(true);
			RotateCarManager.Instance.cars[GameData.SelectedCar].RotateActive = true;
			
			SetWorldPositions(GameData.CurrentWorld, 0);
			
			DestroyImmediate(GameObject.Find("Level"));
			
			//Check if this is the first time the game is loaded, to show the story
			if(isFirstTime)
			{
				GameManager.Instance.DisplayStory(0);
				isFirstTime = false;
			}
			
			//This determines how many new parts, if any, the player car has unlocked
			int nManyUnlocked = -1;
			for(int i = 0; i < GameData.worlds.Length; i++)
			{
				if(GameData.worlds[i].isUnlocked)
					nManyUnlocked++;
			}
			
			ValmebexPlayer.Instance.SetEngineSettings(nManyUnlocked);
			
			MenuManager.Instance.SetDriverIcon();
		}
		
		public void OnDragDetected(DragMessageParams parameters)
		{
			// A swipe is ignored while a transition is still pending.
			if(nextWorld != GameData.CurrentWorld) // if we are animating, don't let the user swipe
				return;
			
			if(parameters.distance.x < 0)
				nextWorld ++;
			else
				nextWorld --;
		}
		
		protected override void Update()
		{
			base.Update();
			
			if(panelActive == false)
				return;
			
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				// this doesn't work on iOS, but works in editor, kinda handy but may 
				// need to disable this when we release
				Application.Quit();
			}
			
			if(nextWorld != GameData.CurrentWorld) // if the user has asked for a new world, animate
			{
				int dist = Mathf.Abs(nextWorld - GameData.CurrentWorld);
				// Example: with 4 worlds, going from 0 to 3 gives a dist of 3, which becomes 1.
				if( dist > worldsActive/2)
				{
					// assuming loop is around worldcount/2; animate from right side
					dist -= worldsActive/2;
				}
				float maxTime = maxAnimTime * dist;
				
				// update timer
				time += Time.deltaTime;
				while(time >= maxTime)
					time -= maxTime;
				
				int direction = nextWorld - GameData.CurrentWorld;
				// This takes the shorter way round. Example: with 4 worlds and a direction of 3,
				// it becomes -1.
				if( Mathf.Abs(direction) > worldsActive * 0.5f )
				{
					// direction from difference
					if(direction < 0) // wrapping around
						direction += worldsActive; // wrapping around, invert direction
					else
						direction -= worldsActive; // wrapping around, invert direction
				}
				float sign = Mathf.Sign(direction) ;
				float percent = (time / maxTime); // 0.0 - 1.0
				
				// The switch happens after one world's share of the cycle; the carousel is then
				// drawn again from the new centre.
				if(percent >= (1.0f / worldsActive))  // if percent has reached one world's share, set the GameData.CurrentWorld to nextWorld
				{
					percent = 0;
					time = 0;
					// Adding worldsActive wraps -1 to the last world and worldsActive to 0.
					GameData.CurrentWorld = (nextWorld + worldsActive) % worldsActive;
					
					int lastLevel = 0;
					// The count starts at level 1, so it is the number of unlocked levels after
					// the first one. The last unlocked level is selected.
					for(int i = 1; i < GameData.worlds[GameData.CurrentWorld].levels.Length; i++)
					{
						if(GameData.worlds[GameData.CurrentWorld].levels[i].isUnlocked == true)
						{
							lastLevel++;
						}
					}
					
					GameData.CurrentLevel = lastLevel;
					
					nextWorld = GameData.CurrentWorld;
					
					worldName.text = GameData.WorldNames[GameData.CurrentWorld];
				}
				
				// animate positions
				SetWorldPositions(GameData.CurrentWorld, percent * sign * maxTime);
			}
			
		}
		
		void SetWorldPositions(int selectedWorld, float time) // time from 0 - 1
		{
			for(int i = 0; i < worldsActive; i++)
			{
				int worldIndex = (selectedWorld + i) % worldsActive;
				// Each world sits 1/worldsActive further along the curves than the one before it.
				// Example: with 4 worlds, 0, 0.25, 0.5 and 0.75.
				float timeRelativeToWorld = time - ((float)i / worldsActive);
				Vector3 pos = worlds[worldIndex].transform.localPosition;
				Vector3 scale = worlds[worldIndex].transform.localScale;
				
				pos.x = worldX.Evaluate(timeRelativeToWorld);
				pos.y = worldY.Evaluate(timeRelativeToWorld);
				scale.x = scale.y = worldScale.Evaluate(timeRelativeToWorld);
				
				worlds[worldIndex].transform.localPosition = pos;
				worlds[worldIndex].transform.localScale = scale;
				
				// need to reorder the UI sprites
				worlds[worldIndex].depth = Mathf.FloorToInt(worldDepth.Evaluate(timeRelativeToWorld));
			}
		}
		
		public void ShowLeaderboards()
		{
			Debug.Log("Showing generic leaderboard UI");
			if (!Social.localUser.authenticated)
			{
				Debug.Log("User not authenticated");
				return;
			}
			
			Social.ShowLeaderboardUI();
		}
		
		public void ShowAchievements()
		{
			Debug.Log("Showing generic achievements UI");
			if (!Social.localUser.authenticated)
			{
				Debug.Log("User not authenticated");
				return;
			}
			
			Social.ShowAchievementsUI();
		}
		
		public static int NextWorldValue
		{
			get { return nextWorld; }
			set { nextWorld = value; }
		}
	}
}
