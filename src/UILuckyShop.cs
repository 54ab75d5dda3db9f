/*
 * Runs the lucky shop screen: it shows the clover balance and cost, picks the free or paid open
 * button, and plays the box-opening sequence. Both open buttons call Operation.GachaLuckyHouse.
 * LuckyBoxOpen takes a result and starts coOpenEff, which animates, shows UIGachaResult, invokes
 * the callback and resets the screen through SetInfo. HideState and isOpen are shared by Hide and
 * CloseClick, so the screen cannot close while an opening plays or a paid open is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

using Spine.Unity;

[UIAttribute(Type = typeof(UILuckyShop)
            , UniqueID = "UILuckyShop"
            , UseDim = false
            , IsMovable = true
			, PrefabPath = "Depth2/UILuckyShop/UILuckyShop")]
public class UILuckyShop : UIObjectBehaviour
{
    public SkeletonGraphic m_BoxSpine;
    public GameObject goBtnFreeOpen;
    public GameObject goBtnOpen;
    public Text txtHaveClover;
    public Text txtNeedClover;
    public uTools.uTweenAlpha WhiteEff;
    public bool isNewDragon = false;
    int GachaClover;
    int HaveClover;

    GachaItemInfo m_ResultInfo;
    bool isFreeLoad = false;
    bool HideState = false;
    bool isOpen = false;

    /// <summary>
    /// The first enable only sets the flag and skips the refresh; every later enable hides the
    /// flash and refreshes.
    /// </summary>
    void OnEnable()
    {
        if (!isFreeLoad)
        {
            isFreeLoad = true;
            return;
        }
        UIHelper.SetActive(WhiteEff, false);
        SetInfo();
    }

    public void SetInfo()
    {
        isOpen = false;
        HideState = true;
        // With 7 clovers, MaxClover 20 and CloverGacha 5, the texts read "7/20" and "X5".
        var maxClover = CfgSettingValue.GetInt32("MaxClover");
        GachaClover = CfgSettingValue.GetInt32("CloverGacha");
        HaveClover = (int)UserManager.USER.clover;
        txtHaveClover.text = string.Format("{0}/{1}", HaveClover, maxClover);
        txtNeedClover.text = string.Format("X{0}", GachaClover);

        m_BoxSpine.PlayAnimation("wait");

        // Each button shows only when firstLucky equals its enum value; if firstLucky matches
        // neither, both stay hidden.
        goBtnFreeOpen.SetActive(UserManager.USER.firstLucky == (int)LuckyShopGacha.Free);
        goBtnOpen.SetActive(UserManager.USER.firstLucky == (int)LuckyShopGacha.Normal);
    }

    public void LuckyBoxOpen(GachaItemInfo info, UnityAction AddItemCallBack = null)
    {
        m_ResultInfo = info;
        StartCoroutine(coOpenEff(AddItemCallBack));
    }

    IEnumerator coOpenEff(UnityAction CallBack)
    {
        // Resets the flash overlay to opaque white and disabled so its alpha tween starts over;
        // clearing HideState blocks closing until SetInfo runs again.
        UIHelper.SetActive(WhiteEff, false);
        WhiteEff.enabled = false;
        WhiteEff.GetComponent<Image>().color = Color.white;
        HideState = false;
        m_BoxSpine.PlayAnimation("open");

        // The open animation gets half a second, then the white flash plays for another half
        // second before the reward appears.
        yield return new WaitForSeconds(0.5f);

        UIHelper.SetActive(WhiteEff, true);
        WhiteEff.enabled = true;

        yield return new WaitForSeconds(0.5f);

        if (m_ResultInfo.type == "D")
        {
            var cfgSkin = CfgDragonSkin.Get(m_ResultInfo.no);
            var cfgDragon = CfgDragon.Get(cfgSkin.dragon_no);
            var _isVaildDragon = SingletoneObject<DragonController>.Instance.IsVaildSkin(cfgSkin.dragon_no, m_ResultInfo.no);
            // A skin already owned, unless isNewDragon is set, is shown as spirits: type "S",
            // number set to the dragon's attribute and count set from the skin rarity. The type
            // goes back to "D" after the result popup is shown.
            if(_isVaildDragon && !isNewDragon)
            {
                m_ResultInfo.type = "S";
                m_ResultInfo.no = cfgDragon.attribute;
                m_ResultInfo.cnt = CfgRarity.GetSpiritCount(cfgSkin.rarity);
                List<GachaItemInfo> RewardList = new List<GachaItemInfo>();
                RewardList.Add(m_ResultInfo);
                UIGachaResult.Show(Localize.GetValue("TXT_ALARM"), RewardList);
                m_ResultInfo.type = "D";
                if (CallBack != null)
                    CallBack();
                SetInfo();
                yield break;
            }
        }

        List<GachaItemInfo> lstReward = new List<GachaItemInfo>();
        lstReward.Add(m_ResultInfo);
        UIGachaResult.Show(Localize.GetValue("TXT_ALARM"), lstReward);
        if (CallBack != null)
            CallBack();
        SetInfo();
        yield return null;
    }

    public void OnButtonFreeOpen()
    {
        // The free open switches firstLucky to Normal before the request, so the next SetInfo
        // shows only the paid button.
        UserManager.USER.firstLucky = (int)LuckyShopGacha.Normal;
        Operation.GachaLuckyHouse();
    }

    public void OnButtonOpen()
    {
        // isOpen stops a second paid open while one is pending, and SetInfo clears it again. If
        // DecreaseClover reports false, only an alert is shown.
        if (isOpen) return;
        if (!SingletoneObject<UserManager>.Instance.DecreaseClover(GachaClover))
        {
            UIAlert.Show("TXT_ALARM", "MSG_CLOVERGACHA_NOT");
            return;
        }
        isOpen = true;
        Operation.GachaLuckyHouse();
    }

    public void OnButtonInfo()
    {
        SingletoneObject<UIManager>.Instance.Show<UIItemListInfoPopup>().SetInfo();
    }
    
    public override void Hide(UnityAction callback = null)
    {
        // Closing is ignored during the opening sequence or while a paid open is pending.
        if (!HideState || isOpen) return;
        base.Hide(callback);
    }

    public void CloseClick()
    {
        if (!HideState || isOpen) return;
        OnButtonClose();
    }
}
