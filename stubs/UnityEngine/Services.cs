// Stand-in for the Unity engine's application, time, input, screen, saved preferences, console, sign-in
// service (Social), rendering and audio objects. Nothing is drawn or heard; values are held.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isLoadingLevel { get; internal set; }
		/// <summary>
		/// Always false in this stub, whereas Unity reports true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; }
		public static void Quit() { Engine.Quit(); }
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			Engine.Build(name);
			return new AsyncOperation();
		}
	}

	public sealed class AsyncOperation { }

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
	}

	/// <summary>The device's input, which the host sets: keys held, touches and acceleration.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), lastFrame = new HashSet<KeyCode>();
		public static Touch[] touches { get; set; } = new Touch[0];
		public static Vector3 acceleration { get; set; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !lastFrame.Contains(key); }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				held.Add(key);
			else
				held.Remove(key);
		}

		internal static void EndFrame()
		{
			lastFrame.Clear();
			lastFrame.UnionWith(held);
		}

		internal static void Reset()
		{
			held.Clear();
			lastFrame.Clear();
			touches = new Touch[0];
			acceleration = Vector3.zero;
		}
	}

	/// <summary>Ints kept in memory, read from the file at first use and written to it on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string Path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; } }

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(Path) ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { int v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void Save() { File.WriteAllLines(Path, Values.Select(p => p.Key + "=" + p.Value)); }
		internal static void Drop() { values = null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>The platform's sign-in and achievements service: signs in at once and records what is reported.</summary>
	public static class Social
	{
		static readonly List<string> achievements = new List<string>();
		public static LocalUser localUser { get; } = new LocalUser();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!achievements.Contains(achievementID))
				achievements.Add(achievementID);
			// The progress value is ignored and the callback always gets true, whereas Unity's
			// result depends on the platform's service.
			callback(true);
		}

		public static void ShowAchievementsUI() { Console.WriteLine("Achievements: " + string.Join(", ", achievements)); }
		public static void ShowLeaderboardUI() { Console.WriteLine("Leaderboard shown"); }

		internal static void Reset()
		{
			achievements.Clear();
			localUser.authenticated = false;
		}
	}

	public sealed class LocalUser
	{
		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback)
		{
			// Sign-in always succeeds at once here, with no platform call as in Unity.
			authenticated = true;
			callback(true);
		}
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
		public static Color ambientLight { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		Material _material;
		public Material material { get { return _material = _material ?? new Material(); } }
	}

	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer { }
	public class MeshFilter : Component { }

	public class Camera : Behaviour
	{
		public static Camera main { get { return Engine.All<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }
	}

	public class AudioSource : Behaviour
	{
		public float pitch { get; set; } = 1;
	}

	/// <summary>Alive until duration seconds after it was enabled.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1;
		float enabledAt;
		void OnEnable() { enabledAt = Time.time; }
		/// <summary>
		/// The withChildren argument is ignored, and life is judged only by time since enabling,
		/// not by particles left as in Unity.
		/// </summary>
		public bool IsAlive(bool withChildren) { return Time.time < enabledAt + duration; }
	}

	public class Animation : Behaviour { }
	public class Light : Behaviour { }
	public class NetworkView : Behaviour { }
	public class GUIText : Behaviour { }
	public class GUITexture : Behaviour { }
	public class ParticleEmitter : Component { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public sealed class SerializeField : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }

	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
