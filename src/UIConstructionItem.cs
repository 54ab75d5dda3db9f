/*
 * Renders one row of the building shop list; the scroller supplies a ConstructionItemInfo through
 * OnSetting. OnSetting decides whether the building is in storage, at its build limit or above the
 * user's level, and sets the texts, the action button, the background and a thumbnail that is
 * either a Spine animation or a sprite. OnButton turns the row into a placed building in edit mode
 * and closes the shop. The description toggle saves its state back into the info object, so a
 * recycled row restores it on its next OnSetting.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;

public class UIConstructionItem : MonoBehaviour, IReuseableScrollerElement
{
    const string ATLAS_SHOP = "UI/Depth2/Construction";

    /// <summary>
    /// `cfgBuild` and `m_Info` are set by OnSetting and read by every other member, so OnSetting
    /// must run first.
    /// </summary>
    CfgBuild cfgBuild;
    ConstructionItemInfo m_Info;
    /// <summary>
    /// Non-null when a stored building of this config exists; a stored building takes priority over
    /// buying.
    /// </summary>
    BuildingInfo keepBuildingInfo;
    /// <summary>
    /// True when the single building is already built or the group has reached its current maximum.
    /// </summary>
    bool isMaxBuild = false;

    #region Check
    ////////////////////////////////////////////////////////////////////////////////////
    public bool IsLowLevel
    {
        get { return UserManager.USER.lv < cfgBuild.open_lv; }
    }

    public bool IsKeep
    {
        get { return !(null == keepBuildingInfo); }
    }

    public bool PriodEnd
    {
        get
        {
            // An `end_date` of 0 means the config has no end.
            if (cfgBuild.end_date == 0)
                return false;
            else
                return (cfgBuild.end_date <= WebManager.ServerTime);
        }
    }
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion Check
    ////////////////////////////////////////////////////////////////////////////////////

    #region Set Data
    ////////////////////////////////////////////////////////////////////////////////////
    void SetBG()
    {
        // Uses the same price and money-type test as SetButton's blue button, so background and
        // button style change together.
        if (cfgBuild.b_price > 0 && cfgBuild.b_money_type == 11)
        {
            imgBG.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS_SHOP, "scale_shop_menu2");
            imgConditionBG.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS_SHOP, "scale_shop_menu2");
        }
        else
        {
            imgBG.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS_SHOP, "scale_shop_menu1");
            imgConditionBG.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS_SHOP, "scale_shop_menu1");
        }
    }

    void SetBuildingThumbnail()
    {
        imgThumbnail.sprite = GameHelper.GetBuildingThumbnailSprite(cfgBuild);
        imgThumbnail.SetNativeSize();

        // The sprite and the skeleton share the config's scale factor, so both views are the same
        // size.
        Vector3 rate = Vector3.one * cfgBuild.thumbnail_rate;
        skeletonGraphic.transform.localScale = rate;
        imgThumbnail.transform.localScale = rate;

        SkeletonDataAsset skeletonDataAsset = GameHelper.GetBuidlingSkeletonDataAsset(cfgBuild);
        // The Spine view is used only when the asset has an "idle" animation; otherwise the static
        // sprite is shown.
        if (null != skeletonDataAsset)
        {
            skeletonGraphic.skeletonDataAsset = skeletonDataAsset;
            skeletonGraphic.Initialize(true);
            bool yes = skeletonGraphic.CheckAnimation("idle");
            if (yes == true)
            {
                UIHelper.SetActive(imgThumbnail, false);
                skeletonGraphic.SetSkin(SingletoneObject<BuildingController>.Instance.BuildingDefaultSkin);
                UIHelper.SetActive(skeletonGraphic, true);
                skeletonGraphic.PlayAnimation("idle", true, true);
            }
            else
            {
                UIHelper.SetActive(imgThumbnail, true);
                UIHelper.SetActive(skeletonGraphic, false);
            }
        }
        else
        {
            UIHelper.SetActive(imgThumbnail, true);
            UIHelper.SetActive(skeletonGraphic, false);
        }
    }

    /// <summary>
    /// Starts with the yellow button and an icon, then overrides them. Stored buildings show the
    /// inbox icon and the stored count from `m_Info`. Priced items show the price with separators
    /// and a coin or cash icon. Free items hide the icon. The condition text is always hidden here.
    /// </summary>
    void SetButton()
    {
        imgButton.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS_SHOP, "btn_yellow");
        UIHelper.SetActive(imgButtonIcon, true);

        if (IsKeep)
        {
            imgButtonIcon.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS_SHOP, "icon_shop_inbox");
            this.txtButton.text = Localize.GetValueFormat("TXT_FORMAT_HAVEITEM", m_Info.m_Count);
        }
        else
        {
            if (cfgBuild.b_price > 0)
            {
                if (cfgBuild.b_money_type == 11)
                {
                    imgButton.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS_SHOP, "btn_blue");
                    imgButtonIcon.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS_SHOP, "icon_cash30");
                }
                else
                {
                    imgButtonIcon.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS_SHOP, "icon_coin30");
                }
                this.txtButton.text = CommonHelper.GetThousandCommaText(cfgBuild.b_price);
            }
            else
            {
                UIHelper.SetActive(imgButtonIcon, false);
                this.txtButton.text = Localize.GetValue("TXT_FREE");
            }
        }

        UIHelper.SetActive(txtCondition, false);
        UIHelper.SetActive(imgButton, true);
    }

    public void OnSetting(object obj)
    {
        m_Info = (ConstructionItemInfo)obj;
        this.cfgBuild = m_Info.m_CfgBuild;
        keepBuildingInfo = SingletoneObject<BuildingController>.Instance.GetStoreBuildingInfo(m_Info.m_CfgBuild.no);
        this.isMaxBuild = false;

        string strCount = string.Empty;
        // `is_multi` -1 skips limit checks, 0 marks a single building that is maxed once built,
        // and a positive value is a group id. For groups the text is built/max, using the maximum
        // at `open_lv` while locked by level. Example: 2 built with a current maximum of 3 shows
        // "2/3" and is not maxed. When the maximum is 1 or less and the level is met, no count is
        // shown.
        switch (cfgBuild.is_multi)
        {
            case -1:
                break;

            case 0:
                if (SingletoneObject<BuildingController>.Instance.IsAlreadyBuiltBuilding(cfgBuild.no) == true)
                    this.isMaxBuild = true;
                break;

            default:
                if (IsLowLevel == true)
                {
                    strCount = string.Format("{0}/{1}", SingletoneObject<BuildingController>.Instance.SameBuildingCount(cfgBuild.is_multi),
                        cfgBuild.LevelMaximumCount(cfgBuild.open_lv));
                }
                else if (cfgBuild.CurrentMaximumCount > 1)
                {
                    strCount = string.Format("{0}/{1}", SingletoneObject<BuildingController>.Instance.SameBuildingCount(cfgBuild.is_multi),
                        cfgBuild.CurrentMaximumCount);
                }
                this.isMaxBuild = SingletoneObject<BuildingController>.Instance.SameBuildingCount(cfgBuild.is_multi) >= cfgBuild.CurrentMaximumCount;
                break;
        }

        txtName.text = cfgBuild.LocalizeName;
        goNewIcon.SetActive(m_Info.isNew);

        // Reputation is hidden unless positive, and the description button appears only if a
        // localized text exists for this `no_re`.
        UIHelper.SetActive(txtReputation.transform.parent, cfgBuild.reputation > 0);
        txtReputation.text = string.Format("+{0}", cfgBuild.reputation);
        txtCount.text = strCount;
        goWaterType.SetActive(cfgBuild.is_water > 0);
        goButtonDes.SetActive(Localize.ContainsKey(string.Format("BUILD_{0}_DES", cfgBuild.no_re)));

        // The countdown is hidden for configs with no end and for stored buildings.
        if (cfgBuild.end_date == 0 || IsKeep)
        {
            UIHelper.SetActive(txtTime.transform.parent, false);
        }
        else
        {
            GameHelper.GetTimerText(ref txtTime, cfgBuild.end_date - WebManager.ServerTime);
            UIHelper.SetActive(txtTime.transform.parent, true);
        }

        imgConditionBG.gameObject.SetActive(false);
        // A stored building skips the level and limit checks and always gets a button. Otherwise a
        // level lock takes priority over the built-complete text, and either one replaces the
        // button.
        if (IsKeep == false)
        {
            if (isMaxBuild == true || IsLowLevel == true)
            {
                if (IsLowLevel == true)
                    this.txtCondition.text = Localize.GetValueFormat("TXT_FORMAT_NEEDLEVEL", cfgBuild.open_lv);
                else
                    this.txtCondition.text = Localize.GetValue("TXT_BUILD_COMPLETE");

                UIHelper.SetActive(txtCondition, true);
                imgConditionBG.gameObject.SetActive(true);
                UIHelper.SetActive(imgButton, false);
            }
            else
            {
                SetButton();
            }
        }
        else
        {
            SetButton();
        }

        SetBG();
        SetBuildingThumbnail();
        // Restores the description face saved in the info object for this item.
        ShowDescription(m_Info.isShowDescription);
    }

    #endregion SetData
    ////////////////////////////////////////////////////////////////////////////////////

    #region ClickEvent
    ////////////////////////////////////////////////////////////////////////////////////
    [Header("[Default]")]
    public uTools.uTweenScale tweenScale;
    public Image imgBG;
    public GameObject goNewIcon;

    [Header("[Information]")]
    public GameObject goInfomation;
    public GameObject goWaterType;
    public GameObject goButtonDes;
    public Text txtName;
    public Text txtCount;
    public Text txtReputation;
    public Text txtCondition;
    public Text txtTime;
    public Text txtButton;
    public Image imgThumbnail;
    public SkeletonGraphic skeletonGraphic;
    public Image imgButton;
    public Image imgButtonIcon;
    public Image imgConditionBG;

    [Header("[Description]")]
    public GameObject goDescription;
    public Text txtDes;

    public void OnButton()
    {
        MapTile tile;
        BuildingInfo info;
        // A stored building reuses its saved info, moved to the center tile. Otherwise maxed,
        // level-locked or expired items do nothing, except that a maxed item pans the camera to
        // the existing building.
        if (IsKeep)
        {
            tile = SingletoneObject<MapManager>.Instance.CenterTile;
            info = keepBuildingInfo;
            info.px = tile.X;
            info.py = tile.Y;
        }
        else
        {
            if (isMaxBuild == true || IsLowLevel == true || PriodEnd == true)
            {
                if (isMaxBuild)
                {
                    MapBuilding building = SingletoneObject<BuildingController>.Instance.GetMapBuilding(cfgBuild.no_re);
                    if (null != building)
                    {
                        SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(building);
                    }
                }
                return;
            }

            tile = SingletoneObject<MapManager>.Instance.CenterTile;
            info = new BuildingInfo(cfgBuild, tile.X, tile.Y);
        }

        // During a tutorial the building is placed at a fixed tile and the step ends.
        if (TutorialManager.IsPlaying)
        {
            tile = SingletoneObject<MapManager>.Instance.GetTile(19, 35);
            SingletoneObject<TutorialManager>.Instance.EndSequence();
            info.px = tile.X;
            info.py = tile.Y;
        }

        // The new building becomes the map's selection in edit mode, the camera moves to its tile,
        // and the shop closes before the edit window opens in shop mode.
        SingletoneObject<MapManager>.Instance.SelectBuilding = SingletoneObject<BuildingController>.Instance.CreateBuilding(info);
        SingletoneObject<MapManager>.Instance.SelectBuilding.ActivateEdit();
        SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(tile);

        SingletoneObject<UIManager>.Instance.Hide<UIConstruction>();
        UIEditBuilding ed = SingletoneObject<UIManager>.Instance.Show<UIEditBuilding>();
        ed.isShop = true;
    }

    /// <summary>
    /// Flips the row: the tween squashes x to 0 in 0.15s, then swaps to the description at the
    /// midpoint and scales back. The finish handler clears itself so it runs only once.
    /// </summary>
    public void OnButtonDescription()
    {
        tweenScale.from = Vector3.one;
        tweenScale.to = new Vector3(0, 1.05f, 1);
        tweenScale.duration = 0.15f;
        tweenScale.easeType = uTools.EaseType.linear;
        tweenScale.AddFinishedEvent(() =>
        {
            ShowDescription(true);

            tweenScale.ClearFinishedEvent();
            tweenScale.from = new Vector3(0, 1.05f, 1);
            tweenScale.to = Vector3.one;
            tweenScale.duration = 0.15f;
            tweenScale.enabled = true;
        });
        tweenScale.enabled = true;
        
        
    }

    /// <summary>
    /// Same flip as OnButtonDescription, but it swaps back to the information face.
    /// </summary>
    public void OnTouchDescription()
    {
        tweenScale.from = Vector3.one;
        tweenScale.to = new Vector3(0, 1.05f, 1);
        tweenScale.duration = 0.15f;
        tweenScale.easeType = uTools.EaseType.linear;
        tweenScale.AddFinishedEvent(() =>
        {
            ShowDescription(false);

            tweenScale.ClearFinishedEvent();
            tweenScale.from = new Vector3(0, 1.05f, 1);
            tweenScale.to = Vector3.one;
            tweenScale.duration = 0.15f;
            tweenScale.enabled = true;
        });
        tweenScale.enabled = true;
        
    }

    /// <summary>
    /// Raycasts on the background are turned off while the description shows and back on when it
    /// hides. The flag is saved so recycled rows keep the face.
    /// </summary>
    void ShowDescription(bool value)
    {
        if (value)
        {
            goInfomation.SetActive(false);
            this.txtDes.text = cfgBuild.LocalizeDes;
            goDescription.SetActive(true);
            imgBG.raycastTarget = false;
            m_Info.isShowDescription = true;
        }
        else
        {
            goInfomation.SetActive(true);
            goDescription.SetActive(false);
            imgBG.raycastTarget = true;
            m_Info.isShowDescription = false;
        }
    }
    ////////////////////////////////////////////////////////////////////////////////////
    #endregion ClickEvent
    ////////////////////////////////////////////////////////////////////////////////////
}
