/*
 * Drives a merchant NPC on the tile map through a per-frame state machine. It wanders between
 * neighbouring movable tiles and now and then plays a searching animation. Once the merchant's end
 * time (et) reaches the server time, it flies on an arc to the dragon summon position and waits
 * there with its egg. SetMerchant places the NPC and starts a one-second coroutine, and OnUpdate
 * does nothing until that coroutine sets bStartUpdate. After that, each OnUpdate either advances
 * the flight with FlyMove or runs TimeCheck and then CheckAnimationState. FindEgg sends a landed
 * NPC back onto the map, and it or OnObjectDisable releases the mapDragonSummon spot that
 * SetNpcStayPos reserved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using UnityCustomDebug;

public class MapNpc : MapMoveObject, IMapMoveObjectState
{
    /// <summary>
    /// 캐릭터의 상태
    /// </summary>
    public enum EMoveState
    {
        IDLE,
        SAUNTER,
        NO_PATH_IDLE,
        /// <summary>
        /// CheckAnimationState holds this state until StandardTile has no TargetBuilding, then
        /// returns to SAUNTER.
        /// </summary>
        STATE_CANCLE,
        MOVE_NORMAL,
        FIND_EGG,
        STAY_EGG,
        FLY_NPC,
        END,
    }

    [HeaderAttribute("[BehaviorObject]")]
    [SerializeField]
    private EMoveState eState;

    /// <summary>
    /// Seconds accumulated by RandomFindAni; reset to 0 at each 2-second roll.
    /// </summary>
    private float RndFindFrame = 0;
    /// <summary>
    /// Set once the expiry has been handled, either by starting the flight or by entering STAY_EGG
    /// directly, so TimeCheck calls FlyMoveStart at most once per egg; FindEgg clears it.
    /// </summary>
    private bool Stay = false;          // 드래곤의 알로 변할 상태
    public bool bStartUpdate = false;   // 즉시 stayEgg했을 경우 Find 상태값 체크함.
    private Vector3 FlyTargetPos;
    /// <summary>
    /// Reset to 0 by FlyMoveStart and grown each flight frame; the NPC sits on the target once it
    /// reaches 1.
    /// </summary>
    private float moveAmount;           // 슬러프 이동시 쓰는 변수

    public EMoveState State
    {
        get { return eState; }
        set { eState = value; }
    }

    public MerchantInfo merchantInfo { get; set; }
    public CfgMerchant m_CfgMerchant { get; set; }
    /// <summary>
    /// Straight-line distance to the flight target; it sets FlyMove's step size and landing test
    /// and the tutorial's 5-unit check in OnUpdate.
    /// </summary>
    public float LandingDistance { get { return Vector3.Distance(transform.position, FlyTargetPos); } }

    /// <summary>
    /// While true, OnUpdate returns immediately.
    /// </summary>
    private bool DisableState = false;    // 비활성 상태인가?
    /// <summary>
    /// While true, OnUpdate runs FlyMove instead of the wandering state machine; cleared on landing
    /// and by Init.
    /// </summary>
    public bool FlyMoveState = false;
    private MapUIEggMerchant mapUIEggMerchant = null;

    public override void Init()
    {
        base.Init();

        FlyMoveState = false;
    }

    protected override void OnObjectEnable()
    {
        base.OnObjectEnable();
       
        // Re-enabled mid-flight: retarget, reserve the stay position again and take one FlyMove
        // step at once. moveAmount is not reset, so the arc resumes from the fraction already
        // reached.
        if (FlyMoveState) 
        {
            // 전서구가 착륙할 시간에 날아간다
            FlyTargetPos = SingletoneObject<BuildingController>.Instance.mapDragonSummon.NpcPosition;
            ObjectDirection(transform.position, FlyTargetPos);

            SetNpcStayPos();
            PlayFlyNpc();
            FlyMove();
        }
        else
        {
            // A grounded NPC left on a blocked tile that carries no building is moved to a nearby
            // tile.
            if (StandardTile != null && false == StandardTile.IsMovable && null == StandardTile.TargetBuilding)
                ForceMove(MoveNearTile(StandardTile), true);
        }

        DisableState = false;
    }

    protected override void OnObjectDisable()
    {
        base.OnObjectDisable();
        DisableState = true;

        // Returns the spot reserved by SetNpcStayPos; OnObjectEnable reserves it again if the NPC
        // is still flying.
        if (FlyMoveState) DetachNpcStayPos();
    }

    /// <summary>
    /// Handle of the pending StartUpdate run, kept so SetMerchant can stop an earlier run before
    /// starting another.
    /// </summary>
    IEnumerator ieStartUpdate = null;
    /// <summary>
    /// 초기화
    /// </summary>
    private IEnumerator StartUpdate()
    {
        // After the one-second wait, an egg whose end time has already passed skips the flight.
        // The NPC goes straight to STAY_EGG, with Stay set so that TimeCheck will not start
        // FlyMoveStart.
        yield return new WaitForSeconds(1f);
        bStartUpdate = true;
        if (merchantInfo.eNo > 0 && merchantInfo.et <= WebManager.ServerTime)
        {
            SetNpcStayPos();
            SingletoneObject<BuildingController>.Instance.mapDragonSummon.Repos();
            CfgEgg cfgEgg = CfgEgg.Get(merchantInfo.eNo);
            isRareEgg = cfgEgg.egg_rarity == 5;
            State = EMoveState.STAY_EGG;
            Stay = true;
        }
    }

    /// <summary>
    /// 주변의 이동 가능한 타일 하나를 무작위로 골라 이동한다.
    /// </summary>
    public void Saunter()
    {
        MapTile nextTile = null;
        // Neighbours are checked in shuffled order and the first non-null movable one is taken;
        // rejected indexes are removed, so the loop ends after at most NearTiles.Count checks.
        List<int> indexes = CommonHelper.RandomShuffle(0, StandardTile.NearTiles.Count);
        while (indexes.Count != 0)
        {
            int index = indexes[0];
            if (StandardTile.NearTiles[index] && StandardTile.NearTiles[index].IsMovable)
            {
                nextTile = StandardTile.NearTiles[index];
                break;
            }
            indexes.Remove(index);
        }

        movePath.Clear();
        // With no free neighbour, NO_PATH_IDLE holds until RandomFindAni's next roll sets SAUNTER
        // or FIND_EGG.
        if (null == nextTile) State = EMoveState.NO_PATH_IDLE;
        else
        {
            movePath.Add(nextTile);
            destinationTile = movePath[movePath.Count - 1];
            State = EMoveState.MOVE_NORMAL;
        }
    }

    /// <summary>
    /// 오브젝트 이동 Tile 을 설정 한다.
    /// </summary>
    protected override void ObjectMoveTile()
    {
        base.ObjectMoveTile();

        // Path exhausted: a pending return path is applied first; otherwise SAUNTER picks a new
        // neighbour on the next frame.
        if (null == movePath || movePath.Count == 0)
        {
            if (moveReturnPath.Count > 0) SetReturnPath();
            else State = EMoveState.SAUNTER;
            return;
        }

        MoveTile = movePath[0];
        // A tile that has become blocked is dropped without moving, and the next entry is tried on
        // the next frame.
        if (false == MoveTile.IsMovable)
        {
            movePath.RemoveAt(0);
            return;
        }

        // Targets sit 0.41 above the tile position, the same lift SetMerchant and FindEgg use when
        // placing the NPC; z keeps the NPC's own depth.
        Vector3 to = new Vector3(MoveTile.transform.position.x, MoveTile.transform.position.y + 0.41f, transform.position.z);
        Vector3 standTile = new Vector3(StandardTile.transform.position.x, StandardTile.transform.position.y + 0.41f, transform.position.z);
        // Both distances are 2D and are taken before this frame's step.
        float toDist = Vector2.Distance(to, transform.position);
        float standDist = Vector2.Distance(standTile, transform.position);

        this.transform.position = Vector3.MoveTowards(this.transform.position, to, Time.deltaTime * moveSpeed);
        ObjectDirection();
        RefreshRenderOrder();
        // Within 0.5 of the target, MoveTile becomes the NPC's tile. The path entry is dropped
        // only when the tile that was standard at the start of the frame lies closer than
        // TILE_CENTER_DISTANCE, and an emptied path clears the destination.
        if (toDist <= 0.5f)
        {
            RefreshStandardTile(MoveTile);
            if (standDist < TILE_CENTER_DISTANCE)
            {
                if (movePath.Count > 0) movePath.RemoveAt(0);
                if (0 == movePath.Count) ClearDestination();
            }
        }
    }

    public void SetLocalScale(Vector3 localscale)
    {
        this.trResource.localScale = localscale;
    }

    /// <summary>
    /// FindEgg 애니매이션 나오기전에 필요한 2초 체크.
    /// </summary>
    private void RandomFindAni()
    {
        // Every 2 accumulated seconds a roll from 0 to 100 inclusive is made: 10 of the 101 values
        // (0 to 9) pick FIND_EGG and the rest pick SAUNTER. The roll replaces the current state,
        // MOVE_NORMAL included, and FIND_EGG lasts until the next roll.
        RndFindFrame += Time.deltaTime;
        if (2 <= RndFindFrame)
        {
            RndFindFrame = 0;
            int rnd = UnityEngine.Random.Range(0,101);
            if (10f > rnd) State = EMoveState.FIND_EGG;
            else State = EMoveState.SAUNTER;
        }
    }

    /// <summary>
    /// FlyMove에서 쓰일 시간 체크 함수.
    /// </summary>
    private void TimeCheck()
    {
        if (null == merchantInfo)
        {
            HDebug.SLogError("m_MerchantInfo 값이 null 이다.");
            return;
        }

        // Remaining time at or below zero starts the flight; for example, et 1000 with ServerTime
        // 1000 qualifies. After that, Stay blocks both a restart and the random rolls until
        // FindEgg clears it.
        if (0 >= merchantInfo.et - WebManager.ServerTime)
        {
            if (true == Stay) return; // SetMerchant()에서 State == EMoveState.STAY_EGG를 했을경우.
            FlyMoveStart();
            Stay = true; // FlyMoveStart()를 넣은후 셋팅.
            return;
        }
        RandomFindAni();
    }

    /// <summary>
    /// 비행시 Npc의 다음 위치를 알려주기 위해 예약을 한다.
    /// </summary>
    public void SetNpcStayPos()
    {
        // Reserves this merchant's spot at mapDragonSummon by merchant number, then refreshes the
        // map UI with null data.
        SingletoneObject<BuildingController>.Instance.mapDragonSummon.SetNpcPos(merchantInfo.no);
        if (null != mapUIEggMerchant)
            mapUIEggMerchant.UpdateUI(null);
    }

    /// <summary>
    /// 비행시 Npc의 이동예약을 취소한다.
    /// </summary>
    private void DetachNpcStayPos()
    {
        if (null != SingletoneObject<BuildingController>.Instance)
        {
            SingletoneObject<BuildingController>.Instance.mapDragonSummon.DetachNpcPos(merchantInfo.no);
        }
    }

    /// <summary>
    /// Npc의 속도, 스킨값등을 셋팅. 외부에서 쓰일 중요사항 함수
    /// </summary>
    public void SetMerchant(MerchantInfo merchantInfo = null)
    {
        // The argument must be non-null despite the default, because its no is read right away.
        this.merchantInfo = merchantInfo;
        m_CfgMerchant = CfgMerchant.Get(this.merchantInfo.no);

        this.gameObject.name = string.Format("{0}", this.merchantInfo.no);
        this.gameObject.SetActive(true);

        GameObject skeleton = this.skeletonAnimation.gameObject;
        int layer = LayerMask.NameToLayer("MAP_NPC");
        this.gameObject.layer = this.boxCollider.gameObject.layer = skeleton.layer = layer;

        // OnUpdate stays idle until the StartUpdate coroutine started below sets this again.
        bStartUpdate = false;

        bool isHelping = false;
        // isHelping becomes true when the friendship check passes and the visited user has a help
        // entry of type 1.
        if (UserManager.IsVisitingFriendVillage)
        {
            for (int i = 0; i < UserManager.OTHER_USER.help.Count; ++i)
            {
                if (SingletoneObject<UserManager>.Instance.FindFriendshipState(0) &&
                    UserManager.OTHER_USER.help[i].type == 1)
                {
                    isHelping = true;
                    break;
                }
            }
        }


        if (UserManager.IsVisitingFriendVillage)
        {
            if (isHelping)
            {
                // In a friend's village with help available, only the first merchant shows its UI,
                // after coViewVisitMapUI's one-second delay.
                if (SingletoneObject<NpcController>.Instance.GetFirstMerchant().no == merchantInfo.no)
                    StartCoroutine(this.coViewVisitMapUI());
            }
            else
            {
                if (null != this.MapUIBehaviour)
                    this.MapUIBehaviour.Hide();
            }
        }
        else
        {
            mapUIEggMerchant = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIEggMerchant>(this);
            if (null != mapUIEggMerchant)
            {
                mapUIEggMerchant.SetStayEggImage(GameHelper.GetEggImage(this.merchantInfo.eNo));
            }
        }

        this.Stay = false;
        this.skeletonAnimation.gameObject.layer = LayerMask.NameToLayer("MAP_NPC");

        // Starts on a tile next to a randomly picked building, lifted by the same 0.41 used while
        // moving.
        MapBuilding peekBuild = SingletoneObject<BuildingController>.Instance.PeekRandomBuildingNotBlockedAround();
        StandardTile = MoveNearTile(peekBuild);
        StandardTile.TargetMoveObject.Add(this);

        Vector3 pos = this.StandardTile.transform.position;
        this.transform.position = new Vector3(pos.x, pos.y + 0.41f, pos.z);

        this.InitSpeed();
        this.SetResource();

        // Stopping the earlier run leaves only one pending StartUpdate when SetMerchant is called
        // repeatedly.
        if (null != ieStartUpdate)
        {
            StopCoroutine(ieStartUpdate);
            ieStartUpdate = null;
        }
        ieStartUpdate = StartUpdate();
        StartCoroutine(ieStartUpdate);

        CfgEgg cfgEgg = CfgEgg.Get(this.merchantInfo.eNo);
        // The skin name follows the egg rarity; rarity 3, for example, selects skin egg3.
        this.skeletonAnimation.SetSkin(string.Format("egg{0}", cfgEgg.egg_rarity));
    }

    private IEnumerator coViewVisitMapUI()
    {
        yield return new WaitForSeconds(1f);
        mapUIEggMerchant = SingletoneObject<UIManager>.Instance.ShowMapUI<MapUIEggMerchant>(this, false, true);
        yield return null;
    }

    public override void SetResource()
    {
        this.transform.localScale = Vector3.one;
        SkeletonDataAsset skeletonAsset = null;
        // Falls back to NPC spine 201 when there is no merchant config or no asset for its number.
        if (null == m_CfgMerchant) skeletonAsset = GameHelper.GetNpcSpine(201);
        else
        {
            skeletonAsset = GameHelper.GetNpcSpine(m_CfgMerchant.no);
            if (null == skeletonAsset) skeletonAsset = GameHelper.GetNpcSpine(201);
        }

        if (null != skeletonAsset)
        {
            this.skeletonAnimation.skeletonDataAsset = skeletonAsset;
            this.skeletonAnimation.Initialize(true);
            this.PlayIdle();
        }
        // The component is left disabled, so it does not update itself; the manual Update and
        // LateUpdate apply the current pose once. clearStateOnDisable false keeps the animation
        // state across disabling.
        this.skeletonAnimation.Initialize(false);
        this.skeletonAnimation.clearStateOnDisable = false;
        this.skeletonAnimation.enabled = false;
        this.skeletonAnimation.Update();
        this.skeletonAnimation.LateUpdate();

        // Every resource reset restarts wandering. base.SetResource registers the skeleton with
        // GameManager when a data asset is set.
        State = EMoveState.SAUNTER;
        base.SetResource();
    }

    #region[ShowUI()]
    /// <summary>
    /// 을 클릭했을때 나오는 UI 창을 호출하는 함수.
    /// </summary>
    public override void ShowUI()
    {
        // Taps are ignored while a tutorial has not unlocked this object and during flight. In a
        // friend's village they are also ignored unless the owner is a friend and has a help entry
        // of type 1.
        if (TutorialManager.IsPlaying && false == isTutorialUnlock) return;
        if (State == MapNpc.EMoveState.FLY_NPC) return;
        if (UserManager.IsVisitingFriendVillage)
        {
            if (SingletoneObject<UserManager>.Instance.GetFindFriendInfoObject(UserManager.USER.friends.friends, UserManager.OTHER_USER.uNo) == null) return;
            if (UserManager.OTHER_USER.help == null || UserManager.OTHER_USER.help.Count < 0) return;
            if (UserManager.OTHER_USER.help.FindIndex(new Predicate<help>(d => d.type == 1)) == -1) return;
        }

        if (TutorialManager.TutorialNo == 10000 && TutorialManager.TutorialSequence == 13) // 상인 펫 터치
        {
            SingletoneObject<TutorialManager>.Instance.EndSequence();
        }

        // After expiry, a tap hatches the egg when the ready merchant has a need with is_help 1,
        // passing the visited user's number only in a friend's village; otherwise it opens
        // UIEggDeal for the summon's first merchant. Before expiry, the tap reopens the map UI.
        bool timeOver = merchantInfo.et - WebManager.ServerTime <= 0;

        if (timeOver)
        {
            if (0 <= SingletoneObject<NpcController>.Instance.GetReadyEggMerchantInfo().need.FindIndex(d => d.is_help == 1)) //자신이 또는 친구가 도움을 줄 수 있음.
            {
                Operation.Hatch(merchantInfo.no, UserManager.IsVisitingFriendVillage ? (int?)UserManager.OTHER_USER.uNo : null);
            }
            else
            {
                SingletoneObject<UIManager>.Instance.Show<UIEggDeal>().SetData(SingletoneObject<BuildingController>.Instance.mapDragonSummon.FirstMerchantInfo);
            }
        }
        else
        {
            if (mapUIEggMerchant != null)
            {
                mapUIEggMerchant.SetActiveUI(true);
            }
        }

        base.ShowUI();
    }
    #endregion[ShowUI()]

    public override void PlayEffectSound()
    {
        base.PlayEffectSound();

        // The tap sound plays only while the egg's time has not run out.
        if (merchantInfo.et > WebManager.ServerTime)  SoundManager.Play(ESoundEffect.MERCHANT_TAP);
    }

    /// <summary>
    /// 드래곤스톤으로 끌고 갈 준비.
    /// </summary>
    public void FlyMoveStart()
    {
        // From the next OnUpdate, FlyMove replaces the wandering state machine.
        FlyMoveState = true;

        FlyTargetPos = SingletoneObject<BuildingController>.Instance.mapDragonSummon.NpcPosition;
        ObjectDirection(transform.position, FlyTargetPos);
        SetNpcStayPos();

        // While airborne the NPC draws between map objects and map UI; FlyMove restores the object
        // layer on landing.
        skeletonAnimation.meshRenderer.sortingLayerName = Define.MAP.SORTING_LAYER_BTWEEN_OBJECT_MAPUI;

        CfgEgg cfgEgg = CfgEgg.Get(merchantInfo.eNo);
        isRareEgg = cfgEgg.egg_rarity == 5;

        State = EMoveState.FLY_NPC;

        SingletoneObject<NpcController>.Instance.EggMerchantTimeCheck();
        moveAmount = 0f;

        // After EggMerchantTimeCheck, the skin and UI image switch to the egg of the entry
        // NpcController now holds for this number. merchantInfo itself keeps the old entry until
        // FindEgg refreshes it.
        MerchantInfo nextEggMerchantInfo = SingletoneObject<NpcController>.Instance.GetMerchantInfo(merchantInfo.no);
        CfgEgg cfgNextEgg = CfgEgg.Get(nextEggMerchantInfo.eNo);
        skeletonAnimation.SetSkin(string.Format("egg{0}", cfgNextEgg.egg_rarity));

        if (null != mapUIEggMerchant)
        {
            mapUIEggMerchant.SetActiveUI(false);
            mapUIEggMerchant.SetStayEggImage(GameHelper.GetEggImage(nextEggMerchantInfo.eNo));
        }
    }

    /// <summary>
    /// 비행를 Npc의 높이를 계산하여 비행을 시킨다.
    /// </summary>
    private void FlyMove()
    {
        // The arc's centre lies below the midpoint by the remaining distance. Going from (0,0) to
        // (4,0), the centre is (2,-4), so the offsets (-2,4) and (2,4) are slerped and the path
        // bulges upward.
        Vector3 center = (transform.position + FlyTargetPos) * 0.5f;
        center -= new Vector3(0f, LandingDistance, 0f);

        Vector3 fromOffset = transform.position - center;
        Vector3 toOffset = FlyTargetPos - center;

        // The step shrinks as the remaining distance grows, and the arc is rebuilt from the
        // current position every frame, so the approach speeds up near the end.
        moveAmount += Time.deltaTime * TILE_CENTER_DISTANCE / LandingDistance;
        transform.position = Vector3.Slerp(fromOffset, toOffset, moveAmount);
        transform.position += center;

        // Landing happens below 0.02 units. The NPC returns to the object layer and draws one
        // order above the summon, the summon re-lays itself out, the UI shows the current egg and
        // the state becomes STAY_EGG.
        if (0.02f > LandingDistance)
        {
            FlyMoveState = false;

            skeletonAnimation.meshRenderer.sortingLayerName = Define.MAP.SORTING_LAYER_OBJECT;
            RenderOrder = SingletoneObject<BuildingController>.Instance.mapDragonSummon.RenderOrder + 1;
            SingletoneObject<BuildingController>.Instance.mapDragonSummon.Repos();

            if (null != mapUIEggMerchant)
            {
                mapUIEggMerchant.SetActiveUI(true);
                mapUIEggMerchant.SetStayEggImage(GameHelper.GetEggImage(merchantInfo.eNo));
            }

            CfgEgg cfgEgg = CfgEgg.Get(merchantInfo.eNo);
            isRareEgg = cfgEgg.egg_rarity == 5;

            State = EMoveState.STAY_EGG;
        }
    }

    /// <summary>
    /// 알을 찾으러갈 방향으로 잡고 움직이기.
    /// </summary>
    public void FindEgg(MapTile findStartTile = null)
    {
        // Refreshes merchantInfo after the controller's time check and frees the summon spot. The
        // NPC is then placed on findStartTile or on a random movable tile.
        SingletoneObject<NpcController>.Instance.EggMerchantTimeCheck();
        merchantInfo = SingletoneObject<NpcController>.Instance.GetMerchantInfo(merchantInfo.no);
        SingletoneObject<BuildingController>.Instance.mapDragonSummon.DetachNpcPos(merchantInfo.no);

        if (null != mapUIEggMerchant) {
            mapUIEggMerchant.SetData(this);
            mapUIEggMerchant.SetActiveUI(true);
        }

        if (null != findStartTile) StandardTile = findStartTile;
        else StandardTile = SingletoneObject<MapManager>.Instance.PeekRandomMovableTile;
        StandardTile.TargetMoveObject.Add(this);

        Vector3 pos = StandardTile.transform.position;
        this.transform.position = new Vector3(pos.x, pos.y + 0.41f, pos.z);

        State = EMoveState.SAUNTER;
        // Clearing Stay lets TimeCheck start the next flight when the new end time passes.
        Stay = false;
    }

    /// <summary>
    /// FlyMove() 를 실행 중일때의 Animation.
    /// </summary>
    public void PlayFlyNpc()
    {
        this.skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
        // BOTTOM and LEFT pick the _f clip and other directions the _b clip; the other Play
        // methods follow the same rule, with timeScale taken from GameManager.
        if (EDirection.BOTTOM == Direction || EDirection.LEFT == Direction)
            this.skeletonAnimation.PlayAnimation("fly_egg_f", true);
        else
            this.skeletonAnimation.PlayAnimation("fly_egg_b", true);
    }

    /// <summary>
    /// StayEgg()를 실행 중일때의 Animation.
    /// </summary>
    public void PlayStayEgg()
    {
        // This runs every frame in STAY_EGG; the early return avoids calling PlayAnimation again
        // while idle_egg_f is already set.
        if (this.skeletonAnimation.AnimationName.Equals("idle_egg_f"))
            return;
        
        this.skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
        Direction = EDirection.LEFT;
        this.skeletonAnimation.PlayAnimation("idle_egg_f", true);
    }

    /// <summary>
    /// FindEgg(); 를 실행 중일때의 Animation
    /// </summary>
    public void PlayFindEgg()
    {
        this.skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
        if (EDirection.BOTTOM == Direction || EDirection.LEFT == Direction)
            this.skeletonAnimation.PlayAnimation("find_f", true);
        else
            this.skeletonAnimation.PlayAnimation("find_b", true);
    }

    /// <summary>
    /// Idle 일때의 Animation.
    /// </summary>
    public void PlayIdle()
    {
        this.skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
        if (EDirection.BOTTOM == Direction || EDirection.LEFT == Direction)
            this.skeletonAnimation.PlayAnimation("idle_f", true);
        else
            this.skeletonAnimation.PlayAnimation("idle_b", true);
    }

    /// <summary>
    /// Walk(이동)일때의 Animation.
    /// </summary>
    public void PlayWalk()
    {
        this.skeletonAnimation.timeScale = SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality;
        if (EDirection.BOTTOM == Direction || EDirection.LEFT == Direction)
            this.skeletonAnimation.PlayAnimation("walk_f", true);
        else
            this.skeletonAnimation.PlayAnimation("walk_b", true);
    }

    /// <summary>
    /// Runs after TimeCheck on each grounded frame, so a state set there takes effect in the same
    /// frame. SAUNTER only chooses a path, and walking begins on the next frame in MOVE_NORMAL.
    /// </summary>
    public void CheckAnimationState()
    {
        switch (State)
        {
            case EMoveState.IDLE: PlayIdle(); break;
            case EMoveState.SAUNTER: Saunter(); break;
            case EMoveState.NO_PATH_IDLE:
                {
                    ClearAllData();
                    PlayIdle();
                }
                break;
            case EMoveState.MOVE_NORMAL:
                {
                    PlayWalk();
                    ObjectMoveTile();
                }
                break;
            case EMoveState.FIND_EGG: PlayFindEgg(); break;
            case EMoveState.STAY_EGG: PlayStayEgg(); break;
            case EMoveState.FLY_NPC: PlayFlyNpc(); break;
            case EMoveState.STATE_CANCLE:
                {
                    if (null == StandardTile.TargetBuilding)
                        State = EMoveState.SAUNTER;
                }
                break;
        }
    }

    public override void OnUpdate()
    {

        if (DisableState || false == bStartUpdate)
            return;

		// In tutorial 10000, within 5 units of FlyTargetPos, step 1 ends and step 2 freezes the
		// NPC by returning early; step 3 ends once the flight is over.
		if (TutorialManager.TutorialNo == 10000)
		{
			if (TutorialManager.TutorialSequence <= 2 && LandingDistance <= 5f)
			{
				if (TutorialManager.TutorialSequence == 1)
					SingletoneObject<TutorialManager>.Instance.EndSequence();
				else if (TutorialManager.TutorialSequence == 2)
					return;
			}
			else if (TutorialManager.TutorialSequence == 3 && !FlyMoveState)
			{
				// 비행이 끝난 상태
				SingletoneObject<TutorialManager>.Instance.EndSequence();
			}
		}

		if (FlyMoveState)
		{
			FlyMove();
		}
		else
		{
			TimeCheck();
			CheckAnimationState();
            base.OnUpdate();
		}
    }

    public void HideMapUI()
    {
        if (null != mapUIEggMerchant)
            mapUIEggMerchant.Hide();
    }
}
