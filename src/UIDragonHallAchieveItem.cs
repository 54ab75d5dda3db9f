using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement row in the hall scroller. stat 0 means in progress, 1 means the reward for the
/// current rank is claimable, and 2 means every rank is done.
/// </summary>
public class UIDragonHallAchieveItem : MonoBehaviour, IReuseableScrollerElement
{
    private const string ATLAS_DRAGON_HALL = "UI/Depth2/DragonHall";

    /// <summary>
    /// Tier count. arrRank must hold at least this many images.
    /// </summary>
    const int MAX_RANK = 4;

    ERewardType eType;

    #region About Inspecter
    [Header("[Left]")]
    public Image imgIcon;               // 아이콘
    public Text txtTitle;               // 타이틀
    public Text txtDes;                 // 설명
    public UIProgressbar progressBar;   // 진행도

    [Header("[Right]")]
    public RectTransform rtReward;          // 보상 영역
    public Text txtCashReward;              // 보상 재화
    public Text txtCoinReward;              // 보상 재화
    public Text txtExpReward;               // 보상 재화
    public Text txtComplete;                //  완료 텍스트
    public GameObject goButtonReward;       //  보상 받기 버튼
    public GameObject goRank;               // 랭크 표시
    public Image[] arrRank;                 // 랭크
    public Image imgNoti;                   // 보상획득 표시 UI

    [Header("[Additional]")]
    public uTools.uTweenPosition tpAdditionalReward;   // 추가보상 Tween
    public Image imgAdditionalReward;           // 보상
    public Image imgAdditionalRewardBG;         // 보상 뒷판
    public GameObject goIconAdditionalReward;   // 추가보상 아이콘

    #endregion

    #region Variable
    AchieveItemInfo achieveItemInfo;         // 서버 통신 하는 데이터
    CfgAchievements cfgAchievements;         // 서버 통신 하는 데이터의 CFG

    RectTransform scrollRectTransform;          // ReuseableScroller의 Content의 RectTransform

    public RectTransform rectTransform;         // 자신의 RectTransform
    public Vector3 vecScrollTop;
    public Vector3 vecScrollBottom;
    public Vector3 vecTop;
    public Vector3 vecBottom;
    public Vector3 vecConvert;
    #endregion

    #region Override
    public void OnSetting(object obj)
    {
        achieveItemInfo = (AchieveItemInfo)obj;
        cfgAchievements = CfgAchievements.Get(achieveItemInfo.acNo, achieveItemInfo.rank);

        // Assumes the row sits two levels below the scroller's RectTransform.
        scrollRectTransform = transform.parent.parent.GetComponent<RectTransform>();
        vecScrollTop = new Vector3(0f, scrollRectTransform.sizeDelta.y * 0.5f);
        vecScrollBottom = vecScrollTop * -1;

        imgIcon.sprite = ResourceManager.Instance.LoadSpriteInAtlas(ATLAS_DRAGON_HALL, string.Format("icon_achieve_{0}", achieveItemInfo.acNo));
        txtTitle.text = Localize.GetValue(achieveItemInfo.TitieKey);
        // The description is filled with the target count of the current rank.
        txtDes.text = Localize.GetValueFormat(achieveItemInfo.DesKey, cfgAchievements.count);

        int cnt = achieveItemInfo.cnt;
        // 누적업적이면
        if (cfgAchievements.type == 1)
        {
            // Cumulative achievements keep cnt as a running total across ranks, so the totals of
            // earlier ranks are subtracted. For example, if ranks up to 2 total 30 and cnt is 42
            // at rank 3, the bar shows 12.
            int prevCount = CfgAchievements.TotalCount(achieveItemInfo.acNo, achieveItemInfo.rank - 1);
            cnt = achieveItemInfo.cnt - prevCount;
        }

        // Clamped to 0..count so the bar never under- or overflows.
        if (cnt < 0)
        {
            cnt = 0;
        }
        else if (cnt > cfgAchievements.count)
        {
            cnt = cfgAchievements.count;
        }

        progressBar.setValue(cnt, cfgAchievements.count, 0, true);

        // Rewards stay listed until stat 2. While claimable, the rank stars give way to the reward
        // button.
        SetReward(achieveItemInfo.stat < 2);
        SetRank(achieveItemInfo.stat != 1);
        goButtonReward.SetActive(achieveItemInfo.stat == 1);

        UIHelper.SetActive(imgNoti, achieveItemInfo.stat == 1);

        Sprite sprite = null;
        // reward_item_type must be an exact ERewardType name, or Enum.Parse throws.
        eType = (ERewardType)System.Enum.Parse(typeof(ERewardType), cfgAchievements.reward_item_type);
        if (eType == ERewardType.NONE || achieveItemInfo.stat == 2)
        {
            UIHelper.SetActive(imgAdditionalReward, false);
            // The background slides left when there is no extra reward image to sit beside.
            imgAdditionalRewardBG.rectTransform.anchoredPosition = new Vector2(-2, 0);
            goIconAdditionalReward.SetActive(false);
        }
        else
        {
            switch (eType)
            {
                case ERewardType.B:
                    sprite = GameHelper.GetBuildingThumbnailSprite(cfgAchievements.reward_item_no);
                    break;
                case ERewardType.D:
                    sprite = GameHelper.GetDragon2DImage(cfgAchievements.reward_item_no);
                    break;
                case ERewardType.I:
                case ERewardType.M:
                    sprite = GameHelper.GetItemSprite(cfgAchievements.reward_item_no);
                    break;
            }
            imgAdditionalReward.sprite = sprite;

            UIHelper.SetActive(imgAdditionalReward, true);
            imgAdditionalRewardBG.rectTransform.anchoredPosition = new Vector2(84, 0);
            goIconAdditionalReward.SetActive(true);
        }
    }

