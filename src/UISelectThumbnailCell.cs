/*
 * Displays one list entry: it shows the info's sprite or, when there is none, a Facebook
 * placeholder while a 150x150 picture downloads from the entry's key. A click marks the info
 * selected and notifies the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISelectThumbnailCell : MonoBehaviour, IReuseableScrollerElement
{
	public class Info : ElementInfo
	{
		public string thumbnail;
		public Sprite sprite;
		public bool isSelect;
		public Action<Info> OnButtonThumbnail;
	}

	Info info = null;

	public Image imgThumbnail;
	public GameObject goSelected;

	void DownloadFacebookImage(Sprite sprite)
	{
		// Writing into the shared info lets later reuse of it skip the download.
		imgThumbnail.sprite = info.sprite = sprite;
		imgThumbnail.SetNativeSize();
	}

	void UpdateUI()
	{
		// Cells are reused, so a download started for a previous info must not overwrite this one.
		StopAllCoroutines();
		if (info.sprite == null)
		{
			imgThumbnail.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas("UI/Depth2/FriendManagement", "frame_SNSfacebook", null);
			string url = string.Format("{0}/picture?width=150&height=150&type=normal&redirect=true", info.thumbnail);
			StartCoroutine(CommonHelper.DownloadImage(url, 150, 150, DownloadFacebookImage, null));
		}
		else
			imgThumbnail.sprite = info.sprite;

		goSelected.SetActive(info.isSelect);
	}

	public void OnSetting(object obj)
	{
		info = (Info)obj;
		UpdateUI();
	}

	public void OnButtonThumbnail()
	{
		info.isSelect = true;
		info.OnButtonThumbnail(info);
		UpdateUI();
	}
}
