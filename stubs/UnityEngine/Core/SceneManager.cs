// Stand-in for the Unity engine's UnityEngine.SceneManagement (the engine can't be had here).
// Scenes are not written: the host holds the build's scene list, as the engine's build settings
// would, and gives each scene the code that makes its root objects (RegisterScene, stand-in only).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal int m_index;

		internal Scene(int index)
		{
			m_index = index;
		}

		public string name { get { return IsValid() ? SceneManager.g_buildScenes[m_index].Key : null; } }
		/// <summary>
		/// The path is always made from the name under Assets/Scenes, not from the scene's real
		/// asset location as in Unity.
		/// </summary>
		public string path { get { return IsValid() ? "Assets/Scenes/" + name + ".unity" : null; } }
		public int buildIndex { get { return IsValid() ? m_index : -1; } }
		public bool isLoaded { get { return IsValid() && SceneManager.g_loaded.Contains(m_index); } }
		/// <summary>
		/// handle is just the build index here. In Unity, handle is a separate runtime id for each
		/// loaded scene.
		/// </summary>
		public int handle { get { return m_index; } }

		public bool IsValid()
		{
			return m_index >= 0 && m_index < SceneManager.g_buildScenes.Count;
		}

		public GameObject[] GetRootGameObjects()
		{
			int index = m_index;
			return EngineLoop.Roots().Where(go => go.m_scene.m_index == index && !go.m_dontDestroyOnLoad).ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.m_index == b.m_index; }
		public static bool operator !=(Scene a, Scene b) { return a.m_index != b.m_index; }
		public override bool Equals(object other) { return other is Scene && ((Scene)other).m_index == m_index; }
		public override int GetHashCode() { return m_index; }
	}

	public static class SceneManager
	{
		#region Variable
		internal static readonly List<KeyValuePair<string, Action>> g_buildScenes = new List<KeyValuePair<string, Action>>();
		internal static readonly List<int> g_loaded = new List<int>();
		private static int g_active = -1;
		private static readonly List<KeyValuePair<int, LoadSceneMode>> g_pendingScenes = new List<KeyValuePair<int, LoadSceneMode>>();
		private static readonly List<AsyncOperation> g_pendingOps = new List<AsyncOperation>();
		#endregion

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		#region Build settings (stand-in only)
		/// <summary>
		/// Adds a scene to the build's scene list; build makes its root objects when it loads.
		/// </summary>
		public static void RegisterScene(string name, Action build)
		{
			g_buildScenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void ClearBuildScenes()
		{
			g_buildScenes.Clear();
		}

		internal static void ResetLoaded()
		{
			g_loaded.Clear();
			g_pendingScenes.Clear();
			g_pendingOps.Clear();
			g_active = -1;
		}
		#endregion

		#region Query
		public static int sceneCount { get { return g_loaded.Count; } }
		public static int sceneCountInBuildSettings { get { return g_buildScenes.Count; } }

		public static Scene GetActiveScene()
		{
			return new Scene(g_active);
		}

		public static Scene GetSceneByName(string name)
		{
			return new Scene(IndexOf(name));
		}

		public static Scene GetSceneByBuildIndex(int buildIndex)
		{
			return new Scene(buildIndex);
		}

		public static Scene GetSceneAt(int index)
		{
			return new Scene(g_loaded[index]);
		}

		private static int IndexOf(string sceneName)
		{
			return g_buildScenes.FindIndex(s => s.Key == sceneName || s.Key.EndsWith("/" + sceneName));
		}
		#endregion

		#region Load
		/// <summary>
		/// Loads the scene at the start of the next frame.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			// An unknown name throws ArgumentException here (CheckedIndex). Unity logs the error
			// and loads nothing.
			LoadScene(CheckedIndex(sceneName), mode);
		}

		/// <summary>
		/// The index is not range-checked when queued: a bad one only fails when ProcessPending
		/// looks it up in g_buildScenes. Unity rejects it at the call with an error.
		/// </summary>
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			g_pendingScenes.Add(new KeyValuePair<int, LoadSceneMode>(sceneBuildIndex, mode));
			g_pendingOps.Add(null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return LoadSceneAsync(CheckedIndex(sceneName), mode);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			AsyncOperation op = new AsyncOperation();
			g_pendingScenes.Add(new KeyValuePair<int, LoadSceneMode>(sceneBuildIndex, mode));
			g_pendingOps.Add(op);
			return op;
		}

		private static int CheckedIndex(string sceneName)
		{
			int index = IndexOf(sceneName);
			if (index < 0)
			{
				throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			}
			return index;
		}

		/// <summary>
		/// Called by the frame loop: loads the first waiting scene (an async one only once its
		/// activation is allowed; until then its progress stays at 0.9, as the engine's does).
		/// </summary>
		internal static void ProcessPending()
		{
			if (g_pendingScenes.Count == 0)
			{
				return;
			}
			AsyncOperation op = g_pendingOps[0];
			if (op != null && !op.allowSceneActivation)
			{
				op.progress = 0.9f;
				return;
			}
			KeyValuePair<int, LoadSceneMode> pending = g_pendingScenes[0];
			g_pendingScenes.RemoveAt(0);
			g_pendingOps.RemoveAt(0);

			if (pending.Value == LoadSceneMode.Single)
			{
				foreach (GameObject root in EngineLoop.Roots())
				{
					if (!root.m_dontDestroyOnLoad)
					{
						EngineLoop.DestroyNow(root);
					}
				}
				g_loaded.Clear();
				g_active = pending.Key;
				EngineLoop.LevelLoadTime = Time.time;
			}
			g_loaded.Add(pending.Key);
			if (g_active < 0)
			{
				g_active = pending.Key;
			}

			Scene scene = new Scene(pending.Key);
			int previousActive = g_active;
			g_active = pending.Key;
			g_buildScenes[pending.Key].Value();
			if (pending.Value == LoadSceneMode.Additive)
			{
				g_active = previousActive;
			}
			if (sceneLoaded != null)
			{
				sceneLoaded(scene, pending.Value);
			}
			if (op != null)
			{
				op.Complete();
			}
		}
		#endregion
	}
}
