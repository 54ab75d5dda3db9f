using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// A fresh player for each test: an empty engine, and preferences and kept files in a new
	/// temporary folder.
	/// </summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected EngineTest()
		{
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
			EngineLoop.Reset();
			PlayerPrefs.Reload();
		}

		/// <summary>
		/// Quits and starts the engine again on the same folder, as a second start of the game.
		/// </summary>
		protected void Restart()
		{
			EngineLoop.Quit();
			EngineLoop.Reset();
			PlayerPrefs.Reload();
		}

		public virtual void Dispose()
		{
			EngineLoop.Reset();
			if (Directory.Exists(DataPath))
			{
				Directory.Delete(DataPath, true);
			}
		}
	}
}
