[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace VelmeLia.Tests
{
	using System;
	using System.IO;
	using UnityEngine;
	using VelmeLia.Example;
	using Xunit;

	/// <summary>
	/// Each test starts as a new process would: no objects, the save file removed unless kept, and the game's
	/// console output captured in Log.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected static readonly string SaveFile = Path.Combine(Path.GetTempPath(), "velmelia-tests-playerprefs.txt");
		readonly StringWriter log = new StringWriter();
		readonly TextWriter console = Console.Out;

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS", SaveFile);
			File.Delete(SaveFile);
			Console.SetOut(log);
			Restart();
		}

		protected string Log { get { return log.ToString(); } }

		/// <summary>A new start of the game on the same save file.</summary>
		protected static void Restart()
		{
			Engine.Reset();
			MainMenu.NextWorldValue = 0;
			GameData.Initialized = false;
			Host.Start();
		}

		public void Dispose()
		{
			Console.SetOut(console);
			Assert.DoesNotContain("Error: ", Log);
		}
	}
}
