/*
 * Drives the dock window, which shows each airship as a tab with three dragon attach slots, and
 * sends the selected ship out to sail. Init, OnEnable and RefreshDock fill the tab buttons from
 * the player's own airfield list, or from the other user's list while visiting a friend's village.
 * They then call Start, which applies SelectTabIndex through SetTabIndex and starts a coroutine
 * that waits for the building data before rebuilding the attached dragons. SelectTabIndex is the
 * shared state: a dragon with global slot bSlot belongs to tab bSlot / 3 and sits at attach point
 * bSlot % 3. Registering a dragon re-runs CheckBuildingDragon, SetBuff and the ship's
 * CheckStartState. Unregistering a dragon re-runs OnEnable, so the buffs, locks and sail button
 * follow the current slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[UI(Type = typeof(UIDock), UniqueID = "UIDock", PrefabPath = "Depth2/UIDock/UIDock", IsMovable = true)]
public class UIDock : UIObjectBehaviour
{
    /// <summary>
    /// Also used as the number of dragon slots per tab: a global slot number is divided by this
    /// value to get its tab and taken modulo it to get its attach point. For example, bSlot 4 maps
    /// to tab 1, point 1.
    /// </summary>
    const int MAX_SHIP_COUNT = 3; // 출격가능한 배의 최대 수

    public RectTransform rtDockMain; // UI 위치를 옮기기 위해...#_242_7

    public UIDragonPlacement DragonPlacement;       // 드래곤 Place
    public RectTransform DockBottom;                // 항구
    public RectTransform BgMask;                    // 마스크 배경 사이즈
    public RectTransform BG;                        // 실제 배경 사이즈
    public Image BgSprite;                          // 배경 이미지
    public GameObject[] Clouds;                     // 구름 이미지

    public GameObject[] LockDragonSlot; // 드래곤 출격슬롯 제한 락
    public GameObject NoneDragonLock;               // 드래곤이 없을때 출격슬롯 락

    public UIDockTabBtn[] TabBtns;                  // 드래곤에어쉽 탭
    /// <summary>
    /// Indexed by SelectTabIndex. SetTabIndex leaves only the selected ship's object active.
    /// </summary>
    public UIDockShip[] UIDockShips = new UIDockShip[MAX_SHIP_COUNT]; // 드래곤에어쉽과 버튼을 들고 있는 놈
    /// <summary>
    /// Indexed by bSlot % MAX_SHIP_COUNT. Their children are the dragon icons, which
    /// CheckBuildingDragon destroys and recreates.
    /// </summary>
    public RectTransform[] DragonAttachPoints;      // 드래곤이 붙는 포인트

    public UIButton btnStart;                       // 출항버튼

    public GameObject[] goBuff;                     // 버프 배경
    public Text[] txtBuff;                          // 버프들

    //타겟
    public GameObject goTarget;
    public Image TargetIcon;
    public Text txtTargetName;

    /// <summary>
    /// Picks the ship, the tab highlight and the slot range SelectTabIndex*3 to SelectTabIndex*3+2
    /// that every method works on.
    /// </summary>
    int SelectTabIndex; // 현재 선택한 탭의 Index


    /// <summary>
    /// Resets to tab 0. When visiting a friend, it instead opens on the first ship the friend has
    /// that is not at stat 1 and holds a requirement with is_help 1.
    /// </summary>
    public override void Init()
    {
        base.Init();
        SelectTabIndex = 0;

        if (UserManager.IsVisitingFriendVillage)
        {
            for (int i = 0; i < TabBtns.Length; i++)
            {
                if (i < UserManager.OTHER_USER.airfieldInfo.Count)
                {
                    // A ship at stat 1 is skipped, so its help requests never choose the opening
                    // tab.
                    if (UserManager.OTHER_USER.airfieldInfo[i].stat == 1)
                        continue;
                
                    bool ShowHelpMark = UserManager.OTHER_USER.airfieldInfo[i].nItem.FindIndex(d => d.is_help == 1) != -1;

                    if (ShowHelpMark)
                    {
                        // SelectTabIndex is still 0 at this point, so this picks i, and the break
                        // keeps the first match.
                        SelectTabIndex = SelectTabIndex == 0 && ShowHelpMark ? i : SelectTabIndex;
                        break;
                    }
                }
            }
        }
        
        Start();
    }

    public override void Hide(UnityAction callback = null)
    {
        // After hiding, the friend's dock building rechecks its help icon, and the selected ship's
        // flying dragon display is hidden.
        base.Hide(callback);

        if (UserManager.IsVisitingFriendVillage && MapBuilding != null)
        {
            ((MapDock)MapBuilding).CheckHelpIcon();
        }

        UIDockShips[SelectTabIndex].HideFlyDragonSpine();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Dragons dropped from the placement list are routed to RegistDragon.
        DragonPlacement.SetTouchEvent(RegistDragon);

        for (int i = 0; i < TabBtns.Length; i++)
        {
            if (UserManager.IsVisitingFriendVillage)
            {
                bool ShowHelpMark = false;
                if (i < UserManager.OTHER_USER.airfieldInfo.Count)
                {
                    ShowHelpMark = UserManager.OTHER_USER.airfieldInfo[i].nItem.FindIndex(d => d.is_help == 1) != -1;
                }

                // For a friend, a tab gets ship data only when that ship exists and carries a help
                // request; otherwise it is given null.
                TabBtns[i].SettingBtn(i + 1 > UserManager.OTHER_USER.airfieldInfo.Count || !ShowHelpMark ? null : UserManager.OTHER_USER.airfieldInfo[i]);
            }
            else
                TabBtns[i].SettingBtn(i + 1 > UserManager.USER.airfieldInfo.Count ? null : UserManager.USER.airfieldInfo[i]);
        }

        Start();
    }

    protected override void Start()
    {
        base.Start();

        // 건물 정보 세팅 (편의를 위해...)
        SetData(SingletoneObject<BuildingController>.Instance.mapAirport);

        // 탭 세팅 (비행기도 바뀜)
        SetTabIndex(SelectTabIndex);

        // 출격력 버프
        for (int i = 0; i < goBuff.Length; i++)
            goBuff[i].SetActive(false);

        // StartCoroutine needs an active object, so this step is skipped while the window is
        // inactive. Any earlier wait is stopped first, so only one coroutine rebuilds the dragons.
        if (gameObject.activeInHierarchy)
        {
            if (ieCheckBuildingDragonCoroutine != null)
            {
                StopCoroutine(ieCheckBuildingDragonCoroutine);
                ieCheckBuildingDragonCoroutine = null;
            }
            ieCheckBuildingDragonCoroutine = CheckBuildingDragonCoroutine();
            StartCoroutine(ieCheckBuildingDragonCoroutine);
        }
    }

    /// <summary>
    /// Holds the running wait coroutine so that Start can stop it before starting another.
    /// </summary>
    IEnumerator ieCheckBuildingDragonCoroutine;

    /// <summary>
    /// Polls once per frame until MapBuilding and BuildingInfo are set, then rebuilds the attached
    /// dragons once.
    /// </summary>
    IEnumerator CheckBuildingDragonCoroutine()
    {
        while (MapBuilding == null || BuildingInfo == null) yield return null;

        // 부착된 드래곤 세팅
        CheckBuildingDragon();
    }

    /// <summary>
    /// Counts registered dragons in the selected tab. On tab 1, only bSlot 3, 4 and 5 count,
    /// because each of them divided by 3 gives 1. Returns 0 when the controller gives no list.
    /// </summary>
    int GetRegistDragonCount()
    {
        List<DragonInfo> Dg = SingletoneObject<DragonController>.Instance.GetRegistDragons(BuildingInfo);
        if (null == Dg) return 0;

        if (null == Dg) return 0;
        int iCount = 0;
        for (int i = 0; i < Dg.Count; i++)
        {
            DragonInfo info = Dg[i];
            if (info.bSlot / MAX_SHIP_COUNT != SelectTabIndex)
                continue;

            iCount++;
        }

        return iCount;
    }
    // Dragon이 부착된 만큼 Dock-Spine을 보여줍니다.
    void CheckBuildingDragon()
    {
        // Returns early until the building is bound, which is why Start defers this call to a
        // coroutine.
        if (MapBuilding == null || BuildingInfo == null)
            return;

        DragonPlacement.SetData(false, UIDockShips[SelectTabIndex].GetShipDestAttribute());

        // Dock드래곤 보여주기
        for (int i = 0; i < DragonAttachPoints.Length; i++)
        {
            // Every attach point is cleared before rebuilding, so icons left over from another tab
            // disappear.
            if (DragonAttachPoints[i].childCount > 0)
            {
                for (int j = 0; j < DragonAttachPoints[i].childCount; j++)
                    DestroyObject(DragonAttachPoints[i].GetChild(j).gameObject);
            }
        }

        List<DragonInfo> Dg = SingletoneObject<DragonController>.Instance.GetRegistDragons(BuildingInfo);

        int iCount = 0;
        for (int i = 0; i < Dg.Count; i++)
        {
            DragonInfo info = Dg[i];
            if (info.bSlot / MAX_SHIP_COUNT != SelectTabIndex)
                continue;

            // Clicking an attached icon calls UnregistDragon for that dragon.
            UIDragonInfo UIDgInfo = new UIDragonInfo { info = Dg[i], OnButtonClick = UnregistDragon };

            // bSlot 5 on tab 1 goes to attach point 5 % 3 = 2.
            int iSlot = info.bSlot % MAX_SHIP_COUNT;
            UIDragon uiDg = UIDragon.Create(DragonAttachPoints[iSlot].gameObject);
            uiDg.OnSetting(UIDgInfo);
            uiDg.SetAttachMode(true); // 부착인지 출격용인지.
            iCount++;
        }

        // 선택 가능한지
        CheckLockSelectDragon(iCount);

        SetBuff();

        DragonSlotCheck();

        // 출항명령 관련 처리.
        UIDockShips[SelectTabIndex].CheckStartState();
    }

    #region U_I

    /// <summary>
    /// 선택한 Tab Index를 세팅함 (비행기스프라이트도 변경됨)
    /// </summary>
    public void SetTabIndex(int Index, string thumbnail = null)
    {
        // Changing the tab changes which slot range, ship and buffs every later call uses.
        SelectTabIndex = Index;

        for (int i = 0; i < TabBtns.Length; i++)
            TabBtns[i].Select.SetActive(i == Index);

        for (int i = 0; i < UIDockShips.Length; i++)
            UIDockShips[i].gameObject.SetActive(false);

        UIDockShips[SelectTabIndex].gameObject.SetActive(true);

        // If the user has no ship at this index, a fresh AirfieldShipInfo numbered Index+1 is
        // shown. For example, tab 2 with only two ships gets info number 3.
        AirfieldShipInfo info = null;
        if (UserManager.IsVisitingFriendVillage)
            info = SelectTabIndex + 1 > UserManager.OTHER_USER.airfieldInfo.Count ? new AirfieldShipInfo(SelectTabIndex+1) : UserManager.OTHER_USER.airfieldInfo[SelectTabIndex];
        else
            info = SelectTabIndex + 1 > UserManager.USER.airfieldInfo.Count ? new AirfieldShipInfo(SelectTabIndex+1) : UserManager.USER.airfieldInfo[SelectTabIndex];

        UIDockShips[SelectTabIndex].SetShip(info, true, thumbnail);
        
        // Rebuilds the icons, locks and buffs for the newly selected tab.
        CheckBuildingDragon();
    }

    /// <summary>
    /// 도크에 날라다니는 드래곤 체크
    /// </summary>
    public void DragonSlotCheck()
    {

    }

    #endregion

    #region DRAGON

    /// <summary>
    /// 드래곤 Place의 드래그 종료시 기능함
    /// </summary>
    void RegistDragon(DragonInfo dragonInfo)
    {
        // 출격이 가능한 슬롯을 찾음
        int iIdx = -1;

        // Scans the tab's three slot numbers in order; for tab 2 these are 6, 7 and 8. The scan
        // stops at the first empty slot and takes it. A dragon already found in a slot before that
        // point ends the call without registering.
        int iStart = SelectTabIndex * MAX_SHIP_COUNT;
        if (iStart < 0) iStart = 0;

        for (int i = iStart; i < (SelectTabIndex + 1) * MAX_SHIP_COUNT; i++)
        {
            if (SingletoneObject<DragonController>.Instance.GetRegistDragon(BuildingInfo.bIdx, i) != null && 
                SingletoneObject<DragonController>.Instance.GetRegistDragon(BuildingInfo.bIdx, i).dNo == dragonInfo.dNo)
                return;

            if (SingletoneObject<DragonController>.Instance.GetRegistDragon(BuildingInfo.bIdx, i) == null)
            { iIdx = i; break; }
        }

        // All three slots are occupied, so the drop does nothing.
        if (iIdx == -1) return;

        SoundManager.Play(ESoundEffect.DELIVERY_DRAGON_IN);

        SingletoneObject<DragonController>.Instance.RegistDragon(dragonInfo, MapBuilding, iIdx);

        // Refreshes the placement list filtered by the selected ship's destination attribute.
        DragonPlacement.RefreshDragonList(UIDockShips[SelectTabIndex].GetShipDestAttribute());
        CheckBuildingDragon();
        SetBuff();

        UIDockShips[SelectTabIndex].CheckStartState();
    }

    /// <summary>
    /// 드래곤 Place의 드래그 시작시 기능함
    /// </summary>
    void UnregistDragon(UIDragon uiDragon)
    {
        // Visitors cannot remove dragons. Owners can remove them only while the ship is at stat 0.
        if (UserManager.IsVisitingFriendVillage)
            return;

        if (UIDockShips[SelectTabIndex].shipInfo.stat != 0) return;

        if (null != uiDragon)
        {
            SoundManager.Play(ESoundEffect.DELIVERY_DRAGON_OUT);

            SingletoneObject<DragonController>.Instance.UnregistDragon(uiDragon.DragonInfo);

            DragonPlacement.RefreshDragonList(null);
            // OnEnable re-sets the tab buttons and, through Start, rebuilds the attach points,
            // buffs and locks.
            OnEnable();

            UIDockShips[SelectTabIndex].CheckStartState();
        }
    }

    /// <summary>
    /// Returns true when at least one registered dragon has bSlot in the range [tab*3, tab*3+3).
    /// The list returned by the controller is filtered in place.
    /// </summary>
    public bool SlotDragonCheck()
    {
        List<DragonInfo> lists = SingletoneObject<DragonController>.Instance.GetRegistDragons(BuildingInfo);

        if (null == lists || lists.Count == 0) return false;

        lists.RemoveAll(item => item.bSlot < SelectTabIndex * MAX_SHIP_COUNT || item.bSlot >= (SelectTabIndex + 1) * MAX_SHIP_COUNT);

        return null != lists && lists.Count > 0;
    }

    /// <summary>
    /// Among map dragons in the selected tab with dNo above 0, dragons that use flight are put into
    /// the flight-start state and hidden; the others are shown.
    /// </summary>
    public void SlotDragonView()
    {
        List<MapDragon> mapDragons = SingletoneObject<DragonController>.Instance.GetRegistMapDragon(BuildingInfo);

        mapDragons.RemoveAll(item => item.DragonInfo.bSlot < SelectTabIndex * MAX_SHIP_COUNT || item.DragonInfo.bSlot >= (SelectTabIndex + 1) * MAX_SHIP_COUNT);

        foreach (MapDragon mapDragon in mapDragons)
        {
            if (mapDragon.DragonInfo.dNo > 0)
            {
                if (mapDragon.DragonInfo.IsUseFlight)
                {
                    // 플라이트 드래곤
                    ChangeDragonState(mapDragon, global::MapDragon.DRAGON_FLIGHT_STATE.DRAGON_FLIGHT_START);
                    UIHelper.SetActive(mapDragon, false);
                }
                else
                {
                    // 일반 드래곤
                    UIHelper.SetActive(mapDragon, true);
                }
            }
        }
    }

    void ChangeDragonState(MapDragon mapDragon, MapDragon.DRAGON_FLIGHT_STATE EDragonFlightState)
    {
        // Sets both the main state to flight and the given flight sub-state.
        mapDragon.DRAGONSTATE = MapDragon.DRAGON_STATE.DRAGON_FLIGHT;
        mapDragon.DRAGONFLIGHTSTATE = EDragonFlightState;
    }

    #endregion

    #region ETC

    /// <summary>
    /// 출격탭을 업데이트 합니다.
    /// </summary>
    public void UpdateTabBtn()
    {
        // Unlike OnEnable and RefreshDock, a friend's tab here also requires the ship to be at
        // stat 0 before it shows that ship's data.
        for (int i = 0; i < TabBtns.Length; i++)
        {
            if (UserManager.IsVisitingFriendVillage)
            {
                bool ShowHelpMark = false;
                if (i < UserManager.OTHER_USER.airfieldInfo.Count && UserManager.OTHER_USER.airfieldInfo[i].stat == 0)
                {
                    ShowHelpMark = UserManager.OTHER_USER.airfieldInfo[i].nItem.FindIndex(d => d.is_help == 1) != -1;
                }

                TabBtns[i].SettingBtn(ShowHelpMark ? UserManager.OTHER_USER.airfieldInfo[i] : null);
            }
            else
                TabBtns[i].SettingBtn(i + 1 > UserManager.USER.airfieldInfo.Count ? null : UserManager.USER.airfieldInfo[i]);
        }
    }

    /// <summary>
    /// 드래곤 버프들 세팅
    /// </summary>
    public void SetBuff()
    {
        // Buffs depend on the selected ship's destination config. When there is none, all buff
        // panels are hidden.
        CfgDestination Dest = CfgDestination.Get(UIDockShips[SelectTabIndex].shipInfo.des);
        if (null == Dest)
        {

            for (int i = 0; i < goBuff.Length; i++)
                goBuff[i].SetActive(false);
        }
        else
        {
            int iCount = 0;
            float fMark = 0f;
            List<float> fTarget = new List<float>();

            DragonInfo info = null;

            List<DragonInfo> Dg = SingletoneObject<DragonController>.Instance.GetRegistDragons(BuildingInfo);
            if (null != Dg && Dg.Count > 0)
            {
                Dg.RemoveAll(item => item.bSlot < SelectTabIndex * MAX_SHIP_COUNT || item.bSlot >= (SelectTabIndex + 1) * MAX_SHIP_COUNT);
                for (int i = 0; i < Dg.Count; i++)
                {
                    info = Dg[i];
                    if (null == info) continue;

                    iCount++;

                    CfgDragon Dg_Info = CfgDragon.Get(info.dNo);
                    CfgDragonLv Dg_Lv = CfgDragonLv.Get(info.lv);
                    CfgRarity Rarity = CfgRarity.Get(info.Rarity);

                    // 드래곤의 속성으로 배의 캐시와 항해시간 증가
                    if (Dg_Info.attribute == Dest.attribute)
                    {
                        // Only dragons whose attribute matches the destination add to the treasure
                        // bonus, by level increase_get_treasure × rarity airfield_ratio. For
                        // example, 10 × 1.5 adds 15.
                        fMark += (Dg_Lv.increase_get_treasure * Rarity.airfield_ratio);
                    }
                    // The running total is rounded after every dragon, not once at the end.
                    fMark = Mathf.Round(fMark);
                    // Every dragon, matching or not, adds a rounded decrease_air_time ×
                    // airfield_ratio to the time reduction.
                    fTarget.Add(Mathf.Round(Dg_Lv.decrease_air_time * Rarity.airfield_ratio));
                }

                // No dragon is in this tab, so all panels are hidden.
                if (iCount == 0)
                {
                    for (int i = 0; i < goBuff.Length; i++)
                        goBuff[i].SetActive(false);

                    return;
                }

                float fTargetMark = 0;
                for (int i = 0; i < fTarget.Count; i++)
                {
                    fTargetMark += fTarget[i];
                }

                // 드래곤 효과가 없을때
                if (fMark == 0 && fTargetMark == 0)
                {
                    goBuff[0].SetActive(true);
                    goBuff[1].SetActive(false);
                    goBuff[2].SetActive(false);
                }
                else
                {
                    // Example: fMark 15 and fTargetMark 0 hide panel 0, show panel 2 with "+15%",
                    // and hide panel 1.
                    if (fMark > 0)
                    {
                        goBuff[0].SetActive(false);
                        goBuff[2].SetActive(true);
                        txtBuff[1].text = string.Format("+{0}%", fMark);

                        if (fTargetMark == 0)
                            goBuff[1].SetActive(false);
                    }

                    if (fTargetMark > 0)
                    {
                        goBuff[0].SetActive(false);
                        goBuff[1].SetActive(true);
                        txtBuff[0].text = string.Format("-{0}%", fTargetMark);

                        if (fMark == 0)
                            goBuff[2].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registers every attach point as a drop target for RegistDragon, refreshes the tabs as
    /// OnEnable does, then reruns Start.
    /// </summary>
    public void RefreshDock()
    {
        for (int i = 0; i < DragonAttachPoints.Length; i++)
            DragonPlacement.SetDragPoint(DragonAttachPoints[i], RegistDragon);

        for (int i = 0; i < TabBtns.Length; i++)
        {
            if (UserManager.IsVisitingFriendVillage)
            {
                bool ShowHelpMark = false;
                if (i < UserManager.OTHER_USER.airfieldInfo.Count)
                {
                    ShowHelpMark = UserManager.OTHER_USER.airfieldInfo[i].nItem.FindIndex(d => d.is_help == 1) != -1;
                }

                TabBtns[i].SettingBtn(i + 1 > UserManager.OTHER_USER.airfieldInfo.Count || !ShowHelpMark ? null : UserManager.OTHER_USER.airfieldInfo[i]);
            }
            else
                TabBtns[i].SettingBtn(i + 1 > UserManager.USER.airfieldInfo.Count ? null : UserManager.USER.airfieldInfo[i]);
        }

        this.Start();
    }

    /// <summary>
    /// Visitors cannot sail. If any requirement of the selected ship has is_help 1, the method sets
    /// the UI refresh flag and calls Operation.Airfield instead of sailing.
    /// </summary>
    public void OnButtonSail()
    {
        if (UserManager.IsVisitingFriendVillage)
        {
            return;
        }

        for (int i = 0; i < UIDockShips[SelectTabIndex].shipInfo.nItem.Count; i++)
        {
            if (UIDockShips[SelectTabIndex].shipInfo.nItem[i].is_help == 1)
            {
                SingletoneObject<UIManager>.Instance.isRefreshUI = true;
                Operation.Airfield();
                return;
            }
        }

        GoSail();
    }

    /// <summary>
    /// Sailing needs at least one dragon in the selected tab.
    /// </summary>
    public void GoSail()
    {
        List<DragonInfo> lists = SingletoneObject<DragonController>.Instance.GetRegistDragons(BuildingInfo);
        lists.RemoveAll(item => item.bSlot < SelectTabIndex * MAX_SHIP_COUNT || item.bSlot >= (SelectTabIndex + 1) * MAX_SHIP_COUNT);
        if (lists.Count == 0) return;

        Dictionary<int, int> dtLack = new Dictionary<int, int>();
        Dictionary<int, int> dtDoItem = new Dictionary<int, int>();

        // 아이템이 모자라는지 체크
        // 필요한 아이템 리스트
        Dictionary<int, int> dtRequireItem = new Dictionary<int, int>();

        for (int i = 0; i < UIDockShips[SelectTabIndex].shipInfo.nItem.Count; i++)
        {
            DockRequireInfo info = UIDockShips[SelectTabIndex].shipInfo.nItem[i];
            // Requirements with a negative item number or with is_help 2 are skipped here and in
            // the cost loop below.
            if (info.no < 0 || info.is_help == 2)
                continue;

            if (!dtRequireItem.ContainsKey(info.no))
                dtRequireItem.Add(info.no, 0);

            dtRequireItem[info.no] += info.cnt;
        }

        int iCash = 0;
        int iExp = 0;

        // 캐시로 교체될 아이템
        for (int i = 0; i < UIDockShips[SelectTabIndex].shipInfo.nItem.Count; i++)
        {
            DockRequireInfo info = UIDockShips[SelectTabIndex].shipInfo.nItem[i];
            if (info.no < 0 || info.is_help == 2)
                continue;

            CfgProduct pInfo = CfgProduct.Get(info.no);
            // Owned count minus what earlier entries of the same item already consume. For
            // example, owning 5 and needing 3 and then 4: the first entry uses 3; the second sees
            // 2, lacks 2, adds 2 × cash_price and uses 2.
            int itemCount = SingletoneObject<UserManager>.Instance.GetItemCount(info.no);

            if (dtDoItem.ContainsKey(info.no))
            {
                itemCount -= dtDoItem[info.no];
                if (itemCount <= 0)
                    itemCount = 0;
            }

            int rCount = itemCount - info.cnt;

            if (rCount < 0)
            {
                // The shortfall is priced at cash_price per missing item and recorded in dtLack.
                // Experience is counted for both missing and owned units.
                iCash += pInfo.cash_price * (rCount * -1);
                dtRequireItem[info.no] = 0;
                if (!dtLack.ContainsKey(info.no))
                    dtLack.Add(info.no, Mathf.Abs(rCount));
                else
                    dtLack[info.no] += Mathf.Abs(rCount);

                iExp += pInfo.exp * Mathf.Abs(rCount);
            }

            if (itemCount > 0)
            {
                int nCount = 0;
                if (info.cnt <= itemCount)
                    nCount = info.cnt;
                else
                    nCount = itemCount;

                iExp += pInfo.exp * nCount;

                if (dtDoItem.ContainsKey(info.no))
                {
                    dtDoItem[info.no] += nCount;
                }
                else
                    dtDoItem.Add(info.no,nCount);
            }
        }

        // When items are lacking, items are removed, experience is granted and the ship is
        // launched only after the lack-of-item popup calls back. That path also sets stat 1 before
        // StartSail.
        if (dtLack.Count > 0)
        {
            UILackOfItem.Show(dtLack, delegate()
            {
                foreach (KeyValuePair<int, int> item in dtDoItem)
                {
                    SingletoneObject<UserManager>.Instance.RemoveItem(item.Key, item.Value, false);
                }

                SingletoneObject<UserManager>.Instance.IncreaseExp(Mathf.CeilToInt(iExp), UIHelper.GetTouchMapPosToUIPos());

                ((MapDock)MapBuilding).isStayUI = true;
                UIDockShips[SelectTabIndex].shipInfo.stat = 1;
                UIDockShips[SelectTabIndex].StartSail(iCash);
            });
        }
        else
        {
            // With no shortage, iCash is 0, because cash is only added for lacking items.
            foreach (KeyValuePair<int, int> item in dtDoItem)
            {
                SingletoneObject<UserManager>.Instance.RemoveItem(item.Key, item.Value, false);
            }

            SingletoneObject<UserManager>.Instance.IncreaseExp(Mathf.CeilToInt(iExp), UIHelper.GetTouchMapPosToUIPos());


            ((MapDock)MapBuilding).isStayUI = true;
            UIDockShips[SelectTabIndex].StartSail(iCash);
        }
    }

    /// <summary>
    /// Uses the passed count, or recounts with GetRegistDragonCount when none is given.
    /// </summary>
    void CheckLockSelectDragon(int? _iDragonCount = null)
    {
        int iDragonCount = 0;
        if (_iDragonCount != null)
        {
            iDragonCount = _iDragonCount.Value;
        }
        else
        {
            iDragonCount = GetRegistDragonCount();
        }

        // On the player's own empty tab, the lock and the requirement box state follow whether the
        // ship is docked (stat 0). Otherwise both are turned off.
        if (iDragonCount <= 0 && !UserManager.IsVisitingFriendVillage)
        {
            bool bStat = UIDockShips[SelectTabIndex].shipInfo.stat == 0;
            NoneDragonLock.SetActive(bStat);
            UIDockShips[SelectTabIndex].SetRequireBoxCanvasGroup(bStat);
        }
        else
        {
            NoneDragonLock.SetActive(false);
            UIDockShips[SelectTabIndex].SetRequireBoxCanvasGroup(false);
        }
    }

    public void ViewDragonPlacement(bool st)
    {
        // Visiting a friend always uses the compact layout with the placement list hidden and
        // DockBottom's children hidden. Otherwise st switches between the expanded layout with the
        // placement list and the compact one.
        if (UserManager.IsVisitingFriendVillage) // 방문하기 UI Reset
        {
            // Main Position
            rtDockMain.anchoredPosition = new Vector2(110, 100); // 100

            // 드래곤 Placement
            UIHelper.SetActive(DragonPlacement, false);

            // 스폰 포인트
            DockBottom.localPosition = new Vector3(0, -194f, 0);  // -194
            for (int i = 0; i < DockBottom.transform.childCount; i++)
            {
                UIHelper.SetActive(DockBottom.transform.GetChild(i), false);
            }

            // 슬롯
            CheckLockSelectDragon();

            // 배경
            BgMask.sizeDelta = new Vector2(854, 264); // 264
            BG.sizeDelta = new Vector2(878, 350); // 350

            BgSprite.sprite = GameHelper.GetAtlasSprite("Depth2/Airport", "frame_airportbg2");
            BgSprite.SetNativeSize();
        }
        else
        {
            // Main Position
            rtDockMain.anchoredPosition = new Vector2(110, 167);

            // 드래곤 Placement
            UIHelper.SetActive(DragonPlacement, st && !(UserManager.OTHER_USER.uNo > 0));

            // 스폰 포인트
            DockBottom.localPosition = new Vector3(0, st ? -194 : -326, 0); // -194 // -326
            for (int i = 0; i < DockBottom.transform.childCount; i++)
            {
                UIHelper.SetActive(DockBottom.transform.GetChild(i), true);
            }

            // 슬롯
            CheckLockSelectDragon();

            // 배경
            BgMask.sizeDelta = new Vector2(854, st ? 264 : 385); // 264
            BG.sizeDelta = new Vector2(878, st ? 350 : 450);

            BgSprite.sprite = st ? GameHelper.GetAtlasSprite("Depth2/Airport", "frame_airportbg2") : GameHelper.GetAtlasSprite("Depth2/Airport", "frame_airportbg3");
            BgSprite.SetNativeSize();
        }

        // In both cases, clouds are shown only when st is false.
        for (int i = 0; i < Clouds.Length; i++)
        {
            Clouds[i].SetActive(!st);
        }
    }
    #endregion

    public void CashComplete()
    {
        // Passes the cash completion on to the selected ship.
        UIDockShips[SelectTabIndex].OnEndPort();
    }

    /// <summary>
    /// True if any requirement of the selected ship has a nonzero is_help.
    /// </summary>
    public bool getNowHelpState()
    {
        bool bTemp = false;
        for (int i = 0; i < UIDockShips[SelectTabIndex].shipInfo.nItem.Count; i++)
        {
            DockRequireInfo info = UIDockShips[SelectTabIndex].shipInfo.nItem[i];
            if (info.is_help != 0)
            {
                bTemp = true;
                break;
            }
        }
        return bTemp;
    }
    public void setHelp(int aNo, int bNo)
    {
    }

    public void GetTitem()
    {
        // Forwards to the selected ship.
        UIDockShips[SelectTabIndex].GetTitem();
    }
}
