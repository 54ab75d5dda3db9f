/*
 * Shows one day slot of an event reward calendar and lets the player claim it. UIEventEight calls
 * SetInfo for each configured day. SetInfo uses the slot's Index, the current day and the claim
 * status to mark the slot as past, claimable or neither, then previews the first reward entry.
 * OnButtonClick works only on a claimable slot: it marks the slot finished and passes the claim to
 * UIEventEight.GetReward.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Facebook.Unity;
using System;

public class EventEightItem : MonoBehaviour
{
    public UIEventEight m_UIEventEight;

    /// <summary>
    /// Compared against the one-based current day: any Index below it shows the finished
    /// background.
    /// </summary>
    public int Index;
    public Text txtTitle;
    public Image imgFinishBG;
    public Image imgSelectBG;

    [Header("[INFORMATION]")]
    public GameObject goItemBG;
    public Image imgItem;
    public Text txtItemCount;
    
    public GameObject goDragonBG;
    public Image imgRarity;
    public SkeletonGraphic spineDragon;
    public Image imgStand;
    

    private CfgEventCross m_cfgEventCross;
    private int m_iNowDay;
    /// <summary>
    /// Claim status for the current day; 1 means today's reward was already taken.
    /// </summary>
    private int m_iStat;
    

    public void SetInfo(CfgEventCross _cfgInfo, int _iNowDay, int _iStat)
    {
        m_cfgEventCross = _cfgInfo;
        // The incoming day is zero-based, and adding one lets it match the config's day numbers.
        // Example: _iNowDay 2 gives 3, so Index 0, 1 and 2 show as finished, and the slot whose
        // config day is 3 is highlighted unless _iStat is 1.
        m_iNowDay = _iNowDay + 1;
        m_iStat = _iStat;

        bool bFinish = Index < m_iNowDay;
        bool bGetReward = m_iStat == 1;
        bool bBtnEnable = m_cfgEventCross.day == m_iNowDay;

        imgFinishBG.enabled = bFinish;
        imgSelectBG.enabled = bBtnEnable;
        // A claimed day loses its highlight, so OnButtonClick will refuse it.
        if(bBtnEnable && bGetReward)
        {
            imgSelectBG.enabled = false;
        }
        
        // Both preview panels are hidden first, so an empty type or a type with no preview leaves
        // the slot blank.
        CheckAllItemInfoObejct(false);
        CheckItemType();
    }

    public void OnButtonClick()
    {
        // The two background flags double as claim state, and setting them before GetReward makes
        // a second tap return here.
        if(imgFinishBG.enabled == true)
            return;

        if(imgSelectBG.enabled == false)
            return;

        imgFinishBG.enabled = true;
        imgSelectBG.enabled = false;

        if(m_UIEventEight == null)
        {
            m_UIEventEight = SingletoneObject<UIManager>.Instance.GetUI<UIEventEight>();
        }

        m_UIEventEight.GetReward();
    }

    void CheckItemType()
    {
        if (string.IsNullOrEmpty(m_cfgEventCross.rewardInfos[0].type))
        {
            return;
        }

        // Enum.Parse throws if the string names no ERewardType member.
        switch ((ERewardType)Enum.Parse(typeof(ERewardType), m_cfgEventCross.rewardInfos[0].type))
        {
            case ERewardType.A:                                 //에너지
                break;

            case ERewardType.B:                                        //루비
                break;

            case ERewardType.C:                                 //골드
                break;

            case ERewardType.D:                                 //드래곤
                CfgDragonSkin cfgInfoDragon = CfgDragonSkin.Get(m_cfgEventCross.rewardInfos[0].no);
                
                if(cfgInfoDragon != null)
                {
                    if(goDragonBG == null)
                        return;

                    goDragonBG.SetActive(true);

                    spineDragon.skeletonDataAsset = GameHelper.GetDragonSpine(cfgInfoDragon.dragon_no);
                    spineDragon.initialSkinName = cfgInfoDragon.SkinName;
                    // Initialize(true) rebuilds the skeleton so the new asset and skin apply
                    // before the looping cheer animation starts.
                    spineDragon.Initialize(true);
                    spineDragon.PlayAnimation("cheer_f", true, true);
                    imgRarity.sprite = GameHelper.GetDragonRaritySprite(cfgInfoDragon.rarity, false);
                    // The sprite name comes from the rarity, e.g. rarity 3 loads stand_3.
                    imgStand.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas ("UI/Depth2/DragonManagement", string.Format ("stand_{0}", cfgInfoDragon.rarity));
               }
                break;

            case ERewardType.G:									////임시아이템2
                break;

            case ERewardType.E:									//확률드랍아이템	//강화재료
            case ERewardType.I:									//강화재료
            case ERewardType.M:									//펫눈알
                Sprite imgSprite = GameHelper.GetItemSprite(m_cfgEventCross.rewardInfos[0].no);

                if(imgSprite != null)
                {
                    if(goItemBG == null)
                        return;

                    goItemBG.SetActive(true);

                    imgItem.sprite = imgSprite;
                    txtItemCount.text = m_cfgEventCross.rewardInfos[0].cnt.ToString();
                }
                break;

            case ERewardType.P:									//펫
                break;

            case ERewardType.EG:									//알
                break;

            case ERewardType.S:									//스킬
                break;
        }
    }

    protected void CheckAllItemInfoObejct(bool bShow)
    {
        if(goDragonBG != null) goDragonBG.SetActive(bShow);
        if(goItemBG != null) goItemBG.SetActive(bShow);
    }
}
