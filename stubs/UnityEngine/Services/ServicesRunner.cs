// Stand-in helper for the Unity engine's services (the engine can't be had here): a hidden
// runner object that answers service callbacks on a later frame, as the engine's native side does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Hidden MonoBehaviour, kept across scenes, that runs the callbacks queued by the service
	/// stand-ins (advertising id, in-app purchases) on the frame after they were asked for.
	/// </summary>
	internal sealed class ServicesRunner : MonoBehaviour
	{
		#region Fields

		static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
		static ServicesRunner instance;

		#endregion

		#region Queue

		/// <summary>
		/// Runs the action during the next frame's Update.
		/// </summary>
		internal static void NextFrame(Action action)
		{
			lock (pending)
				pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
			EnsureRunner();
		}

		/// <summary>
		/// Makes the hidden runner object if there is none (or it was destroyed).
		/// </summary>
		static void EnsureRunner()
		{
			if (instance != null)
				return;
			GameObject go = new GameObject("[UnityServices]");
			go.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(go);
			instance = go.AddComponent<ServicesRunner>();
		}

		#endregion

		#region Messages

		void Update()
		{
			int frame = Time.frameCount;
			List<Action> due = new List<Action>();
			lock (pending)
			{
				for (int i = 0; i < pending.Count; i++)
				{
					if (pending[i].Key < frame)
					{
						due.Add(pending[i].Value);
						pending.RemoveAt(i);
						i--;
					}
				}
			}
			for (int i = 0; i < due.Count; i++)
			{
				try
				{
					due[i]();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		/// <summary>
		/// The runner goes only when the player is reset: callbacks still queued belong to the old
		/// run and are dropped.
		/// </summary>
		void OnDestroy()
		{
			if (instance != null && !ReferenceEquals(instance, this))
				return;
			lock (pending)
				pending.Clear();
			instance = null;
		}

		#endregion
	}
}
