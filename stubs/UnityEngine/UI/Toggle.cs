// Stand-in for the Unity engine's UnityEngine.UI.Toggle (the engine can't be had here): a click flips
// isOn; a change fires onValueChanged and, in a group, turns the others off.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary> An on/off switch. </summary>
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		/// <summary> How the check graphic shows a change. </summary>
		public enum ToggleTransition { None, Fade }

		/// <summary> The value-changed event. </summary>
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		private bool m_IsOn;
		private ToggleGroup m_Group;

		/// <summary> How the check graphic shows a change. </summary>
		public ToggleTransition toggleTransition = ToggleTransition.Fade;

		/// <summary> The check mark, shown while on. </summary>
		public Graphic graphic { get; set; }

		/// <summary> Runs with the new value when isOn changes. </summary>
		public ToggleEvent onValueChanged = new ToggleEvent();

		#region Group
		/// <summary> The group in which only one toggle is on. </summary>
		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				SetToggleGroup(value, true);
				PlayEffect(true);
			}
		}

		private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null)
				m_Group.UnregisterToggle(this);
			if (setMemberValue)
				m_Group = newGroup;
			if (newGroup != null && IsActive())
				newGroup.RegisterToggle(this);
			if (newGroup != null && m_IsOn && IsActive())
				newGroup.NotifyToggleOn(this);
		}
		#endregion

		#region Value
		/// <summary> Whether the toggle is on; a change fires onValueChanged. </summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		/// <summary> Sets the value without firing onValueChanged. </summary>
		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		private void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
				return;
			m_IsOn = value;
			if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			PlayEffect(toggleTransition == ToggleTransition.None);
			if (sendCallback)
				onValueChanged.Invoke(m_IsOn);
		}

		/// <summary> Shows or hides the check mark. </summary>
		private void PlayEffect(bool instant)
		{
			if (graphic == null)
				return;
			graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
		}

		private void InternalToggle()
		{
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
		#endregion

		#region Messages
		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(m_Group, false);
			PlayEffect(true);
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		protected override void Start()
		{
			base.Start();
			PlayEffect(true);
		}
		#endregion

		#region Handlers
		/// <summary> A left click flips the toggle. </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			InternalToggle();
		}
		#endregion
	}
}
