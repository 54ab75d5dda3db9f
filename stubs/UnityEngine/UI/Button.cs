// Stand-in for the Unity engine's UnityEngine.UI.Button (the engine can't be had here): a left click or
// submit on an active, interactable button invokes onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary> A clickable UI button. </summary>
	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		/// <summary> The click event. </summary>
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		/// <summary> Runs when the button is clicked. </summary>
		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		private void Press()
		{
			if (!IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}

		/// <summary> A left click presses the button. </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			Press();
		}

		/// <summary> Submit presses the button. </summary>
		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}
	}
}
