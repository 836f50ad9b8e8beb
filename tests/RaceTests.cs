/*
 * Plays races on Green's levels and checks the car's physics, pickups, HUD, sounds and saved
 * results through ValmebexPlayer.Instance and scene lookups. Launch unlocks the worlds after Green
 * up to the given engine number, leaves the story panel and presses Launch on the chosen level.
 * Race then runs twelve seconds of engine time, so tests act on a loaded level. Most checks read
 * the rigidbody, wheel colliders or found objects straight after a single Host input or a timed
 * Engine.Run.
 */
namespace VelmeLia.Tests
{
	using System.Text.RegularExpressions;
	using UnityEngine;
	using VelmeLia.Example;
	using Xunit;

	public class RaceTests : GameTest
	{
		static ValmebexPlayer Car { get { return ValmebexPlayer.Instance; } }

		static void Launch(int engine = 0, int level = 1)
		{
			// The engine number is how many worlds after Green get unlocked: engine 0 unlocks
			// none, and engine 2 unlocks worlds 1 and 2.
			for (int world = 1; world <= engine; world++)
				GameData.worlds[world].isUnlocked = true;
			Host.Click("Story0/Continue");
			Ui.Launch(level);
		}

		static void Race(int engine = 0, int level = 1)
		{
			Launch(engine, level);
			// The camera test needs the very first moment of control, so it calls Launch and steps
			// frames until Car.enabled instead.
			Engine.Run(12);
		}

		/// <summary>
		/// Unlike Ui.Shown, this checks whether the object is found at all, not where it sits, so a
		/// deactivated effect or pickup reads as not shown.
		/// </summary>
		static bool Shown(string name)
		{
			return GameObject.Find(name) != null;
		}

		[Fact]
		public void XOrRightQuarterTouchDrivesTheWheelsWithoutBrake()
		{
			Race();
			Host.Ground(true);
			WheelCollider wheel = Car.wheelColliders[0];
			// The car starts at rest so that the wheel readings reflect only the input.
			Car.rigidbody.velocity = Vector3.zero;
			// While X is held, the first wheel has motor torque and no brake; once it is released,
			// the wheel brakes instead.
			Host.Key(KeyCode.X, 0.3f);
			Assert.True(wheel.motorTorque > 0 && wheel.brakeTorque == 0);
			Engine.Run(0.3f);
			Assert.True(wheel.motorTorque == 0 && wheel.brakeTorque > 0);
			// A touch at x 900 is expected to drive the wheels the same way X does.
			Host.Touch(900, 0.3f);
			Assert.True(wheel.motorTorque > 0 && wheel.brakeTorque == 0);
		}

		[Fact]
		public void LeftQuarterTouchOrZSpendsABoostOncePerCooldownAndBlipsWhenNoneIsLeft()
		{
			Race(1);
			Host.Enter("Boost");
			Car.rigidbody.velocity = Vector3.zero;
			// A touch at x 100 spends the boost just picked up, pushing x speed above 10; Z
			// straight after falls inside the cooldown, so the speed stays unchanged.
			Host.Touch(100, 0.1f);
			float speed = Car.rigidbody.velocity.x;
			Assert.True(speed > 10);
			Host.Key(KeyCode.Z, 0.1f);
			Assert.Equal(speed, Car.rigidbody.velocity.x);
			Assert.Equal(1, Car.currentBoostCount);
			Engine.Run(1);
			// After one second the cooldown has passed, and Z spends the last boost.
			Host.Key(KeyCode.Z, 0.1f);
			Assert.Equal(0, Car.currentBoostCount);
			// Stopping the blip first makes sure the check sees the blip from this empty touch and
			// not an earlier one.
			MasterAudio.StopAllOfSound("ui_soundchange_blipblipblup");
			Host.Touch(100, 0.1f);
			Assert.True(Shown("ui_soundchange_blipblipblup"));
		}

		[Fact]
		public void ArrowsAndTiltTurnTheCar()
		{
			Race();
			Host.Ground(true);
			Host.Key(KeyCode.LeftArrow, 0.3f);
			float left = Car.rigidbody.angularVelocity.z;
			Assert.True(left > 0);
			// The tilt command is expected to bring z angular velocity below the left-arrow
			// reading.
			Host.Do("tilt 0.4");
			Engine.Run(0.3f);
			Assert.True(Car.rigidbody.angularVelocity.z < left);
		}

