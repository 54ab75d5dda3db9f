// Stand-in for the Unity engine's UnityEngine.UI.GraphicRaycaster (the engine can't be had here): finds the
// raycast-target graphics of its canvas under a screen point, front (last drawn) first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary> Raycasts against the graphics of its canvas. </summary>
	public class GraphicRaycaster : BaseRaycaster
	{
		/// <summary> What non-UI objects may block the UI raycast. </summary>
		public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

		public bool ignoreReversedGraphics { get; set; } = true;
		public BlockingObjects blockingObjects { get; set; } = BlockingObjects.None;

		private Canvas canvas { get { return GetComponent<Canvas>(); } }

		/// <summary> Overlay canvases sort by their sorting order, before the camera ones. </summary>
		public override int sortOrderPriority
		{
			get
			{
				Canvas c = canvas;
				return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority;
			}
		}

		/// <summary> Overlay canvases draw in their sorting order. </summary>
		public override int renderOrderPriority
		{
			get
			{
				Canvas c = canvas;
				return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.rootCanvas.sortingOrder : base.renderOrderPriority;
			}
		}

		/// <summary> No camera for overlay (or camera mode without one), else the canvas's camera or the main one. </summary>
		public override Camera eventCamera
		{
			get
			{
				Canvas c = canvas;
				if (c == null)
					return null;
				if (c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null))
					return null;
				return c.worldCamera != null ? c.worldCamera : Camera.main;
			}
		}

		/// <summary>
		/// The active raycast-target graphics whose nearest canvas is this one, whose rectangle holds the
		/// point and whose filters pass, deepest in drawing order first.
		/// </summary>
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Canvas c = canvas;
			if (c == null)
				return;
			Camera cam = eventCamera;
			Vector2 pointerPosition = eventData.position;

			Graphic[] graphics = c.GetComponentsInChildren<Graphic>();
			List<KeyValuePair<Graphic, int>> hits = new List<KeyValuePair<Graphic, int>>();
			for (int i = 0; i < graphics.Length; i++)
			{
				Graphic graphic = graphics[i];
				if (!graphic.raycastTarget || !graphic.IsActive() || graphic.canvas != c)
					continue;
				if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, pointerPosition, cam))
					continue;
				if (!graphic.Raycast(pointerPosition, cam))
					continue;
				hits.Add(new KeyValuePair<Graphic, int>(graphic, i));
			}
			hits.Sort((a, b) => b.Value.CompareTo(a.Value));

			for (int i = 0; i < hits.Count; i++)
			{
				Graphic graphic = hits[i].Key;
				GameObject go = graphic.gameObject;
				bool appendGraphic = true;
				if (ignoreReversedGraphics)
				{
					Vector3 forward = cam == null ? Vector3.forward : cam.transform.rotation * Vector3.forward;
					Vector3 graphicForward = go.transform.rotation * Vector3.forward;
					appendGraphic = Vector3.Dot(forward, graphicForward) > 0;
				}
				if (!appendGraphic)
					continue;

				float distance = 0;
				if (cam != null && c.renderMode != RenderMode.ScreenSpaceOverlay)
				{
					Transform trans = go.transform;
					Vector3 transForward = trans.forward;
					Vector3 camPosition = cam.transform.position;
					distance = Vector3.Dot(transForward, trans.position - camPosition);
					if (distance < 0)
						continue;
				}

				resultAppendList.Add(new RaycastResult
				{
					gameObject = go,
					module = this,
					distance = distance,
					screenPosition = pointerPosition,
					index = resultAppendList.Count,
					depth = hits[i].Value,
					sortingLayer = c.sortingLayerID,
					sortingOrder = c.sortingOrder
				});
			}
		}
	}
}
