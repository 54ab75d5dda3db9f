using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the server selection list (prefab Base/UI/Depth3/ServerSelectionItem): the server's
/// name; its button (OnButtonServer) connects to that server and closes the list, and MainScene
/// goes on through the CHANGE_SERVER notification.
/// </summary>
public class ServerSelectionItem : MonoBehaviour, IReuseableScrollerElement
{
	#region Variable
	public Text txtServerName;

	private ServerSelectionItemInfo info = null;
	#endregion

	#region IReuseableScrollerElement
	public void OnSetting(object data)
	{
		info = data as ServerSelectionItemInfo;
		txtServerName.text = info.ServerSelectionInfo.name;
	}
	#endregion

	#region Button
	public void OnButtonServer()
	{
		SingletoneObject<UIManager>.Instance.Hide<UIServerSelection>();
		SingletoneObject<WebManager>.Instance.ChagneServer(info.ServerSelectionInfo);
		// The daily reset time too, as MainScene does for a server already chosen.
		SingletoneObject<GameManager>.Instance.ChagneServer(info.ServerSelectionInfo);
	}
	#endregion
}
