/*
 * Asks the player to accept a resource bundle download of a given size before the game continues.
 * Accepting broadcasts DOWNLOAD_BUNDLE to the registered observers and hides the popup. Closing or
 * refusing quits the application, so the player cannot skip the download and keep playing.
 */
using UnityEngine;
using UnityEngine.UI;

[UIAttribute(Type = typeof(UIBundleDownloadConfirm), UniqueID = "UIBundleDownloadConfirm", PrefabPath = "Depth3/UIBundleDownloadConfirm", IsExternalTouch = true, IsMovable = true, CanvasType = EUICanvasType.FRONT, HideUIMain = false)]
public class UIBundleDownloadConfirm : UIBehaviour {

	public Text txtTitle;
	public Text txtContent;
	public Text txtButtonOK;
	public Text txtButtonCancle;

	public static UIBundleDownloadConfirm Show(double dTotalSize)
	{
		UIBundleDownloadConfirm ui = SingletoneObject<UIManager>.Instance.Show<UIBundleDownloadConfirm>();
		if(null != ui)
			ui.SetData(dTotalSize);
		return ui;
	}

	public void SetData(double dTotalSize)
	{
		txtTitle.text = Localize.GetValue("TXT_ALARM");
		// CommonHelper.GetFileSize turns the byte total into a readable size string, which is
		// inserted into the localized message.
		txtContent.text = string.Format(Localize.GetValue("MSG_DOWNLOAD_RESOURCE"), CommonHelper.GetFileSize(dTotalSize));
		txtButtonOK.text = Localize.GetValue("BTN_DOWNLOAD_START");
		txtButtonCancle.text = Localize.GetValue("BTN_DOWNLOAD_REJECT");
	}

	public override void OnButtonClose()
	{
		base.OnButtonClose();
		// App 종료
		AppQuit();
	}

	public override void OnButtonOK()
	{
		base.OnButtonOK();
		MessageManager.NotifyObservers("DOWNLOAD_BUNDLE");
		Hide();
		
	}

	void AppQuit()
	{
		Application.Quit();
	}
}
