/*
 * Runs game-wide per-frame work. In the GAME scene, once server progress time reaches the stored
 * daily reset mark, it moves the mark a day ahead and resets bank, attendance and event state.
 * Each frame it spreads the registered Spine skeletons' Update calls over several frames and calls
 * LateUpdate on all of them. Visiting a village runs as a chain: MoveVillage registers for web
 * responses, OnWebResponse stores and counts each reply, and a full count fades out into
 * StartDraw. Counted draw-complete messages then lead to MoveVlillage, which switches user views,
 * moves the camera and fades in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using LitJson;
using BansheeGz.BGSpline.Components;
using Spine.Unity;
using UnityCustomDebug;

public class GameManager : SingletoneObject<GameManager>, IWebResponseHandler
{
    /// <summary>
    /// Unix epoch in UTC; ChagneServer subtracts it from a date to get seconds since the epoch.
    /// </summary>
    readonly DateTime UtcZero = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    readonly DateTime DateZero = new DateTime(1970, 1, 1, 0, 0, 0); // 1. 1. 1970, 12:00 A.M

    #region 데일리 이벤트 - 00시를 기준으로 UTC0 적용
    /// <summary>
    ///   형식(GameManager.initializationTime) : UTC0
    ///   설정(초기화 해야하는 UTC 타임|GameManager.initializationTime) > 접속(현재 진행된 UTC 타임|WebManager.ServerTimeForPregress)
    /// </summary>
    private double initializationTime;
    #endregion

    #region 배경 재질 효과
    /// <summary>
    /// Skeletons whose Update and LateUpdate are called from this manager; SkeletonAnimationUpdate
    /// decides which of them get Update in a given frame.
    /// </summary>
    private List<SkeletonAnimation> ltSkeletonAnimation = new List<SkeletonAnimation>();
    /// <summary>
    /// Number of frames in one update cycle: each skeleton's Update runs once per this many frames.
    /// It is also used as a divisor, so it has to be at least 1. Awake loads it from DevicePrefs
    /// with a default of 3.
    /// </summary>
    int skeletonAnimationQuality;
    public int SkeletonAnimationQuality
    {
        get { return skeletonAnimationQuality; }
        set
        {
            // An unchanged value returns early, so prefs are not rewritten and no timeScale
            // changes. When the value drops, the slot counter is reset so it cannot stay past the
            // end of the shorter cycle.
            if (skeletonAnimationQuality == value)
                return;

            // Quality 값이 낮아진 경우
            if (SkeletonAnimationQuality > value)
                QualityCheckCount = 0;

            // Each skeleton's Update runs once every Quality frames, so every timeScale is
            // rescaled by new/old Quality to stay proportional to that gap.
            for (int i = 0; i < ltSkeletonAnimation.Count; i++)
            {
                // The equal case maps old Quality straight to the new one (going from 3 to 2, a
                // timeScale of 3 becomes 2). Any other timeScale gets the same ratio, e.g. 1.5 / 3
                // * 2 = 1.
                if (ltSkeletonAnimation[i].timeScale == skeletonAnimationQuality)
                    ltSkeletonAnimation[i].timeScale = value;
                else
                    ltSkeletonAnimation[i].timeScale = (ltSkeletonAnimation[i].timeScale / skeletonAnimationQuality) * value;
            }

            // Stored only after the rescale, because the loop above still needs the old value;
            // then persisted per device.
            skeletonAnimationQuality = value;
            DevicePrefs.SetInt(EDevicePrefs.ANIMATION_QUALITY, value);
        }
    }
    
    /// <summary>
    /// Scratch values for SkeletonAnimationUpdate: skeletons per slot, leftover count, and the
    /// start and end index of the slot being updated.
    /// </summary>
    int iMultiple = 0;
    int iMultipleRemainder = 0;
    int iStartValue = 0;
    int iEndValue = 0;
    /// <summary>
    /// Slot of the cycle that updates in the current frame, kept between 0 and Quality - 1.
    /// </summary>
    int QualityCheckCount = 0;
    #endregion

    #region 마을방문
    private int moveVillageUser = -1; //방문한 유저 번호 -1일때는 유효하지 않음 
    int checkResponseData = 0;        //서버 통신 데이터 확인 
    int checkDraw = 0;                //드로잉 확인 

    //실제 이동을 위해 데이터 요청 받은(방문했는지 확인) 유저 번호 
    public bool WatingForResponseData
    { get { return (moveVillageUser >= 0); } }

    //이벤트 제한 초과수 및 나가기 이벤트 제한 초과수
    int MaxPublicEvent = 5;
    /// <summary>
    /// Public-building events left in the current visit. CheckPublicEvent spends one,
    /// ExitPublicBuilding gives one back up to MaxPublicEvent, and Init and MoveVlillage refill it
    /// to 5.
    /// </summary>
    int CurrentPublicEvent = 5;

    #endregion

    int serverInfoTime;

    public override void Awake()
    {
        base.Awake();
        // The field is set directly rather than through the setter, so at startup no timeScale is
        // rescaled and the prefs are not written back.
        skeletonAnimationQuality = DevicePrefs.GetInt(EDevicePrefs.ANIMATION_QUALITY, 3);
    }

    void Update()
    {
        #region 데일리 이벤트 확인 - 00시 체크
        // Fires only in the GAME scene and not while UserManager.IsVisitingFriendVillage is set,
        // so the reset waits until that clears. The mark moves one day per firing, so if several
        // days have passed the check fires again on the following frames.
        if (
            SingletoneObject<HSceneManager>.Instance.IsCurrentScene(ESceneName.GAME) &&
            WebManager.ServerTimeForPregress >= initializationTime &&
            false == UserManager.IsVisitingFriendVillage
            )
        {
            // 초기화 완료 시간 업데이트
            DateTime date = CommonHelper.ConvertFromUnixTimestamp(initializationTime);
            date = date.AddDays(1);
            initializationTime = CommonHelper.ConvertToUnixTimestamp(date);
            // Publishes the new mark so WebManager holds the same next-reset time.
            WebManager.CONNECTED_SERVER_INITIALIZE_TIME = initializationTime;

            // Runs the resets in order: bank count, then attendance, then event states.
            CheckBankData();
            CheckDailyEventData();
            CheckEventData();
        }
        #endregion

        // Skeleton updates run every frame, whether or not the reset fired.
        SkeletonAnimationUpdate();
    }

    void LateUpdate()
    {
        SkeletonAnimationLateUpdate();
    }

    #region 서버 점검에 대한 날짜 변경으로.
    /// <summary>
    /// Sets the daily reset mark from server info. A today of 0 falls back to the start of the
    /// current UTC day in Unix seconds, and in that case WebManager is not updated. Any other value
    /// is taken as the mark directly and published to WebManager.
    /// </summary>
    public void ChagneServer(ServerInfo serverInfo)
    {
        int tdy = serverInfo.today;
        if (tdy == 0)
        {
            DateTime date = DateTime.UtcNow;
            // new DateTime(year, month, day) drops the time of day, so any moment of a day yields
            // that day's 00:00 UTC before the epoch is subtracted.
            var ts = new DateTime(date.Year, date.Month, date.Day) - UtcZero;
            initializationTime = ts.TotalSeconds;
            return;
        }
        else
        {
            // 초기화 완료 시간 업데이트
            WebManager.CONNECTED_SERVER_INITIALIZE_TIME = initializationTime = tdy;
        }
    }
    #endregion

    #region SkeletonAnimation Update / LateUpdate
    /// <summary>
    /// Splits the list into Quality slots and updates one slot per frame. With 7 skeletons and
    /// Quality 3 there are 2 per slot with a remainder of 1: the frames update indices 0-1, then
    /// 2-3, then 4-6, because the last slot takes the remainder. The counter then wraps to 0.
    /// </summary>
    void SkeletonAnimationUpdate()
    {
        if (ltSkeletonAnimation.Count > 0)
        {            
            // Recomputed every frame so that additions and removals since the last frame are
            // picked up.
            iMultiple = ltSkeletonAnimation.Count / SkeletonAnimationQuality;
            iMultipleRemainder = ltSkeletonAnimation.Count % SkeletonAnimationQuality;
            if (iMultiple > 0)
            {
                iStartValue = iMultiple * QualityCheckCount;
                iEndValue = iMultiple * (QualityCheckCount + 1);
                if (QualityCheckCount + 1 >= SkeletonAnimationQuality && iMultipleRemainder > 0)
                {
                    iEndValue += iMultipleRemainder;
                }

                for (int i = iStartValue; i < iEndValue; i++)
                {
                    if (i < 0 || i > ltSkeletonAnimation.Count - 1)
                    {
                        HDebug.SLogError("루프 i가 ltSkeletonAnimation 리스트의 인덱스 배열을 넘어간다");
                        continue;
                    }
                    ltSkeletonAnimation[i].Update();
                }

                QualityCheckCount++;
                if (QualityCheckCount >= SkeletonAnimationQuality)
                {
                    QualityCheckCount = 0;
                }
            }
            else
            {
                // With fewer animations than Quality, the counter still cycles over Quality frames
                // and advances at most one animation per frame, so each advances once every
                // Quality frames. Frames whose slot has no animation advance none.
                if (QualityCheckCount < 0 || QualityCheckCount > SkeletonAnimationQuality - 1)
                {
                    // An out-of-range counter is logged and reset to 0, and no skeleton updates
                    // this frame.
                    HDebug.SLogError("QualityCheckCount가 ltSkeletonAnimation 리스트의 인덱스 배열을 넘어간다");
                    QualityCheckCount = 0;
                    return;
                }

                if (QualityCheckCount < ltSkeletonAnimation.Count)
                    ltSkeletonAnimation[QualityCheckCount].Update();
                QualityCheckCount++;
                if (QualityCheckCount >= SkeletonAnimationQuality)
                {
                    QualityCheckCount = 0;
                }
            }
        }        
    }

    /// <summary>
    /// Unlike Update, LateUpdate is called on every skeleton in every frame.
    /// </summary>
    void SkeletonAnimationLateUpdate()
    {
        if (ltSkeletonAnimation.Count > 0)
        {
            for (int i = 0; i < ltSkeletonAnimation.Count; i++)
            {
                ltSkeletonAnimation[i].LateUpdate();
            }
        }
    }
    #endregion

    #region SkeletonAnimation List 처리
    /// <summary>
    /// Duplicates are ignored, so each skeleton sits in exactly one slot. The slot sizes are
    /// recomputed for the new count.
    /// </summary>
    public void AddSkeletonAnimation(SkeletonAnimation skeletonAnimation)
    {
        if (ltSkeletonAnimation == null)
            ltSkeletonAnimation = new List<SkeletonAnimation>();

        if (false == ltSkeletonAnimation.Contains(skeletonAnimation))
            ltSkeletonAnimation.Add(skeletonAnimation);

        iMultiple = ltSkeletonAnimation.Count / SkeletonAnimationQuality;
        iMultipleRemainder = ltSkeletonAnimation.Count % SkeletonAnimationQuality;
    }

    /// <summary>
    /// Returns early on an empty list. Removing an unknown skeleton changes nothing but still
    /// recomputes the slot sizes.
    /// </summary>
    public void RemoveSkeletonAnimation(SkeletonAnimation skeletonAnimation)
    {
        if (ltSkeletonAnimation == null || ltSkeletonAnimation.Count == 0)
            return;

        if (ltSkeletonAnimation.Contains(skeletonAnimation))
            ltSkeletonAnimation.Remove(skeletonAnimation);

        iMultiple = ltSkeletonAnimation.Count / SkeletonAnimationQuality;
        iMultipleRemainder = ltSkeletonAnimation.Count % SkeletonAnimationQuality;
    }
    #endregion

    /// <summary>
    /// HSceneManager calls this before loading any scene other than GAME. It drops all registered
    /// skeletons and refills the public-event allowance.
    /// </summary>
    public void Init()
    {
        ltSkeletonAnimation.Clear();
        CurrentPublicEvent = 5;
    }

    #region 건물 에디트 모드 On/Off 변경 
    /// <summary>
    /// Forwards edit mode to the five object controllers in a fixed order; DeactivateEditMode
    /// mirrors it for the same five.
    /// </summary>
    public void ActivateEditMode()
    {
        SingletoneObject<AnimalController>.Instance.ActivateEditMode();
        SingletoneObject<BuildingController>.Instance.ActivateEditMode();
        SingletoneObject<DragonController>.Instance.ActivateEditMode();
        SingletoneObject<NpcController>.Instance.ActivateEditMode();
        SingletoneObject<MonsterController>.Instance.ActivateEditMode();
    }

    public void DeactivateEditMode()
    {
        SingletoneObject<AnimalController>.Instance.DeactivateEditMode();
        SingletoneObject<BuildingController>.Instance.DeactivateEditMode();
        SingletoneObject<DragonController>.Instance.DeactivateEditMode();
        SingletoneObject<NpcController>.Instance.DeactivateEditMode();
        SingletoneObject<MonsterController>.Instance.DeactivateEditMode();
    }
    #endregion



    //마을 방문하기
    public void MoveVillage(int uNo)
    {
        // Both counters restart, so counts left from an earlier visit do not carry into this one.
        checkResponseData = 0;
        checkDraw = 0;
        RequestUserData(uNo);
    }

    //유저 데이터 요청 
    private void RequestUserData(int uNo)
    {
        //유저 요청번호에 저장 
        moveVillageUser = uNo;

        //유저 데이터 통신 
        WebManager.AddListenerWebResponse(this);
        //해당 번호가 자기자신일때 
        if (UserManager.USER.uNo == moveVillageUser)
        {
            //체력 부화소및 발전소만 받아온다 
            Operation.Hatch(0, uNo);
            // Three requests are sent in this branch, and CheckResponseData waits for exactly
            // three counted replies when the number is the player's own.
            Operation.Airfield(uNo);
            Operation.Building(uNo);
        }
        else
        {
            //유저 정보 
            Operation.UserInfo(uNo);
            //유저 맵 데이터 
            Operation.MapData(uNo);
            //건물
            Operation.Building(uNo);
            //드래곤
            Operation.Dragon(uNo, 1);
            //동물
            Operation.Animal(uNo);               //우정 몬스터 추가
            // Eight requests in all are sent in this branch, which matches the count of eight that
            // CheckResponseData waits for.
            Operation.Hatch(0, uNo);             //체력 부화소
            Operation.Airfield(uNo);             //발전소
            Operation.Bank(uNo);                 //농장
        }
    }

    /// <summary>
    /// Counts replies that OnWebResponse accepted, not distinct kinds, so a repeated reply counts
    /// twice. Reaching 3 (own number) or 8 (other user) unregisters from WebManager and fades out
    /// over 0.5 s into StartDraw. If a reply never arrives, or arrives with a SubKey other than 1,
    /// the count stops short and drawing never starts.
    /// </summary>
    private void CheckResponseData()
    {
        //내부 이동일때 
        if (UserManager.USER.uNo == moveVillageUser)
        {
            //확인 수가 3과 같다면 3종류 다 확인 된것이니 
            if (3 == ++checkResponseData)
            {
                //통신 데이터 제거 
                WebManager.RemoveListenerWebResponse(this);

                //화면 fadeout -> 드로잉 
                SingletoneObject<UIManager>.Instance.FadeOut(StartDraw, 0.5f);
            }
        }
        else
        {
            //확인 수가 8과 같다면 8종류 다 확인 된것이니 
            if (8 == ++checkResponseData)
            {
                //통신 데이터 제거 
                WebManager.RemoveListenerWebResponse(this);

                //화면 fadeout -> 드로잉 
                SingletoneObject<UIManager>.Instance.FadeOut(StartDraw, 0.5f);
            }
        }
    }

    //드로잉 
    private void StartDraw()
    {
        //드로잉 확인 수 초기화 
        checkDraw = 0;

        //MapManager가 보낸 메세지 받기 (필요한 메세지 수만큼 추가해주기)
        MessageManager.AddObserver("MAP_CREATE_COMPLETE", "CheckDrawComplete", gameObject);
        // Five observers, one per completion message, are all routed to CheckDrawComplete. They
        // are registered before any Draw call, so a message sent while a Draw call is still
        // running is already observed.
        MessageManager.AddObserver("MAP_DRAW_BUILDING_COMPLETE", "CheckDrawComplete", gameObject);
        MessageManager.AddObserver("MAP_DRAW_DRAGON_COMPLETE", "CheckDrawComplete", gameObject);
        MessageManager.AddObserver("MAP_DRAW_ANIMAL_COMPLETE", "CheckDrawComplete", gameObject);
        MessageManager.AddObserver("MAP_DRAW_NPC_COMPLETE", "CheckDrawComplete", gameObject);

        //로딩 할 유저 데이터 확인 
        UserBase userData = null;
        // The own number selects the local user; any other number selects OTHER_USER, which the
        // replies filled. moveVillageUser is cleared after this choice and before drawing, so
        // WatingForResponseData is false while the draws run.
        if (UserManager.USER.uNo == moveVillageUser)
        {
            userData = UserManager.USER;
        }
        else
        {
            userData = UserManager.OTHER_USER;
        }

        //데이터 초기화 (확인 전에 초기화 처리해야된다) 
        moveVillageUser = -1;

        //드로잉 처리 
        //맵
        SingletoneObject<MapManager>.Instance.DrawMap(userData);

        //건물
        SingletoneObject<MapManager>.Instance.DrawBuildings(userData);

        //드래곤
        SingletoneObject<MapManager>.Instance.DrawDragons(userData);

        //동물
        SingletoneObject<MapManager>.Instance.DrawAnimal(userData);

        //NPC
        SingletoneObject<MapManager>.Instance.DrawNpc(userData);

        //몬스터
        SingletoneObject<MonsterController>.Instance.StartInitData();
    }

    //드로잉 처리 
    private void CheckDrawComplete()
    {
        // Counts messages, not message types. The figure five matches the five observers
        // registered in StartDraw; MonsterController.StartInitData is not part of the count.
        if (5 == ++checkDraw) // 필요한 메세지 수로 변경
        {
            MoveVlillage();
        }
    }

    #region 마을 이동
    /// <summary>
    /// Removes every observer this gameObject holds, then shows the visited user's objects or the
    /// player's own according to UserManager.IsVisitingFriendVillage. It then moves the map camera
    /// to the dragon summon building's standard tile, hides all UI, fades in over 0.5 s and refills
    /// the event allowance.
    /// </summary>
    private void MoveVlillage()
    {
        //메세지 제거 
        MessageManager.RemoveObserver(gameObject);

        if (UserManager.IsVisitingFriendVillage)
        {
            SingletoneObject<UserManager>.Instance.RefreshOtherUserUI();
            SingletoneObject<UserManager>.Instance.goUser.SetActive(false);
            SingletoneObject<UserManager>.Instance.goOtherUser.SetActive(true);

            SingletoneObject<UIManager>.Instance.HideAllMapUI();
        }
        else
        {
            SingletoneObject<UserManager>.Instance.RefreshUserUI();

            SingletoneObject<UserManager>.Instance.goUser.SetActive(true);
            SingletoneObject<UserManager>.Instance.goOtherUser.SetActive(false);
        }

        //오프셋 이동 
        SingletoneObject<MapManager>.Instance.mapCamera.ForceMove(SingletoneObject<BuildingController>.Instance.mapDragonSummon.StandardTile);
        //UI 화면 끄기  
        SingletoneObject<UIManager>.Instance.HideAll();

        //화면 밝게 하기 
        SingletoneObject<UIManager>.Instance.FadeIn(null, 0.5f);

        //이벤트 기본 제한을 설정 하기 위함.
        CurrentPublicEvent = 5;
    }
    #endregion


    //마을방문 CurrentPublicEvent 초기화에 대한 처리
    public void ExitPublicBuilding()
    {
        // Gives one event back, capped at MaxPublicEvent: from 5 it stays 5, and from 2 it becomes
        // 3.
        if (CurrentPublicEvent + 1 <= MaxPublicEvent)
        {
            CurrentPublicEvent += 1;
        }
    }

    /// <summary>
    /// Spends one event if any remain. Starting from 5, five calls return true and the sixth
    /// returns false until ExitPublicBuilding or a refill adds one.
    /// </summary>
    public bool CheckPublicEvent(MapBuilding targetBuilding)
    {
        if (CurrentPublicEvent > 0)
        {
            CurrentPublicEvent -= 1;
            return true;
        }
        else
        {
            return false;
        }
    }

    #region 서버 응답
    /// <summary>
    /// Handles only these eight opcodes, and only replies with SubKey 1; any other reply is ignored
    /// and not counted. Each case stores its data on USER when the requested number is the player's
    /// own, otherwise on OTHER_USER, and then counts the reply.
    /// </summary>
    public void OnWebResponse(long apiKey, WebResponseAPI api)
    {
        switch (api.OpCode)
        {
            #region Battle
            case EOpCode.UserBase:
                if (1 == api.SubKey)
                {
                    if (moveVillageUser == UserManager.USER.uNo)
                    {
                        SingletoneObject<UserManager>.Instance.SetUserBase(api.Data);
                    }
                    else
                    {
                        // OTHER_USER has to be set first, because the clover check right after
                        // reads its uNo. A positive CheckFriendClover result turns the building
                        // clover flag on; zero or less turns it off.
                        SingletoneObject<UserManager>.Instance.SetOtherUserBase(api.Data);

                        //클로버 체크 (친구 목록에서 친구 마을을 갈때 클로버 체크를 한다 
                        if (UserManager.USER.CheckFriendClover(UserManager.OTHER_USER.uNo) > 0)
                        {
                            SingletoneObject<BuildingController>.Instance.SetBuildingClover = true;
                        }
                        else
                        {
                            SingletoneObject<BuildingController>.Instance.SetBuildingClover = false;
                        }
                    }

                    CheckResponseData();
                }
                break;
            case EOpCode.Map:
                if (1 == api.SubKey)
                {
                    if (moveVillageUser == UserManager.USER.uNo)
                    {
                        UserManager.USER.SetMapData(api.Data);
                    }
                    else
                    {
                        UserManager.OTHER_USER.SetMapData(api.Data);
                    }
                    CheckResponseData();
                }
                break;
            case EOpCode.Building:
                if (1 == api.SubKey)
                {
                    if (moveVillageUser == UserManager.USER.uNo)
                    {                        
                        UserManager.USER.SetBuilding(api.Data);
                    }
                    else
                    {
                        UserManager.OTHER_USER.SetBuilding(api.Data);
                    }
                   
                    CheckResponseData();
                }
                break;
            case EOpCode.Dragon:
                if (1 == api.SubKey)
                {
                    if (moveVillageUser == UserManager.USER.uNo)
                    {
                        UserManager.USER.SetDragon(api.Data);
                    }
                    else
                    {
                        UserManager.OTHER_USER.SetDragon(api.Data);
                    }
                 
                    CheckResponseData();
                }
                break;
            case EOpCode.Animal:
                if (1 == api.SubKey)
                {
                    if (moveVillageUser == UserManager.USER.uNo)
                    {
                        UserManager.USER.SetAnimal(api.Data);
                    }
                    else
                    {
                        UserManager.OTHER_USER.SetAnimal(api.Data);
                    }
                   
                    CheckResponseData();
                }
                break;
            case EOpCode.Airfield:
                if (1 == api.SubKey)
                {
                    if (moveVillageUser == UserManager.USER.uNo)
                    {
                        UserManager.USER.SetAirfield(api.Data);
                    }
                    else
                    {
                        UserManager.OTHER_USER.SetAirfield(api.Data);
                    }
                    
                    CheckResponseData();
                }
                break;
            case EOpCode.Hatch:
                if (1 == api.SubKey)
                {
                    if (moveVillageUser == UserManager.USER.uNo)
                    {
                        UserManager.USER.SetHatch(api.Data);
                    }
                    else
                    {
                        UserManager.OTHER_USER.SetHatch(api.Data);
                    }
                    
                    CheckResponseData();
                }
                break;
            case EOpCode.Bank:
                if (1 == api.SubKey)
                {
                    if (moveVillageUser == UserManager.USER.uNo)
                    {
                        UserManager.USER.SetBank(api.Data);
                    }
                    else
                    {
                        UserManager.OTHER_USER.SetBank(api.Data);
                    }

                    CheckResponseData();
                }
                break;
                #endregion
        }
    }
    #endregion

    //이벤트 초기화 
    private void CheckEventData()
    {
        // CheckEventInfoList runs first, then the stat of every non-null entry is set to 0, and
        // MakeEventItemInfo rebuilds item info from the reset list.
        UserManager.USER.m_Event.CheckEventInfoList();
        foreach (EventInfo info in UserManager.USER.m_Event.event_data)
        {
            if (null == info)
                continue;

            if (0 != info.stat) //0이 아닐시
                info.stat = 0; // 0으로 초기화(보상 받기 전까지 진행중 상태)
        }

        SingletoneObject<UserManager>.Instance.MakeEventItemInfo();
    }

    #region 세컨드 출석 이벤트 
    /// <summary>
    /// Does nothing when ResDaily is null. Day only moves when stat is nonzero, and stat is then
    /// cleared. With 7 configured entries for ResDaily.no, day 3 becomes 4, while day 7 or more
    /// wraps to 1. With stat 0 the day stays as it is. The attendance UI opens only if no other UI
    /// is open, and firstLucky is reset to 0.
    /// </summary>
    private void CheckDailyEventData()
    {
        if (null != UserManager.USER.ResDaily)
        {
            //출석 쿠폰이 모두 보상되었나? 
            if (UserManager.USER.ResDaily.day < CfgDaily.getNoList(UserManager.USER.ResDaily.no).Count)
            {
                //출석 2차에서 보상받을 것이 있나 확인 
                if (UserManager.USER.ResDaily.stat != 0)
                {
                    UserManager.USER.ResDaily.day++;
                    UserManager.USER.ResDaily.stat = 0;
                }
            }
            else //출석 2차에서 모두 보상받았다! 
            {
                //출석 2차에서 보상받을 것이 있나 확인 
                if (UserManager.USER.ResDaily.stat != 0)
                {
                    UserManager.USER.ResDaily.day = 1;          //까먹을 까바.. 하루차이가 나는 것 자동으로 1일 처리함!
                    UserManager.USER.ResDaily.stat = 0;
                }
            }

            if (!SingletoneObject<UIManager>.Instance.IsOpeningUI)
            {
                var attendanceUi = SingletoneObject<UIManager>.Instance.Show<UIAttendance>(null, null);
                attendanceUi.SetData(null);
            }

            UserManager.USER.firstLucky = 0;
        }
    } 
    #endregion

    #region 농장 - 중력 몬스터
    //정보를 받아오는 것은 이 시간 시작처리 합니다!

    //보상이 자동으로 들어오는 농장 시간이 되었을 때
    /// <summary>
    /// 은행 보상이 자동으로 들어오게 한다 
    /// </summary>
    private void CheckBankData()
    {
        // Clears g_cnt, then asks BuildingController to refresh the item map buildings.
        UserManager.USER.bankInfo.g_cnt =0;
        SingletoneObject<BuildingController>.Instance.RefreshItemMapBuilding();
    } 
    #endregion
}
