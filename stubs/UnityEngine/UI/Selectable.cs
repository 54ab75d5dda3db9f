// Stand-in for the Unity engine's UnityEngine.UI.Selectable (the engine can't be had here): tracks
// pointer, selection and interactable state (CanvasGroups above included), and applies the state's tint
// or sprite to the target graphic at once.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary> Base of the UI controls that take input. </summary>
	public class Selectable : EventSystems.UIBehaviour,
		IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		/// <summary> How a state change shows. </summary>
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		/// <summary> The visual state of the control. </summary>
		protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

		private Transition m_Transition = Transition.ColorTint;
		private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		private SpriteState m_SpriteState;
		private Graphic m_TargetGraphic;
		private bool m_Interactable = true;

		private bool isPointerInside;
		private bool isPointerDown;
		private bool hasSelection;

		#region Properties
		public Transition transition
		{
			get { return m_Transition; }
			set { m_Transition = value; OnSetProperty(); }
		}

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; OnSetProperty(); }
		}

		public SpriteState spriteState
		{
			get { return m_SpriteState; }
			set { m_SpriteState = value; OnSetProperty(); }
		}

		/// <summary> The graphic the transition tints (the object's own graphic unless set). </summary>
		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; OnSetProperty(); }
		}

		/// <summary> The target graphic as an Image. </summary>
		public Image image
		{
			get { return m_TargetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		/// <summary> Whether the control takes input. Turning it off drops the selection. </summary>
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
					return;
				m_Interactable = value;
				if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
				OnSetProperty();
			}
		}
		#endregion

		#region State
		/// <summary> True when interactable and no CanvasGroup above forbids interaction. </summary>
		public virtual bool IsInteractable()
		{
			return m_Interactable && GroupsAllowInteraction();
		}

		private bool GroupsAllowInteraction()
		{
			Transform t = transform;
			while (t != null)
			{
				CanvasGroup[] groups = t.GetComponents<CanvasGroup>();
				bool stop = false;
				for (int i = 0; i < groups.Length; i++)
				{
					if (!groups[i].enabled)
						continue;
					if (!groups[i].interactable)
						return false;
					if (groups[i].ignoreParentGroups)
						stop = true;
				}
				if (stop)
					break;
				t = t.parent;
			}
			return true;
		}

		/// <summary> The state the control is in now. </summary>
		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable())
					return SelectionState.Disabled;
				if (isPointerDown)
					return SelectionState.Pressed;
				if (hasSelection)
					return SelectionState.Selected;
				if (isPointerInside)
					return SelectionState.Highlighted;
				return SelectionState.Normal;
			}
		}

		private void OnSetProperty()
		{
			DoStateTransition(currentSelectionState, true);
		}

		/// <summary> Shows a state: the tint on the target graphic, or the state's sprite on the image. </summary>
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			if (!gameObject.activeInHierarchy)
				return;

			Color tint;
			Sprite sprite;
			switch (state)
			{
				case SelectionState.Highlighted: tint = m_Colors.highlightedColor; sprite = m_SpriteState.highlightedSprite; break;
				case SelectionState.Pressed: tint = m_Colors.pressedColor; sprite = m_SpriteState.pressedSprite; break;
				case SelectionState.Selected: tint = m_Colors.selectedColor; sprite = m_SpriteState.selectedSprite; break;
				case SelectionState.Disabled: tint = m_Colors.disabledColor; sprite = m_SpriteState.disabledSprite; break;
				default: tint = m_Colors.normalColor; sprite = null; break;
			}

			if (m_Transition == Transition.ColorTint && m_TargetGraphic != null)
				m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
			else if (m_Transition == Transition.SpriteSwap && image != null)
				image.overrideSprite = sprite;
		}

		private void EvaluateAndTransitionToSelectionState()
		{
			if (!IsActive() || !IsInteractable())
				return;
			DoStateTransition(currentSelectionState, false);
		}
		#endregion

		#region Messages
		protected override void Awake()
		{
			base.Awake();
			if (m_TargetGraphic == null)
				m_TargetGraphic = GetComponent<Graphic>();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
				hasSelection = true;
			isPointerDown = false;
			DoStateTransition(currentSelectionState, true);
		}

		protected override void OnDisable()
		{
			isPointerInside = false;
			isPointerDown = false;
			hasSelection = false;
			if (m_TargetGraphic != null && m_Transition == Transition.ColorTint)
				m_TargetGraphic.CrossFadeColor(Color.white, 0f, true, true);
			base.OnDisable();
		}
		#endregion

		#region Handlers
		/// <summary> Selects this control in the event system. </summary>
		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting)
				return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (IsInteractable() && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			isPointerDown = true;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			isPointerDown = false;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			isPointerInside = true;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			isPointerInside = false;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			hasSelection = true;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			hasSelection = false;
			EvaluateAndTransitionToSelectionState();
		}
		#endregion
	}
}
