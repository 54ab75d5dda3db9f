// Stand-in for the Unity engine's UnityEngine.UI.Scrollbar (the engine can't be had here): a value and
// handle size in 0..1, stepped when it has steps; changes fire onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary> A scrollbar: a handle sliding over a track. </summary>
	public class Scrollbar : Selectable
	{
		/// <summary> The direction the value grows in. </summary>
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

		/// <summary> The value-changed event. </summary>
		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		private Direction m_Direction = Direction.LeftToRight;
		private float m_Value;
		private float m_Size = 0.2f;
		private int m_NumberOfSteps;
		private ScrollEvent m_OnValueChanged = new ScrollEvent();

		/// <summary> The handle. </summary>
		public RectTransform handleRect { get; set; }

		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }

		/// <summary> Runs with the new value when it changes. </summary>
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// <summary> The position, 0..1 (stepped when numberOfSteps is above 1). </summary>
		public float value
		{
			get
			{
				float val = m_Value;
				if (m_NumberOfSteps > 1)
					val = Mathf.Round(val * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
				return val;
			}
			set { Set(value); }
		}

		/// <summary> The handle's share of the track, 0..1. </summary>
		public float size
		{
			get { return m_Size; }
			set { m_Size = Mathf.Clamp01(value); }
		}

		/// <summary> Number of positions the value snaps to (0 or 1: none). </summary>
		public int numberOfSteps
		{
			get { return m_NumberOfSteps; }
			set { m_NumberOfSteps = Mathf.Clamp(value, 0, 11); Set(m_Value); }
		}

		/// <summary> Sets the value without firing onValueChanged. </summary>
		public virtual void SetValueWithoutNotify(float input)
		{
			Set(input, false);
		}

		private void Set(float input, bool sendCallback = true)
		{
			float currentValue = m_Value;
			m_Value = Mathf.Clamp01(input);
			if (currentValue == value)
				return;
			if (sendCallback)
				m_OnValueChanged.Invoke(value);
		}
	}
}