    void SetReward(bool value)
    {
        if (value == true)
        {
            if (cfgAchievements.reward_exp > 0)
            {
                txtExpReward.text = cfgAchievements.reward_exp.ToString();
                UIHelper.SetActive(txtExpReward, true);
            }
            else
            {
                UIHelper.SetActive(txtExpReward, false);
            }

            if (cfgAchievements.reward_coin > 0)
            {
                txtCoinReward.text = cfgAchievements.reward_coin.ToString();
                UIHelper.SetActive(txtCoinReward, true);
            }
            else
            {
                UIHelper.SetActive(txtCoinReward, false);
            }

            if (cfgAchievements.reward_cash > 0)
            {
                txtCashReward.text = cfgAchievements.reward_cash.ToString();
                UIHelper.SetActive(txtCashReward, true);
            }
            else
            {
                UIHelper.SetActive(txtCashReward, false);
            }
        }

        UIHelper.SetActive(txtComplete, !value);
        UIHelper.SetActive(rtReward, value);
    }

    void SetRank(bool value)
    {
        // 완료가 안된 상태
        if (value == true)
        {
            #region Rank
            Image imgRank = null;
            string sprName = null;
            // Stars 1 to 3 light for ranks already passed, and star 4 lights only at stat 2. For
            // example, rank 3 lights stars 1 and 2.
            for (var i = 1; i <= MAX_RANK; i++)
            {
                imgRank = arrRank[i - 1];

                if (i < MAX_RANK)
                {
                    sprName = i < achieveItemInfo.rank ? "icon_achievestar_on" : "icon_achievebigstar_off";
                }
                else
                {
                    sprName = achieveItemInfo.stat == 2 ? "icon_achievebigstar_on" : "icon_achievebigstar_off";
                }

                imgRank.sprite = ResourceManager.Instance.LoadSpriteInAtlas(ATLAS_DRAGON_HALL, sprName);
            }
            #endregion
        }

        goRank.SetActive(value);
    }

    #endregion

