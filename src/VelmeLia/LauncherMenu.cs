/*
 * Runs the launch screen. A power bar oscillates in FixedUpdate until OnPress freezes it. The bar
 * height is turned into the player's launch power, clamped to 0.1–0.9. LaunchCar then eases the
 * selected car along local z toward launchDistance and sets isLaunching. The next FixedUpdate
 * starts the level and resets the car models. PanelActivated restores the bar, flags and selected
 * car, so the sequence can repeat.
 */
namespace VelmeLia
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	
	public class LauncherMenu : MenuPanel
	{
		public int meterSpeed = 15;
		public float launchDistance = 60.0f;
		public float launchCarMoveSpeedMin = 0.01f;
		public float launchCarMoveSpeedMax = 1f;
		public float launchCarMoveSpeedMod = 0.05f;
		
		public UITexture launchRenderTexture;
		
		UISprite powerSprite;
		
		private bool isLaunching = false;
		/// <summary>
		/// Set once launch power has been taken. It blocks the exit sign and stops a second
		/// LaunchCar from starting.
		/// </summary>
		private bool noReturn = false;
		private bool enableUpdating = true;
		private bool powerFluctuate = true;
		private bool moveMeterUp = false;
		
		private int powerMaxHeight;
		private Vector3 initLocalPos;
		private Vector3 initLocalScale;
		private Vector3 carPosStored;
		
		protected override void Start()
		{
			base.Start();
			powerSprite = GameObject.FindGameObjectWithTag("PowerSprite").GetComponent<UISprite>();
			powerMaxHeight = powerSprite.height;
		}
		
		public override void PanelActivated ()
		{
			base.PanelActivated ();
			
			powerSprite.height = powerMaxHeight; // reset
			
			enableUpdating = true;
			powerFluctuate = true;
			isLaunching = false;
			noReturn = false;
			
			PrepareCar ();
			
			UISprite[] sprites = GetComponentsInChildren<UISprite>();
			foreach(UISprite sprite in sprites)
			{
				if(sprite.name == "PlanetLaunch")
				{
					// The planet sprite name is the current world's name in lower case plus
					// "_planet".
					sprite.spriteName = GameData.WorldNames[GameData.CurrentWorld].ToLower() + "_planet";
				}
			}
			
			launchRenderTexture.mainTexture = GameManager.Instance.renderTextures[GameData.SelectedCar];
		}
		
		void PrepareCar()
		{
			for(int i = 0; i < RotateCarManager.Instance.cars.Length; i++)
			{
				if(i != GameData.SelectedCar)
					RotateCarManager.Instance.cars[i].gameObject.SetActive(false);
			}
			
			RotateCarManager.Instance.keyLaunchers[GameData.SelectedCar].SetActive(true);
			RotateCarManager.Instance.cars[GameData.SelectedCar].RotateActive = false;
			RotateCarManager.Instance.SetCarAngle(90.0f);
			// The z of 3.4 is the starting distance that LaunchCar eases from.
			RotateCarManager.Instance.cars[GameData.SelectedCar].transform.localPosition = new Vector3(0, -1, 3.4f);
			RotateCarManager.Instance.launchEffects[GameData.SelectedCar].SetActive(true);
		}
		
		IEnumerator ResetModels()
		{
			if(isLaunching)
			{
				// Only a completed launch waits half a second before resetting. From the exit
				// sign, isLaunching is false and the reset runs at once.
				yield return new WaitForSeconds(0.5f);
			}
			
			// reset car
			RotateCarManager.Instance.ResetBaseCarPosition(GameData.SelectedCar);
			RotateCarManager.Instance.keyLaunchers[GameData.SelectedCar].SetActive(false);
			RotateCarManager.Instance.launchEffects[GameData.SelectedCar].SetActive(false);
		}
		
		protected override void FixedUpdate()
		{
			base.Update();
			
			if(enableUpdating == false)
				return;
			
			if(powerFluctuate == true)
			{
				MoveMeter();
			}
			else if(noReturn == false)
			{
				noReturn = true;
				
				// A shorter bar gives more power. For example, max 200 and height 50 give
				// (200-50)/200 = 0.75.
				float scale = (float)(powerMaxHeight - powerSprite.height)/powerMaxHeight;
				if(scale > 0.9f)
				{
					ValmebexPlayer.Instance.LaunchPowerScale = 0.9f;
				}
				else if(scale < 0.1f)
				{
					ValmebexPlayer.Instance.LaunchPowerScale = 0.1f;
				}
				else
				{
					ValmebexPlayer.Instance.LaunchPowerScale = scale;
				}
				
				StartCoroutine(LaunchCar());
			}
			
			// LaunchCar sets this flag when the car arrives. Clearing enableUpdating makes
			// StartLevel and ResetModels run only once per launch.
			if(isLaunching == true)
			{
				enableUpdating = false;
				MenuManager.Instance.StartLevel();
				StartCoroutine(ResetModels());
			}
		}
		
		public void OnPress()
		{
			if(powerFluctuate == true)
			{
				powerFluctuate = false;
			}
		}
		
		public void OnClickExitSign()
		{
			if(noReturn == true)
				return;
			
			StartCoroutine(ResetModels());
			
			GameManager.Instance.ExitToLevelOverview();
		}
		
		void MoveMeter()
		{
			if(moveMeterUp == true)
			{
				powerSprite.height += meterSpeed;
				// The bar turns around near both ends. With speed 15 and max 200, it rises until
				// its height exceeds 185 and falls until it drops below 15.
				if(powerSprite.height > powerMaxHeight - meterSpeed)
					moveMeterUp = false;
			}
			else
			{
				powerSprite.height -= meterSpeed;
				if(powerSprite.height < meterSpeed)
					moveMeterUp = true;
			}
		}
		
		IEnumerator LaunchCar()
		{
			float currentDistance = RotateCarManager.Instance.cars[GameData.SelectedCar].transform.localPosition.z;
			// The lerp factor is power times the modifier. With power 0.9 and modifier 0.05, t =
			// 0.045 and speed ≈ 0.01 + 0.99·0.045 ≈ 0.055.
			float launchSpeed = Mathf.Lerp(launchCarMoveSpeedMin, launchCarMoveSpeedMax, ValmebexPlayer.Instance.LaunchPowerScale * launchCarMoveSpeedMod);
			
			// Each 0.02 s step closes that fraction of the remaining gap. Because the easing never
			// reaches the target exactly, the loop stops within 1 unit of launchDistance.
			while(currentDistance < launchDistance-1)
			{
				currentDistance = RotateCarManager.Instance.cars[GameData.SelectedCar].transform.localPosition.z;
				Vector3 newPos = new Vector3(RotateCarManager.Instance.cars[GameData.SelectedCar].transform.localPosition.x,
											RotateCarManager.Instance.cars[GameData.SelectedCar].transform.localPosition.y,
											Mathf.Lerp(currentDistance, launchDistance, launchSpeed));
				RotateCarManager.Instance.cars[GameData.SelectedCar].transform.localPosition = newPos;
				yield return new WaitForSeconds(0.02f);
			}
			
			isLaunching = true;
		}
	}
}
