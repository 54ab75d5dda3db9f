/*
 * Shows an error popup for local failures (return codes zero or below) and for game server return
 * codes, and sets its message and which of its retry and confirm buttons appear. For local codes,
 * OnButtonRetry reissues the failed request or bundle load. Server codes are looked up in
 * CfgReturnCode, whose popup_type picks both the confirm button label and what OnButtonOK does.
 * Show opens the popup and applies SetData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exception Popup
/// </summary>
[UIAttribute(Type=typeof(UIServerPopup), UniqueID="UIServerPopup", PrefabPath="Depth3/UIServerPopup", IsExternalTouch=true, IsMovable=true, CanvasType=EUICanvasType.FRONT, HideUIMain=false)]
public class UIServerPopup : UIBehaviour
{
	CfgReturnCode	cfgReturnCode;
	int				returnCode;


	[Space(10)]
	public Text		txtDes;
	public Text		txtBtnRetry;
	public Text		txtBtn;

	public static UIServerPopup Show(int returnCode, string eMsg = null)
	{
		UIServerPopup popup = SingletoneObject<UIManager>.Instance.Show<UIServerPopup>();
        if (null != popup)
        {
			popup.SetData(returnCode, eMsg);
        }
        return popup;
	}

	/// <summary>
	/// This is called when behaviour becomes disabled or inactive.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();

		// Clearing this matters because SetData never sets it for codes zero or below, so a reused
		// popup would otherwise run the previous server code's OK action.
		cfgReturnCode = null;
	}


	public void SetData(int returnCode, string eMsg)
	{
		this.returnCode = returnCode;

		if (returnCode <= 0)
		{
			switch (returnCode)
			{
			case 0:	// Request timeout.
				// For up to three user retries only the retry button is offered; after that an end
				// button is shown beside it.
				if (SingletoneObject<WebManager>.Instance.UserRetryCount < 3)
				{
					UIHelper.SetActive(txtBtnRetry.transform.parent, true);
					UIHelper.SetActive(txtBtn.transform.parent, false);
				}
				else
				{
					UIHelper.SetActive(txtBtnRetry.transform.parent, true);
					UIHelper.SetActive(txtBtn.transform.parent, true);

					txtBtn.text = Localize.GetValue("BTN_END");
				}

				txtDes.text = Localize.GetValue("MSG_NO_RETURN");
				break;

			case -1: // Bundle download timeout.
				if (SingletoneObject<WebManager>.Instance.UserRetryCount < 3)
				{
					UIHelper.SetActive(txtBtnRetry.transform.parent, true);
					UIHelper.SetActive(txtBtn.transform.parent, false);
				}

				txtDes.text = Localize.GetValue("MSG_DOWNLOAD_ERROR");
				break;

			case -2: // resource data loading error. popup_type :1
				break;

			case -3: // Download resource bundlelist.json error.
				UIHelper.SetActive(txtBtnRetry.transform.parent, true);
				UIHelper.SetActive(txtBtn.transform.parent, false);

				txtDes.text = Localize.GetValue("MSG_DOWNLOAD_ERROR");
				break;

			default:
				break;
			}
		}
		else
		{	// WWW to game server -- Return Code Error
			UIHelper.SetActive(txtBtn.transform.parent, true);
			UIHelper.SetActive(txtBtnRetry.transform.parent, false);

			// A positive code missing from the config falls to the else branch, and OnButtonOK
			// then quits because cfgReturnCode stays null.
			cfgReturnCode = CfgReturnCode.Get(returnCode);
			if (cfgReturnCode != null)
			{
				string localizeValue = Localize.GetValue(cfgReturnCode.text_id);
				switch (cfgReturnCode.popup_type)
				{
				case 0:
					txtBtn.text = Localize.GetValue("BTN_RETRY");
					break;

				case 1:
					txtBtn.text = Localize.GetValue("BTN_END");
					break;

				case 2:
					txtBtn.text = Localize.GetValue("BTN_OK");
					break;

				case 3:
					txtBtn.text = Localize.GetValue("BTN_UPDATE");
					break;

				case 4:
					localizeValue = eMsg;
					// Real newlines first become the two characters backslash and n, then every
					// such pair becomes a newline, so the server text may use either form.
					localizeValue = localizeValue.Replace("\n", "\\n");
					localizeValue =localizeValue.Replace("\\n", "\n");
					txtBtn.text = Localize.GetValue("BTN_END");
					break;
				default:
					break;
				}

				txtDes.text = localizeValue;
			}
			else
			{
				txtDes.text= Localize.GetValue("MSG_NO_RETURN");
				txtBtn.text = Localize.GetValue("BTN_RETRY");
			}
		}
	}

    /// <summary>
    /// Empty override, so escape input does nothing and the popup stays until a button is pressed.
    /// </summary>
    public override void OnButtonEscape ()
    {
    }

    public override void	OnButtonOK()
    {
        base.OnButtonOK ();

		if (cfgReturnCode != null)
		{
			switch (cfgReturnCode.popup_type)
			{
			case 0:
				SingletoneObject<HSceneManager>.Instance.LoadLevel( ESceneName.SPLASH);
				break;

			case 1:
				Application.Quit();
				break;

			case 2:
				// For popup type 2, only code 11 acts on OK: stored preferences are wiped before
				// quitting, and other codes just hide.
				if (cfgReturnCode.code == 11)
				{
					UserPrefs.DeleteAll();

					Application.Quit();
				}
				break;

			case 3:	// 업데이트
				SingletoneObject<WebManager>.Instance.OpenURLMarker();
				break;
			}

		}
		else
			Application.Quit();
		Hide();
    }

    public void OnButtonRetry()
    {
		switch (returnCode)
		{
		case 0:
			SingletoneObject<WebManager>.Instance.RetryRequest();
			break;

		case -1:
			SingletoneObject<ResourceManager>.Instance.RetryLoadBundle();
			break;

		case -2:
			break;

		case -3:
			SingletoneObject<ResourceManager>.Instance.LoadBundleList();
			break;
		}

        Hide();
    }
}
