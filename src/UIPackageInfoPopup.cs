/*
 * Popup that shows what a shop package contains, using either a dragon panel or an item panel.
 * SetInfo reads the package's item list and looks for the highest-rarity dragon skin among the "D"
 * entries. If it finds one, it fills the dragon panel with the Spine model, rarity art, level and
 * soul bar, and the story and stat text. Either way, CreateItem then fills the panel's scroller
 * with the remaining entries. The paged text box keeps its title in step with the current page and
 * returns to page 1 when the popup is disabled.
 */
using Spine.Unity;
using System.Collections.Generic;
using UI.Pagination;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The numeric values double as indices into m_goInfo: Dragon (0) activates the first panel root
/// and Item (1) the second.
/// </summary>
public enum ePackageInfoType
{
    Dragon,
    Item,
}

[UIAttribute(Type = typeof(UIPackageInfoPopup), UniqueID = "PackageInfoPopup", PrefabPath = "Depth2/UIShop/PackageShop/UIPackageInfoPopup", IsMovable = true)]
public class UIPackageInfoPopup : UIBehaviour
{
    public GameObject[] m_goInfo;

    [Header("Dragon")]
    public Text txtDragonSkinName;
    public Text txtDragonName;
    public Text txtDelTime;
    public Image imgDragonNameBg;
    public Image imgDragonRare;
    public Image imgPackage;
    public SkeletonGraphic spinDragon;
    public Image ImgLevel;
    public Image imgLevelInner;
    public Image imgProgressExp;
    public Text txtProgressExp;
    public Text txtLv;
    public ReuseableScroller m_ReuseableScroller;

    [Header("Item")]
    public ReuseableScroller m_ItemReuseableScroller;

    readonly string ATLAS = "UI/Depth2/Shop";

    private ePackageInfoType pType;

    private List<PackageItem> m_ItemList = new List<PackageItem>();
    /// <summary>
    /// Written only in the Dragon case of SetInfo; OnButtonDragonInfo and SetInfomation read
    /// whatever value it last received.
    /// </summary>
    private int DragonSkinNo;
    private PackageCellInfo m_Info;
    /// <summary>
    /// Chosen in SetInfo before CreateItem runs, since CreateItem clears and fills whichever
    /// scroller this points at.
    /// </summary>
    private ReuseableScroller m_TargetReuseableScroller;

