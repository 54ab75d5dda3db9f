// Stand-in for the game server (it can't be had here): the command line entry.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Builder;

namespace GameServer
{
	/// <summary>
	/// `dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:4000 [--state folder]`.
	/// The users are kept under the state folder (default: GameServer under the user's local
	/// application data folder).
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			string stateFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameServer");
			List<string> rest = new List<string>();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--state" && i + 1 < args.Length)
				{
					stateFolder = args[++i];
				}
				else
				{
					rest.Add(args[i]);
				}
			}

			Answers answers;
			WebApplication app = Host.Build(rest.ToArray(), stateFolder, null, true, out answers);
			Console.WriteLine("GameServer: users kept in " + Path.GetFullPath(stateFolder));
			app.Run();
		}
	}
}
