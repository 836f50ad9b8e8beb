namespace VelmeLia.Example
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// Builds the scenes that Unity would load from its scene files: "Loader" with the menus, the car and the
	/// managers, and one level layout under every level name. Art is blank.
	/// </summary>
	public static class Scenes
	{
		public static readonly List<string> LevelNames = new[] { "Green", "Sand", "Ice", "Lava" }
			.SelectMany(world => Enumerable.Range(1, 5).Select(level => world + level)).ToList();

		public static void Register()
		{
			Engine.Scenes["Loader"] = BuildLoader;
			foreach (string name in LevelNames)
				Engine.Scenes[name] = BuildLevel;
		}

		static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component, new()
		{
			return Make(name, parent, x, y).AddComponent<T>();
		}

		static UIButton Button(string name, Transform parent, params Action[] handlers)
		{
			UIButton button = Add<UIButton>(name, parent);
			button.onClick.AddRange(handlers);
			return button;
		}

		static AnimationCurve Curve(params float[] values)
		{
			return new AnimationCurve(values.Select((v, i) => new Keyframe(i * 0.25f - 1, v)).ToArray());
		}

		static void BuildLoader()
		{
			GameManager game = Add<GameManager>("GameManager", null);
			game.gameObject.AddComponent<Flurry>();
			game.renderTextures = Enum.GetNames(typeof(Car)).Select(car => new Texture { name = car }).ToArray();

			GameObject rig = Make("CameraRig", null);
			GameObject close = Make("Close", null, 0, 3, -10), far = Make("Far", null, 0, 6, -25);
			CameraBehaviour view = Add<CameraBehaviour>("Camera", rig.transform);
			view.tag = "MainCamera";
			view.gameObject.AddComponent<Camera>();
			Engine.SetField(view, "_Camera.closeTransform", close.transform);
			Engine.SetField(view, "_Camera.farTransform", far.transform);

			ValmebexPlayer player = Add<ValmebexPlayer>("Player", null);
			player.tag = "Player";
			player.gameObject.AddComponent<Collider>();
			player.gameObject.AddComponent<Rigidbody>();
			for (int i = 1; i <= 4; i++)
			{
				Add<WheelCollider>("Wheel" + i, player.transform);
				Make("Exhaust_lvl_" + i, player.transform).SetActive(false);
			}
			Engine.SetField(player, "_ValmebexPlayer.centerOfMass", Make("CenterOfMass", player.transform, 0, -0.5f).transform);
			player.playerCarBeacon = Make("CarBeacon", player.transform);
			player.playerCarBeacon.layer = 8;
			BoostSFX sfx = Add<BoostSFX>("BoostSFX", player.transform);
			sfx.Spray = Make("Spray", sfx.transform);
			sfx.Ring = Make("Ring", sfx.transform);
			sfx.Spray.SetActive(false);
			sfx.Ring.SetActive(false);
			PlayMakerFSM fsm = sfx.gameObject.AddComponent<PlayMakerFSM>();
			fsm.eventName = "Boosting";
			fsm.message = "OnBoostActivate";

			RotateCarManager showroom = Add<RotateCarManager>("RotateCarManager", null, 0, -100);
			string[] cars = Enum.GetNames(typeof(Car));
			for (int i = 0; i < cars.Length; i++)
			{
				showroom.cars[i] = Add<RotateCar>(cars[i], showroom.transform);
				showroom.keyLaunchers[i] = Make("KeyLauncher" + (i + 1), showroom.transform);
				showroom.keyLaunchers[i].SetActive(false);
				showroom.launchEffects[i] = Make("LaunchEffect" + (i + 1), showroom.transform);
			}

			Add<UISprite>("FadeSprite", null).tag = "FadeSprite";
			GameObject ui = Make("UI", null);
			UISprite driverIcon = Add<UISprite>("DriverIcon", ui.transform);

			MainMenu main = Add<MainMenu>("MainMenu", ui.transform);
			LevelSelectMenu levelSelect = Add<LevelSelectMenu>("LevelSelect", ui.transform);
			LauncherMenu launcher = Add<LauncherMenu>("Launcher", ui.transform);
			InGameHUD hud = Add<InGameHUD>("InGameHUD", ui.transform);
			InGamePauseMenu pause = Add<InGamePauseMenu>("Pause", ui.transform);
			MenuPanel unlock = Add<MenuPanel>("Unlock", ui.transform);
			MenuPanel story = Add<MenuPanel>("Story0", ui.transform);
			MenuManager menu = ui.AddComponent<MenuManager>();
			menu.startPanel = main;
			menu.driverIcon = driverIcon;
			menu.levelNames = LevelNames;
			game.hudPanel = hud;
			game.levelSelectPanel = levelSelect;
			game.storyPanels = new MenuPanel[] { story };
			Button("Continue", unlock.transform, menu.GotoMain);
			Button("Continue", story.transform, menu.GotoMain);

			main.worlds = new UISprite[4];
			for (int i = 0; i < 4; i++)
			{
				main.worlds[i] = Add<UISprite>("World" + (i + 1), main.transform);
				main.worlds[i].gameObject.AddComponent<UIButton>().onClick.Add(() => menu.GotoPanel(levelSelect));
			}
			main.worldName = Add<UILabel>("WorldName", main.transform);
			main.carTexture = Add<UITexture>("CarTexture", main.transform);
			main.worldX = Curve(0, -300, 0, 300, 0, -300, 0, 300, 0);
			main.worldY = Curve(0, 50, 100, 50, 0, 50, 100, 50, 0);
			main.worldScale = Curve(1, 0.75f, 0.5f, 0.75f, 1, 0.75f, 0.5f, 0.75f, 1);
			main.worldDepth = Curve(10, 5, 0, 5, 10, 5, 0, 5, 10);
			Button("Leaderboards", main.transform, main.ShowLeaderboards);
			Button("Achievements", main.transform, main.ShowAchievements);
			Button("ClearData", main.transform, menu.ClearAllData);
			UIToggle mute = Add<UIToggle>("Mute", main.transform);
			mute.onChange.Add(mute.gameObject.AddComponent<MuteButton>().ToggledValue);

			levelSelect.launcherPanel = launcher;
			Add<UILabel>("Label", levelSelect.transform);
			Button("Back", levelSelect.transform, menu.GotoMain);
			levelSelect.levelScreens = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				int slot = Math.Abs(i - 2);
				UISprite screen = Add<UISprite>("Level" + (i + 1), levelSelect.transform, (i - 2) * 300);
				screen.transform.localScale = new Vector3(1 - slot * 0.2f, 1 - slot * 0.2f, 1);
				screen.alpha = 1 - slot * 0.35f;
				foreach (string part in new[] { "Window", "BlockingSprite", "Flower", "Engine" })
					Add<UISprite>(part, screen.transform);
				foreach (string medal in new[] { "Bronze", "Silver", "Gold", "Platinum" })
					Add<UILabel>("Label", Add<UISprite>(medal, screen.transform).transform);
				Button("Button", screen.transform, levelSelect.SelectLevel);
				levelSelect.levelScreens[i] = screen.gameObject;
			}

			launcher.launchRenderTexture = Add<UITexture>("LaunchTexture", launcher.transform);
			Add<UISprite>("PlanetLaunch", launcher.transform);
			UISprite power = Add<UISprite>("PowerSprite", launcher.transform);
			power.tag = "PowerSprite";
			power.height = 200;
			Button("Launch", launcher.transform, launcher.OnPress);
			Button("ExitSign", launcher.transform, launcher.OnClickExitSign);

			hud.boosts = Enumerable.Range(1, 5).Select(i => Add<UISprite>("BoostSprite" + i, hud.transform)).ToArray();
			hud.animatedBoostButton = Make("BoostButton", hud.transform);
			Make("full", hud.animatedBoostButton.transform);
			Make("empty", hud.animatedBoostButton.transform);
			Add<UISprite>("AccelerateButton", hud.transform).tag = "AccelerateButton";
			for (int i = 1; i <= 5; i++)
				Make("Boost" + i, hud.transform).tag = "BoostIcon";
			Button("PauseButton", hud.transform, () => menu.GotoPanel(pause), player.PauseRace);
			Button("Resume", pause.transform, () => menu.GotoPanel(hud), player.ResumeRace);
			Button("Quit", pause.transform, game.ExitToLevelOverview);
		}

		/// <summary>Every level: the launch point, a boost pickup beside a layer-10 crate, a flower, the finish and a fall trigger.</summary>
		static void BuildLevel()
		{
			GameObject explosion = Make("Explosion", null);
			explosion.AddComponent<ExplosionForce>();
			explosion.AddComponent<ParticleSystem>();
			explosion.AddComponent<CFX_AutoDestructShuriken>();
			explosion.AddComponent<DestroySelf>();
			Engine.Prefab(explosion);

			GameObject level = Make("Level", null);
			LaunchPoint launch = Add<LaunchPoint>("LaunchPoint", level.transform, -50, 20);
			launch.tag = "LaunchPoint";
			launch.skyBoxMaterial = new Material();
			launch.ambientColor = new Color(0.5f, 0.5f, 0.5f, 1);
			launch.launchDirection = new Vector3(1, 1, 0);
			launch.launchSpeed = 500;
			Boost boost = Add<Boost>("Boost", level.transform, 40, 5);
			boost.ExplosionPrefab = explosion;
			GameObject crate = Make("Crate", level.transform, 42, 5);
			crate.layer = 10;
			crate.AddComponent<Collider>();
			crate.AddComponent<Rigidbody>();
			Flower flower = Add<Flower>("Flower", level.transform, 120, 8);
			flower.gameObject.AddComponent<MeshRenderer>();
			flower.flower = new Texture2D();
			flower.ExplosionPrefab = explosion;
			Finish finish = Add<Finish>("Finish", level.transform, 300);
			finish.AlienTech = Make("AlienTech", finish.transform, 0, 3);
			finish.ExplosionPrefab = explosion;
			FallColliderTrigger fall = Add<FallColliderTrigger>("FallCollider", level.transform, 0, -40);
			foreach (Component part in new Component[] { boost, flower, finish, fall })
				part.gameObject.AddComponent<Collider>();
			Make("GeneralTest", null);
		}
	}
}
