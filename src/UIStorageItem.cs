/*
 * One row of the storage scroller. The scroller passes a StorageItemInfo to OnSetting, which shows
 * that item's sprite and count. Tapping the row opens the sell popup bound to this row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStorageItem : MonoBehaviour, IReuseableScrollerElement
{
	public	ItemInfo			item;

    public Image image;
    public Text text;

	public	StorageItemInfo		m_Info;

	public void OnSetting(object obj)
	{
		m_Info = (StorageItemInfo)obj;
		SetData(m_Info.m_StorageItem);
	}

	public void SetData(ItemInfo item)
	{
        this.item = item;									// info의 ItemInfo를 담아온다.
		
		// Sprite
        this.image.sprite = GameHelper.GetItemSprite(item.no);
        
        text.text = item.cnt.ToString();					// 개수를 넣어준다.
	}

	public void OnButtonItem()
	{
		UIStorageItemSell ui = SingletoneObject<UIManager>.Instance.Show<UIStorageItemSell>();
		if (null != ui) {
			ui.SetData(this);
		}
	}
}
