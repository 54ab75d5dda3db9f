using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Changes the user's nickname. The field opens with the current name; the button sends a new,
/// non-empty name (spaces around it dropped) to the server, keeps it in the user's data, puts it on
/// the dragon hall when open and closes. An empty or unchanged name does nothing.
/// </summary>
[UIAttribute(Type = typeof(UIEditName), UniqueID = "UIEditName", PrefabPath = "Depth2/UIDragonHall/UIEditName", IsMovable = true)]
public class UIEditName : UIBehaviour
{
	#region Component
	public InputField	inputName;
	#endregion

	#region UIBehaviour
	public override void Show(bool bUpdate = false)
	{
		base.Show(bUpdate);

		inputName.text = UserManager.USER.nick ?? string.Empty;
	}
	#endregion

	#region Button
	public override void OnButtonOK()
	{
		string nick = null != inputName.text ? inputName.text.Trim() : string.Empty;

		if (string.IsNullOrEmpty(nick) || nick == UserManager.USER.nick)
			return;

		base.OnButtonOK();

		Operation.UserInfoChangeName(nick);
		UserManager.USER.nick = nick;

		// The hall screen may not be open, so it is refreshed only when it is.
		UIDragonHall uiDragonHall = SingletoneObject<UIManager>.Instance.GetUI<UIDragonHall>();
		if (null != uiDragonHall)
		{
			uiDragonHall.SetUserName(nick);
		}

		Hide();
	}
	#endregion
}
