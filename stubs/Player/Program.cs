// Stand-in for the Unity player (the engine can't be had here): starts the engine stand-in with the
// build's scenes, loads the first one (or the scene named as the argument, as pressing play in a
// scene opened in the editor) and runs frames at the engine's pace, taking the device's part from
// typed commands on standard input. Logs go to standard output (Debug writes there).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	/// <summary>
	/// The player: 00.Splash (or the build scene named by the first argument, e.g. -MapEditor), then
	/// one frame every EngineLoop.FrameStep of real time while idle, until the game (or the quit
	/// command) asks to quit.
	/// </summary>
	public static class Program
	{
		#region Variable
		private static readonly BlockingCollection<string> g_commands = new BlockingCollection<string>();
		#endregion

		#region Main
		public static int Main(string[] args)
		{
			Scenes.Register();
			int first = 0;
			if (args.Length > 0)
			{
				first = SceneManager.GetSceneByName(args[0]).buildIndex;
				if (first < 0)
				{
					Console.Write("no scene " + args[0] + " in the build:");
					for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
					{
						Console.Write(" " + SceneManager.GetSceneByBuildIndex(i).name);
					}
					Console.WriteLine();
					return 1;
				}
			}

			Thread reader = new Thread(ReadCommands);
			reader.IsBackground = true;
			reader.Start();

			SceneManager.LoadScene(first);

			Stopwatch clock = Stopwatch.StartNew();
			double nextFrame = 0.0;
			while (!Application.quitRequested)
			{
				RunFrame();

				// Idle: wait for the next frame's time, doing the commands that arrive meanwhile.
				nextFrame = Math.Max(nextFrame + EngineLoop.FrameStep, clock.Elapsed.TotalSeconds);
				while (!Application.quitRequested)
				{
					int waitMs = (int)((nextFrame - clock.Elapsed.TotalSeconds) * 1000.0);
					string command;
					if (!g_commands.TryTake(out command, Math.Max(0, waitMs)))
					{
						break;
					}
					Device.Execute(command);
					nextFrame = Math.Max(nextFrame, clock.Elapsed.TotalSeconds);
				}
			}

			EngineLoop.Quit();
			return 0;
		}

		/// <summary>
		/// One frame; what escapes it (a scene that fails to build) is logged and the player goes on.
		/// </summary>
		public static void RunFrame()
		{
			try
			{
				EngineLoop.Frame();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}

		/// <summary>
		/// Standard input, a line a command; its end quits, as closing the app does.
		/// </summary>
		private static void ReadCommands()
		{
			string line;
			while (null != (line = Console.ReadLine()))
			{
				if (line.Trim().Length > 0)
				{
					g_commands.Add(line.Trim());
				}
			}
			g_commands.Add("quit");
		}
		#endregion
	}
}
