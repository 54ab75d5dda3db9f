// Part of the Google Play Games stand-in (the plug-in can't be had here): a hidden runner object that
// answers the plug-in's calls on a later frame, as the plug-in's native side does.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace GooglePlayGames
{
	/// <summary>
	/// Hidden MonoBehaviour, kept across scenes, that runs the answers queued by the platform on the frame
	/// after they were asked for.
	/// </summary>
	internal sealed class PlayGamesRunner : MonoBehaviour
	{
		#region Fields

		static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
		static PlayGamesRunner instance;

		#endregion

		#region Queue

		/// <summary>
		/// Runs the action during the next frame's Update.
		/// </summary>
		internal static void NextFrame(Action action)
		{
			lock (pending)
				pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
			if (instance == null)
			{
				GameObject go = new GameObject("[PlayGames]");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<PlayGamesRunner>();
			}
		}

		#endregion

		#region Messages

		/// <summary>
		/// Runs every answer queued on an earlier frame; an exception a callback throws reaches the
		/// engine after the others have run.
		/// </summary>
		void Update()
		{
			int frame = Time.frameCount;
			List<Action> due = new List<Action>();
			lock (pending)
			{
				for (int i = 0; i < pending.Count; i++)
				{
					if (pending[i].Key != frame)
					{
						due.Add(pending[i].Value);
						pending.RemoveAt(i);
						i--;
					}
				}
			}
			List<Exception> errors = new List<Exception>();
			for (int i = 0; i < due.Count; i++)
			{
				try
				{
					due[i]();
				}
				catch (Exception e)
				{
					errors.Add(e);
				}
			}
			if (errors.Count == 1)
				ExceptionDispatchInfo.Capture(errors[0]).Throw();
			if (errors.Count > 1)
				throw new AggregateException(errors);
		}

		#endregion
	}
}
