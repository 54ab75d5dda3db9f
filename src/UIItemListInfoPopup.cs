/*
 * Lists the lucky shop's possible rewards in a scrolling popup. Awake plays a sound and loads a
 * default cell prefab if the scroller has none. SetInfo fills the scroller from the gacha items of
 * one fixed group.
 */
using UnityEngine;

[UIAttribute(Type = typeof(UIItemListInfoPopup)
			, UniqueID = "UIItemListInfoPopup"
			, PrefabPath = "Depth2/UILuckyShop/UIItemListInfoPopup"
			, IsMovable = true)]
	public class UIItemListInfoPopup : UIBehaviour
{
    public ReuseableScroller m_ReuseableScroller;
    const int LuckyShopGachaGroupNo = 100;

    void Awake()
    {
        SoundManager.Play(ESoundEffect.DAILY_EVALUATION_BONUS);
        string path = "Base/UI/UIShop/PackageShop/PackageInfoItem";
        if (m_ReuseableScroller.itemPreset == null)
        {
            var _cell = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(path);
            m_ReuseableScroller.itemPreset = _cell;
        }        
    }

    public void SetInfo()
    {
        var cfgBoxitems = CfgGachaItem.GetGachaNoList(LuckyShopGachaGroupNo);
        // Clearing first means repeated SetInfo calls replace the list instead of adding to it.
        m_ReuseableScroller.Clear();
        for (int i = 0; i < cfgBoxitems.Count; i++)
        {
            var _info = new PackageInfoItemInfo();
            _info.index = i;
            _info.m_PackageItem = new PackageItem();
            _info.m_PackageItem.no = cfgBoxitems[i].item_no;
            // Each entry shows the item's maximum count, not a drawn amount.
            _info.m_PackageItem.cnt = cfgBoxitems[i].max_item_cnt;
            _info.m_PackageItem.type = cfgBoxitems[i].item_type;
            m_ReuseableScroller.Add(_info);
        }
    }
}
