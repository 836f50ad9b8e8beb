namespace VelmeLia.Example
{
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Reflection;
	using UnityEngine;

	/// <summary>
	/// Does the engine's part for the game: loads "Loader", runs frames and delivers the device's input, one
	/// command a line from standard input.
	/// </summary>
	public static class Host
	{
		public static void Main()
		{
			Start();
			string line;
			while (!Engine.Quitting && (line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				Do(line);
			}
		}

		/// <summary>Registers the scenes, loads "Loader" and runs the frames in which the menus start.</summary>
		public static void Start()
		{
			Scenes.Register();
			Application.LoadLevel("Loader");
			Engine.Frame();
			Engine.Frame();
		}

		public static void Do(string line)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			string arg = words.Length > 1 ? words[1] : "";
			try
			{
				switch (words[0])
				{
					case "wait": Engine.Run(Number(arg)); return;
					case "click": Click(arg); return;
					case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg), Number(words[2])); return;
					case "touch": Touch(Number(arg), Number(words[2])); return;
					case "swipe": Swipe(Number(arg)); return;
					case "tilt": Input.acceleration = new Vector3(Number(arg), -1, 0); Engine.Frame(); return;
					case "ground": Ground(arg == "1"); return;
					case "enter": Enter(arg); return;
					case "crash": ValmebexPlayer.Instance.SendMessage("OnCrashWithBreakable"); Engine.Frame(); return;
					case "show": Show(arg); return;
				}
				Console.WriteLine("unknown command: " + words[0]);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("cannot read: " + line);
			}
		}

		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static GameObject Find(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null)
				Console.WriteLine("no active object named " + name);
			return go;
		}

		/// <summary>Clicks the button or toggle on the active object of that name, as NGUI's camera does, then runs a frame.</summary>
		public static void Click(string name)
		{
			GameObject go = Find(name);
			if (go == null)
				return;
			if (go.GetComponent<UIButton>() == null && go.GetComponent<UIToggle>() == null)
				Console.WriteLine(name + " is no button");
			go.SendMessage("OnClick");
			Engine.Frame();
		}

		public static void Key(KeyCode key, float seconds)
		{
			Input.SetKey(key, true);
			Engine.Frame();
			Engine.Run(seconds);
			Input.SetKey(key, false);
			Engine.Frame();
		}

		public static void Touch(float x, float seconds)
		{
			Touches(TouchPhase.Began, x);
			Input.touches = new[] { new UnityEngine.Touch(TouchPhase.Stationary, new Vector2(x, 300)) };
			Engine.Run(seconds);
			Touches(TouchPhase.Ended, x);
			Input.touches = new UnityEngine.Touch[0];
		}

		/// <summary>A touch from the middle of the screen that moves dx pixels over three frames.</summary>
		public static void Swipe(float dx)
		{
			float x = Screen.width / 2;
			Touches(TouchPhase.Began, x);
			Touches(TouchPhase.Moved, x + dx / 2);
			Touches(TouchPhase.Ended, x + dx);
			Input.touches = new UnityEngine.Touch[0];
		}

		static void Touches(TouchPhase phase, float x)
		{
			Input.touches = new[] { new UnityEngine.Touch(phase, new Vector2(x, 300)) };
			Engine.Frame();
		}

		public static void Ground(bool grounded)
		{
			foreach (WheelCollider wheel in ValmebexPlayer.Instance.wheelColliders)
				wheel.isGrounded = grounded;
			Engine.Frame();
		}

		/// <summary>The player's collider enters the trigger of that name, looked for under "Level" first.</summary>
		public static void Enter(string name)
		{
			GameObject go = GameObject.Find("Level/" + name) ?? Find(name);
			if (go == null)
				return;
			go.SendMessage("OnTriggerEnter", ValmebexPlayer.Instance.GetComponent<Collider>());
			Engine.Frame();
		}

		/// <summary>Prints the object and its children: active, position, velocity, wheels, sounds and what each widget shows.</summary>
		public static void Show(string name)
		{
			GameObject go = Find(name);
			if (go != null)
				Show(go.transform, "");
		}

		static void Show(Transform t, string indent)
		{
			string line = indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + " at " + t.position;
			if (t.eulerAngles.magnitude > 0)
				line += " rotation " + t.eulerAngles;
			Rigidbody body = t.GetComponent<Rigidbody>();
			if (body != null)
				line += " velocity " + body.velocity + " angular " + body.angularVelocity;
			WheelCollider wheel = t.GetComponent<WheelCollider>();
			if (wheel != null)
				line += " motor " + wheel.motorTorque.ToString("0.##", CultureInfo.InvariantCulture) + " brake " + wheel.brakeTorque.ToString("0.##", CultureInfo.InvariantCulture);
			SoundGroupVariation sound = t.GetComponent<SoundGroupVariation>();
			if (sound != null)
				line += " volume " + ((float)typeof(SoundGroupVariation).GetField("volume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sound)).ToString("0.##", CultureInfo.InvariantCulture)
					+ " pitch " + sound.audio.pitch.ToString("0.##", CultureInfo.InvariantCulture);
			UIWidget widget = t.GetComponent<UIWidget>();
			if (widget != null)
				line += (widget.enabled ? "" : " hidden") + " alpha " + widget.alpha.ToString("0.##", CultureInfo.InvariantCulture) + " depth " + widget.depth
					+ (widget.height != 0 ? " height " + widget.height : "");
			if (widget is UISprite)
				line += " sprite \"" + ((UISprite)widget).spriteName + "\"";
			if (widget is UILabel)
				line += " text \"" + ((UILabel)widget).text + "\"";
			UIToggle toggle = t.GetComponent<UIToggle>();
			if (toggle != null)
				line += " value " + toggle.value;
			Console.WriteLine(line);
			foreach (Transform child in t.GetComponentsInChildren<Transform>(true).Where(c => c.parent == t))
				Show(child, indent + "  ");
		}
	}
}