    [Space(10)]
    public PagedRect pagedRectBox;
    public Text txtBoxTitle;
    public Text[] txtBoxs;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Shows the title of whatever page is current when the popup appears; later page changes
        // arrive through OnPageChanged.
        txtBoxTitle.text = Localize.GetValue(pagedRectBox.GetCurrentPage().PageTitle);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Returns the paged box to page 1, so the next opening does not start on the page that was
        // left open.
        pagedRectBox.SetCurrentPage(1);
    }

    public void SetInfo(PackageCellInfo info)
    {
        m_Info = info;

        // Starts as Dragon and drops to Item below if the scan finds no dragon skin.
        pType = ePackageInfoType.Dragon;

        m_ItemList = m_Info.m_CfgShopPackage.GetPackageItemList();

        int m_DragonNo = 0;
        int m_DragonRarity = 0;

        // Keeps the first skin of strictly higher rarity. For rarities 2, 3, 3 it picks the first
        // 3. A skin of rarity 0 can never win, because the comparison starts at 0.
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            if (m_ItemList[i].type == "D")
            {
                CfgDragonSkin cfg = CfgDragonSkin.Get(m_ItemList[i].no);

                if (m_DragonRarity < cfg.rarity)
                {
                    m_DragonRarity = cfg.rarity;
                    m_DragonNo = m_ItemList[i].no;
                }
            }
        }

        // Zero here means no "D" entry with rarity above 0 was found.
        if (m_DragonNo == 0)
        {
            pType = ePackageInfoType.Item;
        }

        // For Item (1) with two roots, root 0 is hidden and root 1 is shown.
        for (int i = 0; i < m_goInfo.Length; i++)
            m_goInfo[i].SetActive(i == (int)pType);

        switch (pType)
        {
            case ePackageInfoType.Dragon:     // Dragon Info
                DragonSkinNo = m_DragonNo;
                CfgDragonSkin CfgSkin = CfgDragonSkin.Get(DragonSkinNo);
                CfgDragon CfgDragon = CfgDragon.Get(CfgSkin.dragon_no);

                // Dragon
                spinDragon.skeletonDataAsset = GameHelper.GetDragonSpine(CfgSkin.dragon_no);
                spinDragon.initialSkinName = GameHelper.GetDragonSkinName(CfgSkin.dragon_no, CfgSkin.rarity, DragonSkinNo);
                // Initialize must follow the asset and skin assignments so the new skeleton is
                // built before the animation plays.
                spinDragon.Initialize(true); // 텍스쳐가 바뀌는 경우 필요
                spinDragon.PlayAnimation("idle_f", true);

                txtDragonSkinName.text = CfgSkin.LocalizeSkinName;
                txtDragonName.text = CfgSkin.LocalizeDragonName;
                DragonInfo dInfo = new DragonInfo(CfgDragon.Get(CfgSkin.dragon_no));
                CfgDragonLv CfgLv = CfgDragonLv.Get(dInfo.lv);
                CfgRarity CfgDragonRarity = CfgRarity.Get(CfgSkin.rarity);
                EDragonAttribute attr = (EDragonAttribute)dInfo.CfgDragon.attribute;

                // info
                imgDragonNameBg.sprite = GameHelper.GetAttributeNameImage(CfgDragon.attribute);
                imgDragonRare.sprite = GameHelper.GetDragonRaritySprite(CfgSkin.rarity, false);
                imgDragonRare.SetNativeSize();
                imgPackage.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, string.Format("stand_{0}", CfgSkin.rarity));
                GameHelper.SetGrayScale(imgPackage);

                m_TargetReuseableScroller = m_ReuseableScroller;

                // dragon info
                ImgLevel.color = GameHelper.GetDragonAttributeColor(dInfo.CfgDragon.attribute);
                imgLevelInner.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, string.Format("frame_drapick_{0}", attr));
                int MaxDragonLv = CfgSettingValue.GetInt32("MaxDragonLv");

                // At max level the bar is full and reads "MAX". Otherwise the fill is soul over
                // the level's soul requirement; for example, 30/120 gives 0.25.
                if (dInfo.lv == MaxDragonLv)
                {
                    imgProgressExp.fillAmount = 1;
                    txtProgressExp.text = "MAX";
                }
                else
                {
                    imgProgressExp.fillAmount = (float)dInfo.soul / (float)CfgLv.soul;
                    txtProgressExp.text = string.Format("{0}/{1}", dInfo.soul, CfgLv.soul);
                }
                txtLv.text = string.Format("{0}", dInfo.lv);

                // Page texts are positional: index 0 holds the story and index 1 the formatted
                // stats, so txtBoxs needs at least two entries.
                txtBoxs[0].text = Localize.GetValue(CfgSkin.text_id_story);
                txtBoxs[1].text = Localize.GetValueFormat("MSG_DRAGON_STAT",
                                GameHelper.GetDragonGoldGetRate(dInfo.lv, CfgDragonRarity.delivery_ratio),
                                GameHelper.GetFlyTimeNTreasureRate(CfgLv.decrease_air_time, CfgDragonRarity.airfield_ratio),
                                GameHelper.GetFlyTimeNTreasureRate(CfgLv.increase_get_treasure, CfgDragonRarity.airfield_ratio),
                                CfgDragonRarity.action_count);
                break;
            case ePackageInfoType.Item:
                m_TargetReuseableScroller = m_ItemReuseableScroller;
                break;
        }

        //아이템 목록 업데이트
        CreateItem(m_DragonNo);
    }

    /// <summary>
    /// Rewrites only the story page from the current DragonSkinNo.
    /// </summary>
    void SetInfomation()
    {
        var CfgSkin = CfgDragonSkin.Get(DragonSkinNo);

        txtBoxs[0].text = Localize.GetValue(CfgSkin.text_id_story);
    }

    void CreateItem(int MainDragonNo = 0)
    {
        // Clearing first keeps a second SetInfo call from stacking entries onto the earlier ones.
        m_TargetReuseableScroller.Clear();
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            if (m_ItemList[i].type == "D" && MainDragonNo == m_ItemList[i].no)
                continue;

            var info = new PackageInfoItemInfo();
            // The index is the position in the full package list, so the skipped dragon leaves a
            // gap in the stored indices.
            info.index = i;
            info.m_PackageItem = m_ItemList[i];
            m_TargetReuseableScroller.Add(info);
        }
    }

    public void OnButtonDragonInfo()
    {
        // Opens the dragon detail popup for the skin chosen in SetInfo.
        var ui = SingletoneObject<UIManager>.Instance.Show<UIPackageDragonInfoPopup>();
        ui.SetInfo(DragonSkinNo);
    }

    #region Pagnination

    /// <summary>
    /// Page-change callback that keeps the box title matched to the newly shown page.
    /// </summary>
    public void OnPageChanged(Page currPage, Page prevPage)
    {
        txtBoxTitle.text = Localize.GetValue(currPage.PageTitle);
    }

    #endregion 
}
