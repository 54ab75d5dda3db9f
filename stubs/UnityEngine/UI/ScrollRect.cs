// Stand-in for the Unity engine's UnityEngine.UI.ScrollRect (the engine can't be had here): moves its
// content by pointer drags and the scroll wheel, with the engine's clamping, elasticity and inertia run
// in LateUpdate, and reports the normalized position (0..1) of the content against the viewport.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary> A scroll view: a content rectangle moved inside a viewport. </summary>
	public class ScrollRect : EventSystems.UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		/// <summary> How the content may move past the viewport's edges. </summary>
		public enum MovementType { Unrestricted, Elastic, Clamped }

		/// <summary> When the scrollbars show. </summary>
		public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }

		/// <summary> The scroll event, with the normalized position. </summary>
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		private RectTransform m_Content;
		private RectTransform m_Viewport;
		private Scrollbar m_HorizontalScrollbar;
		private Scrollbar m_VerticalScrollbar;
		private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		private Vector2 m_PointerStartLocalCursor = Vector2.zero;
		private Vector2 m_ContentStartPosition = Vector2.zero;
		private Vector2 m_Velocity;
		private bool m_Dragging;
		private bool m_Scrolling;

		// Bounds of the viewport and of the content, in the viewport's local space.
		private Vector2 m_ViewMin, m_ViewMax, m_ContentMin, m_ContentMax;
		private Vector2 m_PrevViewMin, m_PrevViewMax, m_PrevContentMin, m_PrevContentMax;
		private Vector2 m_PrevPosition = Vector2.zero;

		#region Settings
		/// <summary> The moved content. </summary>
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }

		/// <summary> The visible area (the scroll rect's own rectangle when not set). </summary>
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public float elasticity { get; set; } = 0.1f;
		public bool inertia { get; set; } = true;
		public float decelerationRate { get; set; } = 0.135f;
		public float scrollSensitivity { get; set; } = 1.0f;
		public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
		public ScrollbarVisibility verticalScrollbarVisibility { get; set; }

		/// <summary> The horizontal scrollbar, kept in step with the position both ways. </summary>
		public Scrollbar horizontalScrollbar
		{
			get { return m_HorizontalScrollbar; }
			set
			{
				if (m_HorizontalScrollbar != null)
					m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
				m_HorizontalScrollbar = value;
				if (m_HorizontalScrollbar != null && IsActive())
					m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
			}
		}

		/// <summary> The vertical scrollbar, kept in step with the position both ways. </summary>
		public Scrollbar verticalScrollbar
		{
			get { return m_VerticalScrollbar; }
			set
			{
				if (m_VerticalScrollbar != null)
					m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
				m_VerticalScrollbar = value;
				if (m_VerticalScrollbar != null && IsActive())
					m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
			}
		}

		/// <summary> Runs with the normalized position when the content or the bounds moved. </summary>
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// <summary> The viewport, or this object's own rectangle. </summary>
		protected RectTransform viewRect
		{
			get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
		}

		/// <summary> Speed of the content in units per second. </summary>
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		/// <summary> Stops the content's inertia. </summary>
		public virtual void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}
		#endregion

		#region Normalized position
		/// <summary> Both normalized positions: (0,0) bottom left, (1,1) top right. </summary>
		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}

		/// <summary> 0 with the content's left edge at the viewport's, 1 with its right edge there. </summary>
		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		/// <summary> 0 with the content's bottom edge at the viewport's, 1 with its top edge there. </summary>
		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		private void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }
		private void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

		private float GetNormalizedPosition(int axis)
		{
			UpdateBounds();
			float contentSize = m_ContentMax[axis] - m_ContentMin[axis];
			float viewSize = m_ViewMax[axis] - m_ViewMin[axis];
			if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
				return m_ViewMin[axis] > m_ContentMin[axis] ? 1f : 0f;
			return (m_ViewMin[axis] - m_ContentMin[axis]) / (contentSize - viewSize);
		}

		/// <summary> Moves the content so the given normalized position shows. </summary>
		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			if (m_Content == null)
				return;
			UpdateBounds();
			float hiddenLength = (m_ContentMax[axis] - m_ContentMin[axis]) - (m_ViewMax[axis] - m_ViewMin[axis]);
			float contentBoundsMinPosition = m_ViewMin[axis] - value * hiddenLength;
			float newLocalPosition = m_Content.localPosition[axis] + contentBoundsMinPosition - m_ContentMin[axis];

			Vector3 localPosition = m_Content.localPosition;
			if (Mathf.Abs(localPosition[axis] - newLocalPosition) > 0.01f)
			{
				localPosition[axis] = newLocalPosition;
				m_Content.localPosition = localPosition;
				m_Velocity[axis] = 0;
				UpdateBounds();
			}
		}
		#endregion

		#region Bounds
		/// <summary>
		/// The viewport's rectangle and the content's corners in the viewport's space; content smaller
		/// than the viewport counts as the viewport's size, placed by its pivot.
		/// </summary>
		protected void UpdateBounds()
		{
			Rect view = viewRect.rect;
			m_ViewMin = view.min;
			m_ViewMax = view.max;
			if (m_Content == null)
			{
				m_ContentMin = m_ViewMin;
				m_ContentMax = m_ViewMax;
				return;
			}

			Vector3[] corners = new Vector3[4];
			m_Content.GetWorldCorners(corners);
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
			Vector2 max = new Vector2(float.MinValue, float.MinValue);
			for (int i = 0; i < 4; i++)
			{
				Vector3 v = viewRect.InverseTransformPoint(corners[i]);
				min = Vector2.Min(min, new Vector2(v.x, v.y));
				max = Vector2.Max(max, new Vector2(v.x, v.y));
			}

			Vector2 pivot = m_Content.pivot;
			for (int axis = 0; axis < 2; axis++)
			{
				float viewSize = m_ViewMax[axis] - m_ViewMin[axis];
				float size = max[axis] - min[axis];
				float excess = viewSize - size;
				if (excess > 0f)
				{
					float center = (min[axis] + max[axis]) * 0.5f - excess * (pivot[axis] - 0.5f);
					min[axis] = center - viewSize * 0.5f;
					max[axis] = center + viewSize * 0.5f;
				}
			}
			m_ContentMin = min;
			m_ContentMax = max;
		}

		/// <summary> How far the content (moved by delta) lies past the viewport, for the clamping axes. </summary>
		private Vector2 CalculateOffset(Vector2 delta)
		{
			Vector2 offset = Vector2.zero;
			if (movementType == MovementType.Unrestricted)
				return offset;

			Vector2 min = m_ContentMin;
			Vector2 max = m_ContentMax;
			if (horizontal)
			{
				min.x += delta.x;
				max.x += delta.x;
				float maxOffset = m_ViewMax.x - max.x;
				float minOffset = m_ViewMin.x - min.x;
				if (minOffset < -0.001f)
					offset.x = minOffset;
				else if (maxOffset > 0.001f)
					offset.x = maxOffset;
			}
			if (vertical)
			{
				min.y += delta.y;
				max.y += delta.y;
				float maxOffset = m_ViewMax.y - max.y;
				float minOffset = m_ViewMin.y - min.y;
				if (maxOffset > 0.001f)
					offset.y = maxOffset;
				else if (minOffset < -0.001f)
					offset.y = minOffset;
			}
			return offset;
		}

		private static float RubberDelta(float overStretching, float viewSize)
		{
			return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);
		}

		/// <summary> Moves the content along the enabled axes. </summary>
		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!horizontal)
				position.x = m_Content.anchoredPosition.x;
			if (!vertical)
				position.y = m_Content.anchoredPosition.y;
			if (position != m_Content.anchoredPosition)
			{
				m_Content.anchoredPosition = position;
				UpdateBounds();
			}
		}

		private void UpdatePrevData()
		{
			m_PrevPosition = m_Content == null ? Vector2.zero : m_Content.anchoredPosition;
			m_PrevViewMin = m_ViewMin;
			m_PrevViewMax = m_ViewMax;
			m_PrevContentMin = m_ContentMin;
			m_PrevContentMax = m_ContentMax;
		}

		private void UpdateScrollbars(Vector2 offset)
		{
			if (m_HorizontalScrollbar != null)
			{
				float contentSize = m_ContentMax.x - m_ContentMin.x;
				m_HorizontalScrollbar.size = contentSize > 0 ? Mathf.Clamp01((m_ViewMax.x - m_ViewMin.x - Mathf.Abs(offset.x)) / contentSize) : 1;
				m_HorizontalScrollbar.value = horizontalNormalizedPosition;
			}
			if (m_VerticalScrollbar != null)
			{
				float contentSize = m_ContentMax.y - m_ContentMin.y;
				m_VerticalScrollbar.size = contentSize > 0 ? Mathf.Clamp01((m_ViewMax.y - m_ViewMin.y - Mathf.Abs(offset.y)) / contentSize) : 1;
				m_VerticalScrollbar.value = verticalNormalizedPosition;
			}
		}
		#endregion

		#region Messages
		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_HorizontalScrollbar != null)
				m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
			if (m_VerticalScrollbar != null)
				m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
		}

		protected override void OnDisable()
		{
			if (m_HorizontalScrollbar != null)
				m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
			if (m_VerticalScrollbar != null)
				m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
			m_Dragging = false;
			m_Scrolling = false;
			m_Velocity = Vector2.zero;
			base.OnDisable();
		}

		/// <summary>
		/// Springs elastic content back, carries inertia, clamps clamped content, and fires onValueChanged
		/// when the content or the bounds moved since the last frame.
		/// </summary>
		protected virtual void LateUpdate()
		{
			if (m_Content == null)
				return;

			UpdateBounds();
			float deltaTime = Time.unscaledDeltaTime;
			Vector2 offset = CalculateOffset(Vector2.zero);
			if (deltaTime > 0f && !m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
			{
				Vector2 position = m_Content.anchoredPosition;
				for (int axis = 0; axis < 2; axis++)
				{
					if (movementType == MovementType.Elastic && offset[axis] != 0)
					{
						float speed = m_Velocity[axis];
						float smoothTime = elasticity;
						if (m_Scrolling)
							smoothTime *= 3.0f;
						position[axis] = Mathf.SmoothDamp(m_Content.anchoredPosition[axis], m_Content.anchoredPosition[axis] + offset[axis], ref speed, smoothTime, Mathf.Infinity, deltaTime);
						if (Mathf.Abs(speed) < 1)
							speed = 0;
						m_Velocity[axis] = speed;
					}
					else if (inertia)
					{
						m_Velocity[axis] *= Mathf.Pow(decelerationRate, deltaTime);
						if (Mathf.Abs(m_Velocity[axis]) < 1)
							m_Velocity[axis] = 0;
						position[axis] += m_Velocity[axis] * deltaTime;
					}
					else
					{
						m_Velocity[axis] = 0;
					}
				}

				if (movementType == MovementType.Clamped)
				{
					offset = CalculateOffset(position - m_Content.anchoredPosition);
					position += offset;
				}
				SetContentAnchoredPosition(position);
			}

			if (deltaTime > 0f && m_Dragging && inertia)
			{
				Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
				m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10);
			}

			if (m_ViewMin != m_PrevViewMin || m_ViewMax != m_PrevViewMax || m_ContentMin != m_PrevContentMin
				|| m_ContentMax != m_PrevContentMax || m_Content.anchoredPosition != m_PrevPosition)
			{
				UpdateScrollbars(offset);
				m_OnValueChanged.Invoke(normalizedPosition);
				UpdatePrevData();
			}
			m_Scrolling = false;
		}
		#endregion

		#region Handlers
		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			m_Velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
				return;
			UpdateBounds();
			m_PointerStartLocalCursor = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_Dragging = true;
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			m_Dragging = false;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
				return;

			Vector2 localCursor;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor))
				return;

			UpdateBounds();
			Vector2 pointerDelta = localCursor - m_PointerStartLocalCursor;
			Vector2 position = m_ContentStartPosition + pointerDelta;
			Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
			position += offset;
			if (movementType == MovementType.Elastic)
			{
				if (offset.x != 0)
					position.x = position.x - RubberDelta(offset.x, m_ViewMax.x - m_ViewMin.x);
				if (offset.y != 0)
					position.y = position.y - RubberDelta(offset.y, m_ViewMax.y - m_ViewMin.y);
			}
			SetContentAnchoredPosition(position);
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive() || m_Content == null)
				return;

			UpdateBounds();
			Vector2 delta = data.scrollDelta;
			delta.y *= -1;
			if (vertical && !horizontal)
			{
				if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
					delta.y = delta.x;
				delta.x = 0;
			}
			if (horizontal && !vertical)
			{
				if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
					delta.x = delta.y;
				delta.y = 0;
			}
			if (data.IsScrolling())
				m_Scrolling = true;

			Vector2 position = m_Content.anchoredPosition;
			position += delta * scrollSensitivity;
			if (movementType == MovementType.Clamped)
				position += CalculateOffset(position - m_Content.anchoredPosition);
			SetContentAnchoredPosition(position);
			UpdateBounds();
		}
		#endregion
	}
}
