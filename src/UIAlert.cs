using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message popup with a title, a message and one button, optionally with a cancel button and a
/// close button. The callback given to Show runs once, when the button is pressed; cancel, close
/// and the back key only close it. Several alerts may be open at once, each with its own callback.
/// </summary>
[UIAttribute(Type = typeof(UIAlert), UniqueID = "UIAlert", PrefabPath = "Depth3/UIAlert", IsMovable = true, CanvasType = EUICanvasType.FRONT, HideUIMain = false, OverlapType = EUIOverlapType.OVERLAP)]
public class UIAlert : UIBehaviour
{
	#region Component
	/// <summary>
	/// Title
	/// </summary>
	public Text			txtTitle;

	/// <summary>
	/// Message
	/// </summary>
	public Text			txtContent;

	/// <summary>
	/// Button labels
	/// </summary>
	public Text			txtButtonOK;
	public Text			txtButtonCancel;

	public GameObject	goButtonCancel;
	public GameObject	goButtonClose;
	#endregion

	#region Variable
	/// <summary>
	/// The button's callback; cleared when it runs, so it runs at most once a show.
	/// </summary>
	private UIEventDelegate	m_OnButtonEvent = null;
	private bool			m_bCancelButton = false;
	private bool			m_bCloseButton = true;
	#endregion

	#region Static Method
	/// <summary>
	/// Opens an alert. title, message and button are localization keys; a text the table lacks
	/// is shown as given, so already localized texts may be passed too. buttonEvent runs when the
	/// button is pressed, after the alert has closed.
	/// </summary>
	public static UIAlert Show(string title, string message, string button = "BTN_OK", UIEventDelegate buttonEvent = null, bool isCancelButton = false, bool isCloseButton = true)
	{
		UIAlert ui = SingletoneObject<UIManager>.Instance.Show<UIAlert>();

		if (null != ui)
		{
			ui.SetData(title, message, button, buttonEvent, isCancelButton, isCloseButton);
		}

		return ui;
	}
	#endregion

	#region Procedure Method
	public override void Init()
	{
		base.Init();

		m_OnButtonEvent = null;
	}

	public void SetData(string title, string message, string button, UIEventDelegate buttonEvent, bool isCancelButton, bool isCloseButton)
	{
		txtTitle.text = Localize.GetValue(title, false);
		txtContent.text = Localize.GetValue(message, false);
		txtButtonOK.text = Localize.GetValue(string.IsNullOrEmpty(button) ? "BTN_OK" : button, false);
		txtButtonCancel.text = Localize.GetValue("BTN_CANCEL", false);

		m_OnButtonEvent = buttonEvent;
		m_bCancelButton = isCancelButton;
		m_bCloseButton = isCloseButton;

		UIHelper.SetActive(goButtonCancel, isCancelButton);
		UIHelper.SetActive(goButtonClose, isCloseButton);
	}
	#endregion

	#region Button
	/// <summary>
	/// Closes the alert, then runs the callback, so a callback that opens another screen (or this
	/// alert again) finds this one closed.
	/// </summary>
	public override void OnButtonOK()
	{
		UIEventDelegate buttonEvent = m_OnButtonEvent;
		m_OnButtonEvent = null;

		Hide();

		if (null != buttonEvent)
		{
			buttonEvent();
		}
	}

	public override void OnButtonCancel()
	{
		m_OnButtonEvent = null;
		Hide();
	}

	public override void OnButtonClose()
	{
		m_OnButtonEvent = null;
		Hide();
	}

	/// <summary>
	/// The back key closes the alert only when it has a cancel or close button; an alert with the
	/// button alone waits for it.
	/// </summary>
	public override void OnButtonEscape()
	{
		if (m_bCancelButton || m_bCloseButton)
		{
			OnButtonClose();
		}
	}
	#endregion
}