		[Fact]
		public void EngineSoundRisesWhileDrivingAndTheThrusterShowsTheEngineLevel()
		{
			Race(2);
			AudioSource engine = GameObject.Find("car4_loop_wav").GetComponent<AudioSource>();
			// With engine 2, the loop starts at pitch 0.5 with exhaust level 1; half a second of
			// held X raises it to pitch 1 and swaps in exhaust level 3.
			Assert.Equal(0.5f, engine.pitch);
			Assert.True(Shown("Player/Exhaust_lvl_1"));
			Input.SetKey(KeyCode.X, true);
			Engine.Run(0.5f);
			Assert.Equal(1, engine.pitch);
			Assert.True(Shown("Player/Exhaust_lvl_3") && !Shown("Player/Exhaust_lvl_1"));
		}

		[Fact]
		public void HudShowsTheBoostCountAndTheEnginesMaximum()
		{
			Race(2);
			// This setup begins with one boost: slot 1 full, slot 2 empty and the button showing
			// full. Spending it empties slot 1 and flips the button.
			Assert.Equal("boost_full", GameObject.Find("BoostSprite1").GetComponent<UISprite>().spriteName);
			Assert.Equal("boost_empty", GameObject.Find("BoostSprite2").GetComponent<UISprite>().spriteName);
			Assert.True(Shown("BoostButton/full") && !Shown("BoostButton/empty"));
			Host.Key(KeyCode.Z, 0.1f);
			Assert.Equal("boost_empty", GameObject.Find("BoostSprite1").GetComponent<UISprite>().spriteName);
			Assert.True(Shown("BoostButton/empty") && !Shown("BoostButton/full"));
			// HUD slots exist up to Boost4, and Boost5 does not.
			Assert.True(Shown("Boost4") && !Shown("Boost5"));
		}

		[Fact]
		public void BoostPickupAddsUpToTheMaximumHidesAndItsExplosionPushesTheCrateThenGoes()
		{
			Race();
			GameObject pickup = GameObject.Find("Boost");
			// The same pickup is reactivated and entered four times to show that the count stops
			// at 3 and that each collection deactivates it.
			for (int i = 0; i < 4; i++)
			{
				pickup.SetActive(true);
				Host.Enter("Boost");
			}
			Assert.Equal(3, Car.currentBoostCount);
			Assert.False(pickup.activeSelf);
			// The pickup's explosion pushes the Crate in positive x, and the explosion clone is
			// gone after two seconds.
			Assert.True(GameObject.Find("Crate").GetComponent<Rigidbody>().velocity.x > 0);
			Assert.True(Shown("Explosion(Clone)"));
			Engine.Run(2);
			Assert.False(Shown("Explosion(Clone)"));
		}

		[Fact]
		public void FlowerIsShownInTheLevelSelectAndAwardsPrimer()
		{
			Race();
			Flower flower = Object.FindObjectOfType<Flower>();
			// Before collection, the flower's material shows the texture held in its flower field.
			Assert.Same(flower.flower, flower.GetComponent<MeshRenderer>().material.mainTexture);
			Host.Enter("Flower");
			Assert.True(GameData.worlds[0].levels[0].flowerUnlocked);
			Host.Click("InGameHUD/PauseButton");
			// Quitting from pause lands on the level select, where Level1 now shows the flower;
			// clicking Achievements from the main menu prints the list to the log.
			Host.Click("Quit");
			Assert.Equal("flower", GameObject.Find("Level1/Flower").GetComponent<UISprite>().spriteName);
			Host.Click("Back");
			Host.Click("Achievements");
			Assert.Contains("Achievements: Primer\n", Log);
		}

		[Fact]
		public void LastFlowerAwardsRainbowRoadAndWithEveryStickerPackPerfectionist()
		{
			// Every flower is set and then only Green level 1's is cleared, so collecting it
			// completes the set.
			foreach (DataWrapper.World world in GameData.worlds)
				for (int i = 0; i < world.levels.Length; i++)
					world.levels[i].flowerUnlocked = true;
			GameData.worlds[0].levels[0].flowerUnlocked = false;
			Race();
			GameObject flower = GameObject.Find("Level/Flower");
			Host.Enter("Flower");
			Social.ShowAchievementsUI();
			Assert.Contains("Achievements: Primer, RainbowRoad\n", Log);
			// Once all four sticker packs are unlocked, the same flower is reactivated and entered
			// again, which adds Perfectionist.
			GameData.StickerPacksUnlocked = new[] { true, true, true, true };
			flower.SetActive(true);
			Host.Enter("Flower");
			Social.ShowAchievementsUI();
			Assert.Contains("Achievements: Primer, RainbowRoad, Perfectionist\n", Log);
		}

