// Part of the Unity engine stand-in (the engine can't be had here): the one frame loop that the
// host (stubs/Player) or a test drives, with the scene's root objects, the messages the engine
// sends, delayed calls, coroutines and the end-of-frame destruction. This class is the stand-in's
// own: the real engine runs its loop natively.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		#region Variable
		private static readonly List<GameObject> g_roots = new List<GameObject>();
		private static readonly List<Object> g_destroyQueue = new List<Object>();
		private static readonly List<KeyValuePair<Object, float>> g_delayedDestroy = new List<KeyValuePair<Object, float>>();
		private static readonly List<InvokeEntry> g_invokes = new List<InvokeEntry>();
		private static readonly List<AsyncOperation> g_watched = new List<AsyncOperation>();
		private static readonly List<Task> g_tasks = new List<Task>();
		private static readonly List<KeyValuePair<int, Action>> g_nextFrame = new List<KeyValuePair<int, Action>>();
		private static int g_buildingPrefab;
		private static int g_treeVersion;
		private static int g_liveVersion;
		private static List<MonoBehaviour> g_live;

		private class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Seconds that one frame advances the clock (30 frames a second, as the game asks).
		/// </summary>
		public static float FrameStep { get; set; } = 1.0f / 30.0f;

		/// <summary>
		/// Exceptions that scripts threw into the engine (logged, as the engine logs them).
		/// </summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>
		/// How long a frame waits for web requests in flight, so the clock doesn't run ahead of them.
		/// </summary>
		public static int NetworkWaitMilliseconds { get; set; } = 10000;

		internal static float LevelLoadTime { get; set; }
		internal static bool BuildingPrefab { get { return g_buildingPrefab > 0; } }
		#endregion

		#region Frame
		/// <summary>
		/// One frame: the pending scene load, Start, Update, delayed calls, coroutines, LateUpdate,
		/// the end-of-frame coroutines, then the destructions of this frame.
		/// </summary>
		public static void Frame()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = FrameStep;
			Time.deltaTime = FrameStep * Time.timeScale;
			Time.unscaledTime += FrameStep;
			Time.time += Time.deltaTime;

			SceneManager.ProcessPending();
			WaitForNetwork();

			foreach (KeyValuePair<Object, float> entry in g_delayedDestroy.ToArray())
			{
				if (Time.time >= entry.Value)
				{
					g_delayedDestroy.Remove(entry);
					QueueDestroy(entry.Key);
				}
			}

			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (!mb.m_started && mb.m_onEnabled && !mb.m_destroyed)
				{
					mb.m_started = true;
					Messages.Call(mb, "Start", null, false);
				}
			}
			RunNextFrameCalls();
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.m_started && mb.m_onEnabled && !mb.m_destroyed)
				{
					Messages.Call(mb, "Update", null, false);
				}
			}

			RunInvokes();
			RunCoroutines(false);

			foreach (AsyncOperation op in g_watched.ToArray())
			{
				if (op.isDone)
				{
					g_watched.Remove(op);
					op.InvokeCompleted();
				}
			}

			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.m_started && mb.m_onEnabled && !mb.m_destroyed)
				{
					Messages.Call(mb, "LateUpdate", null, false);
				}
			}

			RunCoroutines(true);
			Input.EndFrame();
			ProcessDestroyQueue();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Frame();
			}
		}

		/// <summary>
		/// Runs frames until the condition holds; false if it still doesn't after maxFrames.
		/// </summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				Frame();
			}
			return condition();
		}

		/// <summary>
		/// Sends OnApplicationQuit to every live script, as the engine does when the player quits.
		/// </summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				Messages.Call(mb, "OnApplicationQuit", null, false);
			}
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				Messages.Call(mb, "OnApplicationPause", paused, true);
			}
		}

		/// <summary>
		/// Destroys every object (DontDestroyOnLoad ones too) and starts the clock again: a fresh
		/// player for the next run in the same process.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject root in g_roots.ToArray())
			{
				DestroyNow(root);
			}
			g_roots.Clear();
			TreeChanged();
			g_destroyQueue.Clear();
			g_delayedDestroy.Clear();
			g_invokes.Clear();
			g_watched.Clear();
			g_tasks.Clear();
			lock (g_nextFrame)
			{
				g_nextFrame.Clear();
			}
			Exceptions.Clear();
			Time.frameCount = 0;
			Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0.0f;
			Time.timeScale = 1.0f;
			LevelLoadTime = 0.0f;
			SceneManager.ResetLoaded();
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}
		#endregion

		#region Objects
		internal static void AddRoot(GameObject go)
		{
			if (!g_roots.Contains(go))
			{
				g_roots.Add(go);
				TreeChanged();
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			g_roots.Remove(go);
			TreeChanged();
		}

		/// <summary>
		/// Marks the object tree changed (a root, child or component added, moved or removed, an
		/// object destroyed), so that LiveBehaviours walks the scenes again.
		/// </summary>
		internal static void TreeChanged()
		{
			g_treeVersion++;
		}

		internal static int RootIndex(GameObject go)
		{
			return g_roots.IndexOf(go);
		}

		internal static IEnumerable<GameObject> Roots()
		{
			return g_roots.Where(go => !go.m_destroyed).ToArray();
		}

		internal static List<GameObject> AllSceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			VisitSceneObjects(all.Add);
			return all;
		}

		/// <summary>
		/// Calls visit on every object of the loaded scenes, in tree order, without making a list of
		/// them (the scenes hold some twenty thousand objects); visit must not change the tree.
		/// </summary>
		internal static void VisitSceneObjects(Action<GameObject> visit)
		{
			foreach (GameObject root in Roots())
			{
				Visit(root.transform, visit);
			}
		}

		private static void Visit(Transform t, Action<GameObject> visit)
		{
			visit(t.gameObject);
			foreach (Transform child in t.m_children)
			{
				Visit(child, visit);
			}
		}

		/// <summary>
		/// Every script of the loaded scenes, in tree order, taken before any is called; the event
		/// systems first, as a project's script execution order sets them (-1000), so the pointer
		/// events of a frame come before the scripts that read them. While the tree is unchanged the
		/// last list is the same (callers only read it).
		/// </summary>
		private static List<MonoBehaviour> LiveBehaviours()
		{
			if (g_live != null && g_liveVersion == g_treeVersion)
			{
				return g_live;
			}
			List<MonoBehaviour> eventSystems = new List<MonoBehaviour>();
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			VisitSceneObjects(go =>
			{
				foreach (Component c in go.m_components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_destroyed)
					{
						(mb is EventSystems.EventSystem ? eventSystems : list).Add(mb);
					}
				}
			});
			list.InsertRange(0, eventSystems);
			g_live = list;
			g_liveVersion = g_treeVersion;
			return list;
		}

		/// <summary>
		/// Brings every script under go in line with its object's state: Awake once the object is
		/// active, OnEnable/OnDisable as it turns on and off; an object that turns off stops its
		/// coroutines.
		/// </summary>
		internal static void RefreshTree(GameObject go)
		{
			if (go.m_destroyed)
			{
				return;
			}
			foreach (Component c in go.m_components.ToArray())
			{
				RefreshBehaviour(c as MonoBehaviour);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				RefreshTree(child.gameObject);
			}
		}

		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			if (mb == null || mb.m_destroyed)
			{
				return;
			}
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.m_awoken)
			{
				mb.m_awoken = true;
				Messages.Call(mb, "Awake", null, false);
				active = !mb.m_destroyed && mb.gameObject.activeInHierarchy;
			}
			if (active && mb.enabled && !mb.m_onEnabled)
			{
				mb.m_onEnabled = true;
				Messages.Call(mb, "OnEnable", null, false);
			}
			else if ((!active || !mb.enabled) && mb.m_onEnabled)
			{
				mb.m_onEnabled = false;
				Messages.Call(mb, "OnDisable", null, false);
			}
			if (!active)
			{
				mb.StopAllCoroutines();
			}
		}

		internal static void BeginPrefab()
		{
			g_buildingPrefab++;
		}

		internal static void EndPrefab()
		{
			g_buildingPrefab--;
		}
		#endregion

		#region Destroy
		internal static void QueueDestroy(Object obj)
		{
			if (!obj.m_destroyPending)
			{
				obj.m_destroyPending = true;
				g_destroyQueue.Add(obj);
			}
		}

		internal static void DestroyAfter(Object obj, float t)
		{
			g_delayedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				Transform transform = go.transform;
				Transform parent = transform.m_parent;
				go.OnEngineDestroy();
				if (parent != null)
				{
					parent.m_children.Remove(transform);
				}
				g_roots.Remove(go);
				TreeChanged();
				return;
			}
			if (obj is Transform)
			{
				DestroyNow(((Transform)obj).gameObject);
				return;
			}
			obj.OnEngineDestroy();
		}

		private static void ProcessDestroyQueue()
		{
			while (g_destroyQueue.Count > 0)
			{
				Object[] batch = g_destroyQueue.ToArray();
				g_destroyQueue.Clear();
				foreach (Object obj in batch)
				{
					DestroyNow(obj);
				}
			}
		}
		#endregion

		#region Invoke
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			g_invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			g_invokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return g_invokes.Exists(e => e.target == (object)target && (method == null || e.method == method));
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry entry in g_invokes.ToArray())
			{
				if (Time.time < entry.time || !g_invokes.Contains(entry))
				{
					continue;
				}
				if (entry.target.m_destroyed)
				{
					g_invokes.Remove(entry);
					continue;
				}
				if (entry.repeat > 0.0f)
				{
					entry.time += entry.repeat;
				}
				else
				{
					g_invokes.Remove(entry);
				}
				Messages.Invoke(entry.target, entry.method, null);
			}
		}
		#endregion

		#region Next frame
		/// <summary>
		/// Runs the action on the engine's thread in the next frame, before Update: how the
		/// plug-ins' stand-ins answer a call a frame later, as their native side would. Any thread
		/// may ask.
		/// </summary>
		public static void NextFrame(Action action)
		{
			lock (g_nextFrame)
			{
				g_nextFrame.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
			}
		}

		private static void RunNextFrameCalls()
		{
			List<Action> due = new List<Action>();
			lock (g_nextFrame)
			{
				foreach (KeyValuePair<int, Action> call in g_nextFrame.ToArray())
				{
					if (call.Key < Time.frameCount)
					{
						g_nextFrame.Remove(call);
						due.Add(call.Value);
					}
				}
			}
			foreach (Action action in due)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Report(e);
				}
			}
		}
		#endregion

		#region Coroutine
		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				foreach (Coroutine c in mb.m_coroutines.ToArray())
				{
					if (c.m_done)
					{
						continue;
					}
					if (endOfFrame ? c.WaitsForEndOfFrame : c.IsReady())
					{
						c.Step();
					}
				}
			}
		}

		internal static void WatchCompletion(AsyncOperation op)
		{
			if (!g_watched.Contains(op))
			{
				g_watched.Add(op);
			}
		}

		/// <summary>
		/// Web requests run on the thread pool; the frame waits for those in flight, so a request
		/// takes about a frame of game time, as on a fast network.
		/// </summary>
		public static void TrackTask(Task task)
		{
			lock (g_tasks)
			{
				g_tasks.Add(task);
			}
		}

		private static void WaitForNetwork()
		{
			Task[] pending;
			lock (g_tasks)
			{
				g_tasks.RemoveAll(t => t.IsCompleted);
				pending = g_tasks.ToArray();
			}
			if (pending.Length > 0)
			{
				try
				{
					Task.WaitAll(pending, NetworkWaitMilliseconds);
				}
				catch (AggregateException)
				{
					// A failed request is read by its owner through the request's own error.
				}
			}
		}
		#endregion
	}
}
