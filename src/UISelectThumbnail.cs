/*
 * Builds a scrollable list of profile thumbnails and saves the one the user picks. When the user
 * has a Facebook ID, the list holds an entry keyed by a graph URL with no sprite yet, then one
 * entry per atlas sprite whose name contains "frame_profile_". Each entry becomes a cell info
 * whose click calls OnButtonThumbnail, which keeps a single selected info. OnButtonOK sends the
 * chosen key and stores it on the user.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[UIAttribute(Type = typeof(UISelectThumbnail), UniqueID = "UISelectThumbnail", PrefabPath = "Depth2/UIDragonHall/UISelectThumbnail", IsMovable = true)]
public class UISelectThumbnail : UIBehaviour
{
	Dictionary<string, Sprite> dtThumbnail = new Dictionary<string, Sprite>();
	UISelectThumbnailCell.Info facebookInfo = null;
	UISelectThumbnailCell.Info selectInfo = null;
	public ReuseableScroller reuseableScroller;

	protected override void OnDisable()
	{
		base.OnDisable();
		if (facebookInfo != null && facebookInfo.sprite != null)
			dtThumbnail[facebookInfo.thumbnail] = facebookInfo.sprite;
		facebookInfo = null;
	}

	public void SetData()
	{
		dtThumbnail.Clear();
		if (string.IsNullOrEmpty(UserManager.USER.FacebookID) == false)
		{
			string graphURL = string.Format("http://graph.facebook.com/{0}", UserManager.USER.FacebookID);
			if (!dtThumbnail.ContainsKey(graphURL))
				dtThumbnail.Add(graphURL, null);
		}

		Dictionary<string, Sprite> dtAtlas = SingletoneObject<ResourceManager>.Instance.LoadAtlas("UI/Depth2/DragonHall", true);
		string key = null;
		foreach (KeyValuePair<string, Sprite> item in dtAtlas)
		{
			if (item.Value.name.Contains("frame_profile_") == false)
				continue;
			key = item.Value.name.Replace("frame_profile_", string.Empty);
			// Add throws if two sprites strip to the same key, e.g. "frame_profile_3" and "3".
			dtThumbnail.Add(key, item.Value);
		}

		// This local shadows the field; only the entry matching the user's current thumbnail is
		// copied into the field, so it starts selected.
		UISelectThumbnailCell.Info selectInfo = null;
		reuseableScroller.Clear();
		foreach (KeyValuePair<string, Sprite> item in dtThumbnail)
		{
			selectInfo = new UISelectThumbnailCell.Info();
			selectInfo.thumbnail = item.Key;
			selectInfo.sprite = item.Value;
			selectInfo.OnButtonThumbnail = OnButtonThumbnail;
			selectInfo.isSelect = item.Key == UserManager.USER.thumbnail;
			if (selectInfo.isSelect)
				this.selectInfo = selectInfo;
			reuseableScroller.Add(selectInfo);
		}
	}

	public void OnButtonThumbnail(UISelectThumbnailCell.Info info)
	{
		// Infos are compared by reference; the cell has already set the new info's flag, so only
		// the previous one is cleared and redrawn.
		if (selectInfo != null && selectInfo != info)
		{
			selectInfo.isSelect = false;
			reuseableScroller.RefreshObject(selectInfo);
		}
		selectInfo = info;
	}

	public override void OnButtonOK()
	{
		// With nothing chosen or the same thumbnail picked, the window stays open and nothing is
		// sent.
		if (selectInfo == null || selectInfo.thumbnail == UserManager.USER.thumbnail)
			return;

		base.OnButtonOK();
		Operation.UserInfoChangeThumbnail(selectInfo.thumbnail);
		UserManager.USER.thumbnail = selectInfo.thumbnail;
		if (SingletoneObject<UIManager>.Instance.IsOpenUI<UIDragonHall>())
		{
			var ui = SingletoneObject<UIManager>.Instance.GetUI<UIDragonHall>() as UIDragonHall;
			ui.SetUserThumbnail();
		}
		Hide(null);
	}
}
