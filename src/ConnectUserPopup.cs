using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the user already linked to the signed-in account (name, level, coin, cash) and asks
/// whether to continue with that user. At sign-in (bLogin) refusing makes a new account; from the
/// options refusing signs out of that platform. Exactly one of the two actions runs, once, and the
/// popup closes; the back key and the close button refuse.
/// </summary>
[UIAttribute(Type = typeof(ConnectUserPopup), UniqueID = "ConnectUserPopup", PrefabPath = "Depth3/ConnectUserPopup", IsMovable = true, CanvasType = EUICanvasType.FRONT, HideUIMain = false)]
public class ConnectUserPopup : UIBehaviour
{
	#region Component
	public Text			txtNick;
	public Text			txtLevel;
	public Text			txtCoin;
	public Text			txtCash;

	public GameObject	goLoginMessage;		// sign-in: continue with the existing user?
	public GameObject	goChangeMessage;	// linking: change to the linked user?
	#endregion

	#region Variable
	private UIEventDelegate m_OnConnectEvent = null;
	private UIEventDelegate m_OnCancelEvent = null;
	#endregion

	#region Procedure Method
	public override void Init()
	{
		base.Init();

		m_OnConnectEvent = null;
		m_OnCancelEvent = null;
	}

	/// <summary>
	/// bLogin: asked at sign-in (true) or when linking an account from the options (false).
	/// onConnect continues with userInfo's user; onCancel is the refusal.
	/// </summary>
	public void SetInfo(bool bLogin, AfterUserInfo userInfo, UIEventDelegate onConnect, UIEventDelegate onCancel)
	{
		m_OnConnectEvent = onConnect;
		m_OnCancelEvent = onCancel;

		UIHelper.SetActive(goLoginMessage, bLogin);
		UIHelper.SetActive(goChangeMessage, false == bLogin);

		if (null != userInfo)
		{
			txtNick.text = userInfo.nick;
			txtLevel.text = userInfo.lv.ToString();
			txtCoin.text = CommonHelper.GetThousandCommaText(userInfo.coin);
			txtCash.text = CommonHelper.GetThousandCommaText(userInfo.cash);
		}
		else
		{
			txtNick.text = string.Empty;
			txtLevel.text = string.Empty;
			txtCoin.text = string.Empty;
			txtCash.text = string.Empty;
		}
	}

	/// <summary>
	/// Closes, then runs the chosen action; both are dropped so neither runs again.
	/// </summary>
	private void Answer(bool bConnect)
	{
		UIEventDelegate action = bConnect ? m_OnConnectEvent : m_OnCancelEvent;
		m_OnConnectEvent = null;
		m_OnCancelEvent = null;

		if (SingletoneObject<UIManager>.Instance.IsOpenUI(this))
		{
			Hide();
		}

		if (null != action)
		{
			action();
		}
	}
	#endregion

	#region Button
	public override void OnButtonOK()
	{
		Answer(true);
	}

	public override void OnButtonCancel()
	{
		Answer(false);
	}

	public override void OnButtonClose()
	{
		Answer(false);
	}

	public override void OnButtonEscape()
	{
		Answer(false);
	}
	#endregion
}
