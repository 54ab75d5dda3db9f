// Stand-in for the Unity engine's UnityEngine.UI.InputField (the engine can't be had here): keeps the
// text (cut to the character limit, filtered by the content type), shows it on the text component,
// fires onValueChanged on a change and onEndEdit when editing ends. There is no keyboard: the host types
// by setting text.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary> An editable text field. </summary>
	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		/// <summary> What the field accepts. </summary>
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

		/// <summary> Single line, or multi line. </summary>
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

		/// <summary> The end-edit event. </summary>
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		/// <summary> The value-changed event. </summary>
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		private string m_Text = string.Empty;
		private int m_CharacterLimit;
		private ContentType m_ContentType = ContentType.Standard;
		private Text m_TextComponent;
		private bool m_AllowInput;
		private SubmitEvent m_OnEndEdit = new SubmitEvent();
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		#region Properties
		/// <summary> The label that shows the text. </summary>
		public Text textComponent
		{
			get { return m_TextComponent; }
			set { m_TextComponent = value; UpdateLabel(); }
		}

		/// <summary> The graphic shown while the text is empty. </summary>
		public Graphic placeholder { get; set; }

		/// <summary> Most characters allowed (0: no limit). </summary>
		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set
			{
				m_CharacterLimit = Math.Max(0, value);
				if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
					SetText(m_Text, true);
			}
		}

		public ContentType contentType
		{
			get { return m_ContentType; }
			set { m_ContentType = value; }
		}

		public LineType lineType { get; set; } = LineType.SingleLine;

		public bool readOnly { get; set; }

		/// <summary> The mask character of a password field. </summary>
		public char asteriskChar { get; set; } = '*';

		/// <summary> Runs when editing ends, with the text. </summary>
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

		/// <summary> Runs when the text changes, with the text. </summary>
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// <summary> True while the field is being edited. </summary>
		public bool isFocused { get { return m_AllowInput; } }

		/// <summary> The text; a set value is cut to the limit and filtered, and a change fires onValueChanged. </summary>
		public string text
		{
			get { return m_Text; }
			set { SetText(value, true); }
		}

		/// <summary> Sets the text without firing onValueChanged. </summary>
		public void SetTextWithoutNotify(string input)
		{
			SetText(input, false);
		}
		#endregion

		#region Text
		private void SetText(string value, bool sendCallback)
		{
			string filtered = Filter(value ?? string.Empty);
			if (m_CharacterLimit > 0 && filtered.Length > m_CharacterLimit)
				filtered = filtered.Substring(0, m_CharacterLimit);
			if (filtered == m_Text)
				return;
			m_Text = filtered;
			if (sendCallback)
				m_OnValueChanged.Invoke(m_Text);
			UpdateLabel();
		}

		/// <summary> Keeps the characters the content type accepts (and one line for single-line fields). </summary>
		private string Filter(string value)
		{
			StringBuilder sb = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if (lineType == LineType.SingleLine && (c == '\n' || c == '\r'))
					continue;
				switch (m_ContentType)
				{
					case ContentType.IntegerNumber:
						if (char.IsDigit(c) || (c == '-' && sb.Length == 0)) sb.Append(c);
						break;
					case ContentType.DecimalNumber:
						if (char.IsDigit(c) || (c == '-' && sb.Length == 0) || (c == '.' && sb.ToString().IndexOf('.') < 0)) sb.Append(c);
						break;
					case ContentType.Pin:
						if (char.IsDigit(c)) sb.Append(c);
						break;
					case ContentType.Alphanumeric:
						if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9')) sb.Append(c);
						break;
					default:
						sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		/// <summary> Shows the text on the label (masked for passwords and pins), and the placeholder while empty. </summary>
		public void ForceLabelUpdate()
		{
			UpdateLabel();
		}

		private void UpdateLabel()
		{
			if (m_TextComponent != null)
			{
				bool masked = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin;
				m_TextComponent.text = masked ? new string(asteriskChar, m_Text.Length) : m_Text;
			}
			if (placeholder != null)
				placeholder.enabled = string.IsNullOrEmpty(m_Text);
		}
		#endregion

		#region Editing
		/// <summary> Starts editing: the field takes the focus. </summary>
		public void ActivateInputField()
		{
			if (readOnly || !IsActive() || !IsInteractable())
				return;
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
				EventSystem.current.SetSelectedGameObject(gameObject);
			m_AllowInput = true;
		}

		/// <summary> Ends editing: the field loses the focus and onEndEdit runs with the text. </summary>
		public void DeactivateInputField()
		{
			if (!m_AllowInput)
				return;
			m_AllowInput = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			ActivateInputField();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			if (m_AllowInput)
				DeactivateInputField();
			else
				ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateLabel();
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}
		#endregion
	}
}