		[Fact]
		public void FinishRecordsAndSavesTheRaceOpensTheNextLevelAndReturnsToTheLevelSelect()
		{
			Race();
			Host.Enter("Finish");
			// The first explosion is renamed so that the check can tell whether the second Finish
			// made another one; it must not.
			GameObject.Find("Explosion(Clone)").name = "first";
			Host.Enter("Finish");
			Assert.False(Shown("AlienTech") || Shown("Explosion(Clone)"));
			// The level select slides in between 1.8 and 2 seconds after the finish.
			Engine.Run(1.8f);
			Assert.NotEqual(0, GameObject.Find("LevelSelect").transform.localPosition.x);
			Engine.Run(0.2f);
			Assert.Equal(0, GameObject.Find("LevelSelect").transform.localPosition.x);
			int time = GameData.worlds[0].levels[0].bestTime;
			Assert.InRange(time, 1000, 4000);
			// Restart reloads from the save file, so matching the time, medal, tech and next level
			// shows that the finish was saved.
			Restart();
			DataWrapper.Level[] levels = GameData.worlds[0].levels;
			Assert.Equal(time, levels[0].bestTime);
			Assert.Equal((int)DataWrapper.Medal.Platinum, levels[0].highestMedal);
			Assert.True(levels[0].techUnlocked && levels[1].isUnlocked);
		}

		[Fact]
		public void FinishingAWorldsLastLevelOpensTheNextWorld()
		{
			// Index 4 is unlocked and made current so that Race opens level 5; finishing it
			// unlocks world 1 and its first level and makes world 2 visible.
			GameData.worlds[0].levels[4].isUnlocked = true;
			GameData.CurrentLevel = 4;
			Race(0, 5);
			Host.Enter("Finish");
			Assert.True(GameData.worlds[1].isUnlocked && GameData.worlds[1].levels[0].isUnlocked && GameData.worlds[2].isVisible);
		}

		[Fact]
		public void FallRestartsTheLevelBeforeTheFinishOnly()
		{
			Race();
			// A fall disables the car, and calling StartLevel directly gives the second Green1
			// load; after Finish a fall loads nothing more.
			Host.Enter("FallCollider");
			Assert.False(Car.enabled);
			MenuManager.Instance.StartLevel();
			Engine.Run(2);
			Assert.Equal(2, Regex.Matches(Log, "Loading level Green1").Count);
			Assert.True(Car.enabled);
			Host.Enter("Finish");
			Host.Enter("FallCollider");
			Engine.Run(3);
			Assert.Equal(2, Regex.Matches(Log, "Loading level Green1").Count);
		}

		[Fact]
		public void PauseHoldsTheCarAndResumeGivesItsVelocityBack()
		{
			Race();
			// Pausing makes the rigidbody kinematic and freezes its position, and Resume gives
			// back the x velocity of 20 it had when paused.
			Car.rigidbody.velocity = new Vector3(20, 0, 0);
			Host.Click("InGameHUD/PauseButton");
			Vector3 position = Car.transform.position;
			Engine.Run(1);
			Assert.Equal(position, Car.transform.position);
			Assert.True(Car.rigidbody.isKinematic);
			Host.Click("Resume");
			Assert.False(Car.rigidbody.isKinematic);
			Assert.Equal(20, Car.rigidbody.velocity.x);
			Assert.NotEqual(position, Car.transform.position);
		}

		[Fact]
		public void CameraSnapsToTheCarAtTheStartThenFollowsFurtherBackWhenFast()
		{
			Launch();
			while (!Car.enabled)
				Engine.Frame();
			Transform view = GameObject.Find("CameraRig/Camera").transform;
			// On the first enabled frame the camera sits exactly at the car plus (0, 3, -10); at
			// speed 40 it settles at z -25, up to 5 behind the car in x.
			Assert.Equal(Car.transform.position + new Vector3(0, 3, -10), view.position);
			Car.rigidbody.velocity = new Vector3(40, 0, 0);
			Engine.Run(2);
			Assert.Equal(-25, view.position.z, 1);
			Assert.InRange(view.position.x, Car.transform.position.x - 5, Car.transform.position.x);
		}

		[Fact]
		public void EachBoostShowsSprayAndRingForTheirDuration()
		{
			Race(1);
			Host.Enter("Boost");
			for (int i = 0; i < 2; i++)
			{
				// Each of two boosts shows the spray and the ring, and both are gone one second
				// later.
				Host.Key(KeyCode.Z, 0.1f);
				Assert.True(Shown("BoostSFX/Spray") && Shown("BoostSFX/Ring"));
				Engine.Run(1);
				Assert.False(Shown("BoostSFX/Spray") || Shown("BoostSFX/Ring"));
			}
		}

		[Fact]
		public void CrashWithABreakableKeepsATenthOfTheHorizontalSpeed()
		{
			Race();
			Car.rigidbody.velocity = new Vector3(30, -10, 0);
			Host.Do("crash");
			// A crash cuts x speed from 30 to 3 and leaves y at -10.
			Assert.Equal(3, Car.rigidbody.velocity.x, 3);
			Assert.Equal(-10, Car.rigidbody.velocity.y);
		}
	}
}
