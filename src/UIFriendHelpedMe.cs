/*
 * Shows one friend's details in a popup. The first SetData call loads and instantiates a single
 * UIFriend entry under rtFriendParent, and every call passes the given FriendInfo to that entry's
 * OnSetting.
 */
using UnityEngine;

/// <summary>
/// 날 도와준 친구 팝업
/// </summary>
[UI(Type = typeof(UIFriendHelpedMe), UniqueID = "UIFriendHelpedMe", PrefabPath = "Depth2/UIFriendManagement/UIFriendHelpedMe", IsMovable = true)]
public class UIFriendHelpedMe : UIBehaviour
{
	public RectTransform rtFriendParent;
	private UIFriend uiFriend = null;

	public void SetData(FriendInfo friendInfo)
	{
		// The entry is built only once; later calls reuse it and only refresh it with the new
		// friend's data.
		if (uiFriend == null)
		{
			string resourcePath = "Base/UI/Depth2/UIFriendManagement/UIFriend";
			GameObject prefabObj = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(resourcePath);
			if (prefabObj == null)
			{
				Debug.LogErrorFormat("UIFriend is Null : {0}", resourcePath);
			}

			prefabObj = (GameObject)Instantiate(prefabObj, rtFriendParent);

			uiFriend = prefabObj.GetComponent<UIFriend>();
		}

		uiFriend.OnSetting(friendInfo);
	}
}
