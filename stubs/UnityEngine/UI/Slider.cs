// Stand-in for the Unity engine's UnityEngine.UI.Slider (the engine can't be had here): a value clamped
// to its range, placed on the fill and handle, changed by pointer drags; changes fire onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary> A draggable value between a minimum and a maximum. </summary>
	public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
	{
		/// <summary> The direction the value grows in. </summary>
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

		/// <summary> The value-changed event. </summary>
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		private RectTransform m_FillRect;
		private RectTransform m_HandleRect;
		private Direction m_Direction = Direction.LeftToRight;
		private float m_MinValue;
		private float m_MaxValue = 1f;
		private bool m_WholeNumbers;
		protected float m_Value;
		private SliderEvent m_OnValueChanged = new SliderEvent();

		#region Properties
		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; UpdateVisuals(); } }
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; UpdateVisuals(); } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; UpdateVisuals(); } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); UpdateVisuals(); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); UpdateVisuals(); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); UpdateVisuals(); } }

		/// <summary> Runs with the new value when it changes. </summary>
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// <summary> The value, clamped to minValue..maxValue (rounded for whole numbers). </summary>
		public virtual float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value); }
		}

		/// <summary> The value mapped to 0..1 over the range. </summary>
		public float normalizedValue
		{
			get
			{
				if (Mathf.Approximately(minValue, maxValue))
					return 0f;
				return Mathf.InverseLerp(minValue, maxValue, value);
			}
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}

		/// <summary> Sets the value without firing onValueChanged. </summary>
		public virtual void SetValueWithoutNotify(float input)
		{
			Set(input, false);
		}
		#endregion

		#region Value
		private float ClampValue(float input)
		{
			float newValue = Mathf.Clamp(input, minValue, maxValue);
			if (m_WholeNumbers)
				newValue = Mathf.Round(newValue);
			return newValue;
		}

		protected virtual void Set(float input, bool sendCallback = true)
		{
			float newValue = ClampValue(input);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			UpdateVisuals();
			if (sendCallback)
				m_OnValueChanged.Invoke(newValue);
		}

		private int axis { get { return (m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft) ? 0 : 1; } }
		private bool reverseValue { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }

		/// <summary> Stretches the fill to the value and moves the handle to it, through their anchors. </summary>
		private void UpdateVisuals()
		{
			float nv = normalizedValue;
			if (m_FillRect != null)
			{
				Vector2 anchorMin = Vector2.zero;
				Vector2 anchorMax = Vector2.one;
				if (reverseValue)
					anchorMin[axis] = 1f - nv;
				else
					anchorMax[axis] = nv;
				m_FillRect.anchorMin = anchorMin;
				m_FillRect.anchorMax = anchorMax;
			}
			if (m_HandleRect != null)
			{
				Vector2 anchorMin = Vector2.zero;
				Vector2 anchorMax = Vector2.one;
				anchorMin[axis] = anchorMax[axis] = reverseValue ? (1f - nv) : nv;
				m_HandleRect.anchorMin = anchorMin;
				m_HandleRect.anchorMax = anchorMax;
			}
		}

		/// <summary> Sets the value from where the pointer is over the handle's (or else the fill's) parent area. </summary>
		private void UpdateDrag(PointerEventData eventData, Camera cam)
		{
			RectTransform clickRect = null;
			if (m_HandleRect != null)
				clickRect = m_HandleRect.parent as RectTransform;
			if (clickRect == null && m_FillRect != null)
				clickRect = m_FillRect.parent as RectTransform;
			if (clickRect == null || clickRect.rect.size[axis] <= 0f)
				return;

			Vector2 localCursor;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(clickRect, eventData.position, cam, out localCursor))
				return;
			localCursor -= clickRect.rect.position;
			float val = Mathf.Clamp01(localCursor[axis] / clickRect.rect.size[axis]);
			normalizedValue = reverseValue ? 1f - val : val;
		}

		private bool MayDrag(PointerEventData eventData)
		{
			return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
		}
		#endregion

		#region Handlers
		protected override void OnEnable()
		{
			base.OnEnable();
			Set(m_Value, false);
			UpdateVisuals();
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (!MayDrag(eventData))
				return;
			base.OnPointerDown(eventData);
			UpdateDrag(eventData, eventData.pressEventCamera);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!MayDrag(eventData))
				return;
			UpdateDrag(eventData, eventData.pressEventCamera);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			eventData.useDragThreshold = false;
		}
		#endregion
	}
}
