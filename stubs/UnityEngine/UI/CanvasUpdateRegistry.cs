// Stand-in for the Unity engine's UnityEngine.UI.CanvasUpdateRegistry (the engine can't be had here):
// once a frame (and on Canvas.ForceUpdateCanvases) places the top canvases, runs the pending layout
// rebuilds and builds the meshes of the changed graphics, as the engine does before it renders.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary> The pending UI layout and graphic rebuilds. </summary>
	internal static class CanvasUpdateRegistry
	{
		private static readonly List<RectTransform> s_LayoutQueue = new List<RectTransform>();
		private static readonly List<Graphic> s_GraphicQueue = new List<Graphic>();
		private static CanvasUpdateRunner s_Runner;
		private static bool s_PerformingUpdate;

		#region Register
		/// <summary> Queues a layout root for the next update. </summary>
		internal static void RegisterLayoutRebuild(RectTransform layoutRoot)
		{
			if (layoutRoot == null || s_LayoutQueue.Contains(layoutRoot))
				return;
			s_LayoutQueue.Add(layoutRoot);
			EnsureRunner();
		}

		/// <summary> Queues a graphic's mesh for the next update. </summary>
		internal static void RegisterGraphicRebuild(Graphic graphic)
		{
			if (graphic == null || s_GraphicQueue.Contains(graphic))
				return;
			s_GraphicQueue.Add(graphic);
			EnsureRunner();
		}

		/// <summary> Makes the hidden object whose LateUpdate runs the updates. </summary>
		private static void EnsureRunner()
		{
			if (s_Runner != null)
				return;
			GameObject go = new GameObject("[CanvasUpdateRegistry]");
			Object.DontDestroyOnLoad(go);
			s_Runner = go.AddComponent<CanvasUpdateRunner>();
		}
		#endregion

		#region Update
		/// <summary> Places the top canvases, then runs the queued layouts, then the queued graphics. </summary>
		internal static void PerformUpdate()
		{
			if (s_PerformingUpdate)
				return;
			s_PerformingUpdate = true;
			try
			{
				Canvas[] canvases = Object.FindObjectsOfType<Canvas>();
				for (int i = 0; i < canvases.Length; i++)
				{
					if (canvases[i] != null && canvases[i].isActiveAndEnabled)
						canvases[i].UpdateRootRect();
				}

				RectTransform[] layouts = s_LayoutQueue.ToArray();
				s_LayoutQueue.Clear();
				for (int i = 0; i < layouts.Length; i++)
				{
					if (layouts[i] != null)
						LayoutRebuilder.Rebuild(layouts[i]);
				}

				Graphic[] graphics = s_GraphicQueue.ToArray();
				s_GraphicQueue.Clear();
				for (int i = 0; i < graphics.Length; i++)
				{
					if (graphics[i] != null && graphics[i].IsActive())
						graphics[i].RebuildMesh();
				}
			}
			finally
			{
				s_PerformingUpdate = false;
			}
		}
		#endregion
	}

	/// <summary> Runs the UI update at the end of every frame. </summary>
	internal class CanvasUpdateRunner : MonoBehaviour
	{
		private void LateUpdate()
		{
			CanvasUpdateRegistry.PerformUpdate();
		}
	}
}
