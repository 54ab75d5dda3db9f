/*
 * Sets up one dock slot tab from its ship record by choosing a button state, a lock overlay and
 * texts, then keeps a sailing countdown running. SettingBtn picks the state. In a friend's
 * village, only slots that ask for help open. Otherwise an empty slot is either level-gated or
 * buyable, and a filled slot is sailing, complete, ready or waiting for items. Update ticks only
 * while the slot is sailing and hands back to the owning UIDock once the return time passes.
 * ClickTab reads the lock flag and the state that SettingBtn stores, so SettingBtn must run before
 * any click.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UIDockTabBtn : MonoBehaviour
{
    // 에디터 세팅 필수!!
    public UIDock m_UIDock;

    //에디터 
    public int SlotIndex;
    public GameObject      goLock;             // 잠금처리
    public GameObject      goLockIcon;         // 잠금 아이콘
    /// <summary>
    /// The loop in SettingBtn activates only the entry whose index equals (int)NowBtnState, so this
    /// array must be ordered to match the enum.
    /// </summary>
    public GameObject[]    BtnState;           // 0:열리지않음 1:추가하기 2:출항할 배 선택 3:출항 4:귀환
    public UnityEngine.UI.Text OpenLevel;      // 열기 요건 레벨
    public Text            SailingTime;        // 출항 남은 시간
    public GameObject      AddLock;            // 추가하기 버튼 잠금
    public GameObject      Select;             // 선택됐을때 보여줄 연출
    public Text            txtBuyPrice;        // 창고 칸 구매 가격
    public GameObject      goHelpIcon;         // 도움요청 아이콘

    //
    private EDockTabBtnState NowBtnState;
    private AirfieldShipInfo m_DockShipInfo;
    private bool isLock;        //잠금상태에서는 아예 클릭을 못하게

    public void SettingBtn(AirfieldShipInfo ShipInfo)
    {
        // The same config row supplies the opening level for the gate check and for the level
        // label shown in the OpenLevel case.
        CfgDockUpgrade mCfgDock = CfgDockUpgrade.Get(1, SlotIndex);
        OpenLevel.text = string.Empty;

        m_DockShipInfo = ShipInfo;
        isLock = false;

        AddLock.SetActive( false );
        goHelpIcon.SetActive( false );

        // 방문했을 때는 도움요청 아이콘 확인 후 버튼이 결정된다.
        if( UserManager.IsVisitingFriendVillage == true )
        {
            bool isExistHelpIcon = false;
            // A help icon counts only for a slot with stat 0 where at least one required item has
            // is_help above zero.
            if( m_DockShipInfo != null && m_DockShipInfo.stat == 0 )
            {
                for( int i = 0; i < m_DockShipInfo.nItem.Count; i++)
                {
                    bool isHelpIcon = m_DockShipInfo.nItem[i].is_help > 0;
                    if( isHelpIcon == true )
                    {
                        isExistHelpIcon = true;
                        break;
                    }
                }
            }

            if( isExistHelpIcon == true )
            {
                // 이미 출발했을 경우 도움요청 아이콘은 사라진다.
                if( m_DockShipInfo.et > WebManager.ServerTime || m_DockShipInfo.stat == 1 )
                    isExistHelpIcon = false;
            }
            
            // When visiting, the slot has only two outcomes: an open slot that accepts items, or a
            // locked level-gate look with the add lock hidden.
            if( isExistHelpIcon )
            {
                // 도움 요청 모든 슬롯은 빈 슬록을 출력
                goHelpIcon.SetActive( true );
                NowBtnState = EDockTabBtnState.InsertItem;
            }
            else
            {
                // 도움 요청 모든 슬롯 잠금
                isLock = true;
                AddLock.SetActive( false );
                NowBtnState = EDockTabBtnState.OpenLevel;
            }
        }
        // 스테이트 셋팅
        else if(m_DockShipInfo == null)
        {
            NowBtnState = EDockTabBtnState.OpenLevel;

            // An empty slot below the required level stays in OpenLevel, so it shows the lock and
            // the "Lv" label with the config's level.
            if(UserManager.USER.lv >= mCfgDock.open_lv)
            {
                //히스토리 상 이전 슬롯을 개방하지 않았으면 잠금
                isLock = SlotIndex - 1 != UserManager.USER.airfieldInfo.Count;
                if( isLock ) AddLock.SetActive( true );

                NowBtnState = EDockTabBtnState.Add;
                if (txtBuyPrice != null)
                {
                    CfgDockUpgrade dockUpgradeCfg = CfgDockUpgrade.Get(1, SlotIndex);
                    if (dockUpgradeCfg != null)
                    {
                        txtBuyPrice.text = CommonHelper.GetThousandCommaText(dockUpgradeCfg.price);
                    }
                }
            }
        }
        else if(m_DockShipInfo.et > WebManager.ServerTime)
            NowBtnState = EDockTabBtnState.Sailing;
        else if(m_DockShipInfo.stat == 1)
            NowBtnState = EDockTabBtnState.Complete;
        else
        {
            NowBtnState = EDockTabBtnState.Ready;

            //재료 체크
            for(int i = 0; i < m_DockShipInfo.nItem.Count; ++i)
            {
                // Entries with no 0 are skipped. Any other entry that the user owns fewer of than
                // its cnt switches the slot to InsertItem.
                if(m_DockShipInfo.nItem[i].no > 0 && UserManager.Instance.GetItemCount(m_DockShipInfo.nItem[i].no) < m_DockShipInfo.nItem[i].cnt)
                {
                    NowBtnState = EDockTabBtnState.InsertItem;
                    break;
                }
            }
        }

        //버튼 세팅
        for (var i = 0; i < BtnState.Length; ++i)
            BtnState[i].SetActive(i == (int)NowBtnState);

        //잠금
        goLock.SetActive(false);

        switch (NowBtnState)
        {
            // In a friend's village the lock overlay still shows, but the lock icon and the level
            // text stay hidden.
            case EDockTabBtnState.OpenLevel:
                goLock.SetActive(true);
                goLockIcon.SetActive( UserManager.IsVisitingFriendVillage == false );
                UIHelper.SetActive(OpenLevel, UserManager.IsVisitingFriendVillage == false);
                OpenLevel.text = string.Format("Lv{0}", mCfgDock.open_lv);
                break;

            default:
                goLock.SetActive(false);
                goLockIcon.SetActive( false );
                UIHelper.SetActive(OpenLevel, false);
                break;
        }
        
    }

    void Update()
    {
        if (NowBtnState != EDockTabBtnState.Sailing)
            return;

        // Once the return time is reached, the owning dock refreshes its tabs, and this button
        // draws no countdown for that frame.
        if(m_DockShipInfo.et <= WebManager.ServerTime)
        {
            m_UIDock.UpdateTabBtn();
            return;
        }

        // sec is the seconds left until et, formatted as two-digit hours, minutes and seconds.
        var sec = m_DockShipInfo.et - WebManager.ServerTime;

        SailingTime.text = CommonHelper.ConvertTimeToClock("{0:00}:{1:00}:{2:00}", sec);
    }

    public void ClickTab(int index)
    {
        // Locked tabs ignore clicks without a sound, while level-gated tabs play the refusal
        // sound.
        if (isLock)
            return;

        if(NowBtnState == EDockTabBtnState.OpenLevel)
        {
            SoundManager.Play(ESoundEffect.AIRPORT_AIRDRAGON_CANNOT);
            return;
        }

        SoundManager.Play(ESoundEffect.AIRPORT_AIRDRAGON_SELECT);

        // The dock is looked up through UIManager here, not through the m_UIDock field.
        UIDock mScript = UIManager.Instance.GetUI<UIDock>();
        mScript.SetTabIndex(index);

        UIManager.Instance.CheckHideChildUI();
    }
}