    #region ButtonClickEvent
    /// <summary>
    /// Grants the rewards on the client and advances the row right after calling
    /// Operation.AchieveReward.
    /// </summary>
    public void OnButtonReward()
    {
        // An item reward that the storage can't hold is not claimed: the row waits.
        if (eType == ERewardType.I && !UserManager.Instance.CheckPosibleAddItem(cfgAchievements.reward_item_cnt))
        {
            UIManager.Instance.Show<UIStorageFull>();
            return;
        }

        Operation.AchieveReward(achieveItemInfo.acNo);
        SocialManager.Instance.GoogleAchieve(achieveItemInfo.acNo, achieveItemInfo.rank);

        SoundManager.Play(ESoundEffect.ACHIEVEMENT_COMPLETE);

        Vector3 v3Pos = UIHelper.GetTouchMapPosToUIPos();
        UserManager.Instance.IncreaseCash( cfgAchievements.reward_cash, v3Pos );
        UserManager.Instance.IncreaseExp( cfgAchievements.reward_exp, v3Pos );
        UserManager.Instance.IncreaseCoin( cfgAchievements.reward_coin, v3Pos );

        // 추가 보상이 또 있으면
        if (eType != ERewardType.NONE)
        {
            switch (eType)
            {
                case ERewardType.B:
                    break;
                case ERewardType.D:
                    break;
                case ERewardType.I:
                    // If AddItem fails, the extra reward stays shown and UIStorageFull opens.
                    if( UserManager.Instance.AddItem( cfgAchievements.reward_item_no, cfgAchievements.reward_item_cnt, false, imgAdditionalReward.transform.position ) )
                    {
                        UIHelper.SetActive(imgAdditionalReward, false);
                        goIconAdditionalReward.SetActive(false);
                    }
                    else
                    {
                        UIManager.Instance.Show<UIStorageFull>();
                    }
                    break;
                case ERewardType.M:
                    switch ((EMoneyType)cfgAchievements.reward_item_no)
                    {
                        case EMoneyType.Cash:
                            UserManager.Instance.IncreaseCash(cfgAchievements.reward_item_cnt, imgAdditionalReward.transform.position);
                            break;
                        case EMoneyType.Coin:
                            UserManager.Instance.IncreaseCoin(cfgAchievements.reward_item_cnt, imgAdditionalReward.transform.position);
                            break;
                        case EMoneyType.SCoin:
                            UserManager.USER.sCoin += cfgAchievements.reward_item_cnt;
                            break;
                        case EMoneyType.Ticket:
                            UserManager.Instance.IncreaseTicket(cfgAchievements.reward_item_cnt, imgAdditionalReward.transform.position);
                            break;
                    }

                    UIHelper.SetActive(imgAdditionalReward, false);
                    goIconAdditionalReward.SetActive(false);
                    break;
            }
        }

        // 다음 단계 수치로 변경
        if (achieveItemInfo.rank < MAX_RANK)
        {
            cfgAchievements = CfgAchievements.Get(achieveItemInfo.acNo, (achieveItemInfo.rank + 1));
            int cnt = achieveItemInfo.cnt;
            achieveItemInfo = new AchieveItemInfo(cfgAchievements);
            achieveItemInfo.cnt = cnt;
        }

        // 완료 여부 확인
        int count = 0;
        // 누적 업적일 경우
        if ( cfgAchievements.type == 1 )
        {
            // Cumulative targets use the total through this rank, to match cnt being a running
            // total.
            count = CfgAchievements.TotalCount(achieveItemInfo.acNo, achieveItemInfo.rank);
        }
        else
        {
            count = cfgAchievements.count;
        }

        // 완료
        if (achieveItemInfo.cnt >= count)
        {
            // Becomes claimable again at once if the carried count already meets the next target,
            // so tiers can be claimed back to back. At the last rank it is finished.
            if (achieveItemInfo.rank < MAX_RANK)
            {
                achieveItemInfo.stat = 1;
            }
            else
            {
                achieveItemInfo.stat = 2;
            }
        }
        else
        {
            achieveItemInfo.stat = 0;
        }

        // 유저 데이터 갱신
        if (UserManager.USER.ResAchieve.achieve != null)
        for (int i = 0; i < UserManager.USER.ResAchieve.achieve.Count; i++)
        {
            // The user entry is replaced by acNo, because the new info object is not the one held
            // in the user list.
            if (UserManager.USER.ResAchieve.achieve[i].acNo == achieveItemInfo.acNo)
            {
                UserManager.USER.ResAchieve.achieve[i] = achieveItemInfo;
                break;
            }
        }

        // Redraws this row with the new info.
        OnSetting(achieveItemInfo);

        // Lets listening screens such as the hall re-sort and refresh their notifications.
        MessageManager.NotifyObservers("UPDATE_UI");
    }
    #endregion
}
