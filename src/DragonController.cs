/*
 * Keeps the player's dragons as data and as map objects under one singleton component, and keeps
 * the "new" markers shown for dragons, skins, decorations and episodes. DrawDragons rebuilds
 * everything from a server list. It fills AllDragonInfoList from config, swaps in the user's own
 * infos, and binds each one to a pooled MapDragon stored in a dictionary keyed by dIdx.
 * AddDragon(long, …) handles a single newly gained dragon and queues its notifications.
 * Registration, skin and action-end requests go out through Operation, and their replies come back
 * through OnWebResponse. NotificationInfo is saved to UserPrefs as JSON in OnDestroyObject and
 * read back in Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityCustomDebug;

public class DragonController : SingletoneObject<DragonController>, IWebResponseHandler
{
    /// <summary>
    /// Resources path loaded in CreateDragon; every map dragon is an instance of this prefab with a
    /// MapDragon component added at runtime.
    /// </summary>
    private const string PATH_OBJECT_PREFAB = "Base/Map/Prefabs/Object";

    #region local members

    // 드래곤
    private DragonManagementInfo dragonManagementInfo;

    // 내가 기본으로 가지고 있는 자몽
    private MapDragon mapZimon;

    // 알림 정보
    private NotificationInfo notification;

    // 드래곤 Pool
    private List<MapDragon> ltMapDragonPool = new List<MapDragon>();

    // 0 : 자몽, 1 : 튜토리얼 드래곤, idx : 유저 드래곤
    private Dictionary<long, MapDragon> dtMapDragon = new Dictionary<long, MapDragon>();

    // 유저 드래곤 정보.
    private readonly List<DragonInfo> ltAllDragonInfo = new List<DragonInfo>();
    /// <summary>
    /// Holds one entry per CfgDragon row, built in DrawDragons; AddDragon replaces the entry with
    /// the same dNo by the user's own DragonInfo. The getter hands out the live list, so callers
    /// that change it change controller state.
    /// </summary>
    public List<DragonInfo> AllDragonInfoList { get { return ltAllDragonInfo; } }
    public int AllDragonCount { get { return AllDragonInfoList.Count; } }
    // 유저 드래곤 정보.
    private readonly List<DragonInfo> ltHaveDragonInfo = new List<DragonInfo>();
    /// <summary>
    /// Filled only by AddDragon, with infos whose dIdx is above zero. When DrawDragons runs with
    /// otherUser set this list is not cleared first, so the drawn dragons are appended to what it
    /// already holds.
    /// </summary>
    public List<DragonInfo> HaveDragonInfoList { get { return ltHaveDragonInfo; } }
    public int HaveDragonCount { get { return HaveDragonInfoList.Count; } }
    #endregion

    #region Properties

    // 내 드래곤 - 자몽
    public MapDragon Zimon {
        // The first read instantiates a map dragon. It binds the dragon to the AllDragonInfoList
        // entry with config number 5000, or to a new DragonInfo built from that CfgDragon row when
        // the list has no such entry (for example before DrawDragons filled it), and registers it
        // through AddDragon. Later reads return the cached object, even after DrawDragons has
        // cleared the dictionary it was registered in.
        get {
            if (null == mapZimon) {
                mapZimon = CreateDragon();
                var dragonInfo = GetAllDragonInfo(5000);
                if (dragonInfo == null) {
                    dragonInfo = new DragonInfo(CfgDragon.Get(5000));
                }
                mapZimon.SetDragon(dragonInfo);
                AddDragon(mapZimon);
            }

            return mapZimon;
        }
    }

    /// <summary>
    /// Awake already guarantees a value; this guard only matters if the property is read before
    /// Awake has run.
    /// </summary>
    public NotificationInfo Notification {
        get {
            if (notification == null) {
                notification = new NotificationInfo();
            }
            return notification;
        }
    }

    /// <summary>
    /// Derived from the size of the CfgDragonLv table; a table of 31 entries gives 30.
    /// </summary>
    public int DragonMaxLevel {
        get {
            return DataManager.GetCfgDictionary<CfgDragonLv>().Count - 1;
        }
    }

    /// <summary>
    /// -1 marks "not read yet", so the setting is read once and cached. If the stored setting is
    /// itself -1, it is read again on every access.
    /// </summary>
    private int dragonActionOpenLevel = -1;
    public int DragonActionOpenLevel {
        get {
            if (dragonActionOpenLevel == -1) {
                dragonActionOpenLevel = CfgSettingValue.GetInt32("ActOpenLv");
            }
            return dragonActionOpenLevel;
        }
    }

    #endregion Properties

    #region Monobehaviour callbacks

    /// <summary>
    /// Restores the notification markers that OnDestroyObject saved. A missing or empty string, or
    /// a failed deserialize that returns null, leaves a fresh, empty NotificationInfo.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        string newNotification = null;
        newNotification = UserPrefs.GetString(EUserPrefs.NEW_NOTIFICATION_DRAGON);
        if (!string.IsNullOrEmpty(newNotification)) {
            notification = JsonHelper.Deserialize<NotificationInfo>(newNotification);
        }

        if (notification == null) {
            notification = new NotificationInfo();
        }
    }

    /// <summary>
    /// Web responses reach OnWebResponse only while this component is enabled.
    /// </summary>
    void OnEnable()
    {
        WebManager.AddListenerWebResponse(this);
    }

    void OnDisable()
    {
        WebManager.RemoveListenerWebResponse(this);
    }

    /// <summary>
    /// Map dragons are ticked from here through OnUpdate, and inactive ones are skipped. OnUpdate
    /// must not add or remove dtMapDragon entries, because changing a dictionary while it is being
    /// enumerated throws InvalidOperationException.
    /// </summary>
    void Update()
    {
        foreach (var item in dtMapDragon)
        {
            if (!item.Value.isActiveAndEnabled) continue;

            item.Value.OnUpdate();
        }
    }

    #endregion

    #region base
    /// <summary>
    /// Reads notification without a null check and relies on Awake having set it.
    /// </summary>
    public override void OnDestroyObject()
    {
        string newNotification = null;
        // Written only while some flag is set. Once every flag is cleared the stored string is
        // emptied, so the next Awake starts from a fresh NotificationInfo.
        if (notification.IsNew) {
            newNotification = JsonHelper.Serialize(notification);
            UserPrefs.SetString(EUserPrefs.NEW_NOTIFICATION_DRAGON, newNotification);
        } else {
            UserPrefs.SetString(EUserPrefs.NEW_NOTIFICATION_DRAGON, string.Empty);
        }

        base.OnDestroyObject();
    }

    /// <summary>
    /// Hides the dragon stored under key 0 and drops it from the dictionary. The object stays in
    /// the pool, and because it is now inactive and unmapped, PeekMapDragonInPool can hand it out
    /// again.
    /// </summary>
    public void RemoveTutorialDragon()
    {
        if (dtMapDragon.ContainsKey(0)) {
            UIHelper.SetActive(dtMapDragon[0], false);
            dtMapDragon.Remove(0);
        }
    }

    #endregion base

    #region Create, Remove

    /// <summary>
    /// Returns the first pooled object that is both inactive and not a value in dtMapDragon;
    /// otherwise it instantiates a new one, which CreateDragon adds to the pool. Nothing is
    /// reserved, so two reads without an AddDragon in between return the same object. ContainsValue
    /// is a linear scan, so each read costs pool size times dictionary size.
    /// </summary>
    private MapDragon PeekMapDragonInPool {
        get {
            MapDragon mapDragon = null;
            if (ltMapDragonPool.Count == 0) {
                mapDragon = CreateDragon();
            } else {
                mapDragon = ltMapDragonPool.Find(item => !UIHelper.IsActiveSelf(item) && !dtMapDragon.ContainsValue(item));
                if (null == mapDragon) {
                    mapDragon = CreateDragon();
                }
            }

            return mapDragon;
        }
    }

    /// <summary>
    /// 드래곤 만들기.
    /// </summary>
    /// <returns></returns>
    private MapDragon CreateDragon()
    {
        // Instantiates the prefab under the MapManager's DragonParent, adds a MapDragon component
        // and records it in the pool. Callers still have to bind data with SetDragon and register
        // the dragon with AddDragon.
        var prefab_mapDragon = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(PATH_OBJECT_PREFAB);
        GameObject go_mapDragon = GameObject.Instantiate(prefab_mapDragon);
        UIHelper.SetParent(go_mapDragon, SingletoneObject<MapManager>.Instance.DragonParent);

        MapDragon mapDragon = go_mapDragon.AddComponent<MapDragon>();
        if (!ltMapDragonPool.Contains(mapDragon)) {
            ltMapDragonPool.Add(mapDragon);
        }
        return mapDragon;
    }
    #endregion

    #region Init, Set

    /// <summary>
    /// Map Draw 타입이 지날때까지 호출되지 않는 Method.
    /// 그러니까 여기서 DB에 있는 드래곤에 정보를 그리면 안된다.
    /// 이미지, 마테리얼, Prefab 등 갱신되지 않은 정보를 그리게 되니까...
    /// 차라리 Map Drawing 타입 종료 후 호출하자.
    /// </summary>
    public void Init()
    {
        // Resets and hides every mapped dragon but keeps the dictionary entries; DrawDragons
        // removes them later. Clearing the info lists and the management info means
        // AddDragon(long, …) fails its dNo lookup, and skin or episode calls lack their data,
        // until DrawDragons and SetDragonManagementInfo run again.
        foreach (var item in dtMapDragon)
        {
            item.Value.Init();
            UIHelper.SetActive(item.Value, false);
        }

        AllDragonInfoList.Clear();
        HaveDragonInfoList.Clear();

        dragonManagementInfo = null;
    }

    /// <summary>
    /// Must be called before AddDragon(long, …), AddDragonSkin, IsVaildSkin, AddDecoSkin,
    /// IsVaildDecoSkin and AddEpsiodeReward, which use this field without a null check. Of the
    /// methods using it, only IsEpisodeRewarded tolerates null.
    /// </summary>
    public void SetDragonManagementInfo(DragonManagementInfo dragonManagementInfo)
    {
        this.dragonManagementInfo = dragonManagementInfo;
    }

    public void DrawDragons(List<DragonInfo> ltUserDragonInfo, bool otherUser = false)
    {
        if (!otherUser) {
            HaveDragonInfoList.Clear();
        }

        // The config list is built before any dragon is registered, so that AddDragon finds a slot
        // with a matching dNo to overwrite with the user's info.
        AllDragonInfoList.Clear();
        var ltCfgDragon = DataManager.GetCfgList<CfgDragon>();
        for (int i = 0; i < ltCfgDragon.Count; i++)
        {
            AllDragonInfoList.Add(new DragonInfo(ltCfgDragon[i]));
        }

        // Every mapped dragon is reset before the dictionary is cleared, then the whole pool is
        // hidden, so PeekMapDragonInPool sees every pooled object as free.
        foreach(var item in dtMapDragon) { item.Value.Init(); }
        dtMapDragon.Clear();
        for (int i = 0; i < ltMapDragonPool.Count; i++) {
            UIHelper.SetActive(ltMapDragonPool[i], false);
        }

        // 드래곤 위치
        MapDragon mapDragon = null;
        // Each user dragon takes a free pooled object. AddDragon puts it into dtMapDragon, which
        // is what makes the next peek skip it.
        for (int i = 0; i < ltUserDragonInfo.Count; i++)
        {
            mapDragon = PeekMapDragonInPool;
            mapDragon.SetDragon(ltUserDragonInfo[i]);
            AddDragon(mapDragon);
        }

        // 스폰 포인트에 자꾸 생길 시 제거하라고 강제로 꺼줌. 질문을 했어야 함.
        SingletoneObject<BuildingController>.Instance.mapAirport.ViewAndChangeFlightAllDragonState(MapDragon.DRAGON_FLIGHT_STATE.DRAGON_FLIGHT_IN);

        // Observers are told only after every dragon is placed and the airport flight state is
        // set.
        MessageManager.NotifyObservers<string>("MAP_DRAW_DRAGON_COMPLETE");
    }

    /// <summary>
    /// Picks the dictionary key. A map dragon with no DragonInfo is keyed by its negated config
    /// number, so config 5000 gives -5000, and Add throws ArgumentException if that key already
    /// exists. Otherwise the key is dIdx and the indexer replaces any earlier entry: dIdx 12 gives
    /// key 12, replaces the AllDragonInfoList entry with the same dNo, and is appended to
    /// HaveDragonInfoList without a duplicate check. dIdx 0 gives key 0 and is not added to the
    /// owned list.
    /// </summary>
    private void AddDragon(MapDragon mapDragon)
    {
        var dragonInfo = mapDragon.DragonInfo;
        if (dragonInfo == null)
        {
            dtMapDragon.Add(-mapDragon.CfgDragon.no, mapDragon);
        }
        else
        {
            int index = AllDragonInfoList.FindIndex(item => item.dNo == dragonInfo.dNo);
            if (index >= 0) {
                AllDragonInfoList[index] = dragonInfo;
            }

            if (dragonInfo.dIdx > 0) {
                HaveDragonInfoList.Add(dragonInfo);
            }

            dtMapDragon[dragonInfo.dIdx] = mapDragon;
        }

        if (!ltMapDragonPool.Contains(mapDragon)) {
            ltMapDragonPool.Add(mapDragon);
        }
    }

    /// <summary>
    /// If dNo has no entry in AllDragonInfoList (no config row, or the list is not built), it logs
    /// and does nothing. If dIdx is already mapped, it only treats the call as a skin gain, with a
    /// notification. Otherwise it builds the info, appends it to UserManager.USER.dragons,
    /// instantiates a new map dragon rather than taking one from the pool, registers it and queues
    /// notifications.
    /// </summary>
    public void AddDragon(long dIdx, int dNo, int skinNo, Dictionary<int, DragonActionInfo> _action = null)
    {
        var registedIndex = AllDragonInfoList.FindIndex(item => item.dNo == dNo);
        if (registedIndex < 0) {
            HDebug.LogError("Add Dragon Index Error // The Same Index Exists");
            return;
        }

        if (dtMapDragon.ContainsKey(dIdx)) {
            AddDragonSkin(dNo, skinNo, true);
            return;
        }

        // 유저 드래곤리스트에 추가할 신규 드래곤 데이터 생성
        DragonInfo dragonInfo = new DragonInfo(dIdx, dNo);
        dragonInfo.skinNo = skinNo;

        // Dragon Share Info에 추가
        // 원래 생각은 UserManager에 하기 보다는 Controller에서 하는 게 맞지만, 이건 게임 정보라서 UserManager가 가지고 있는 게 좋겠다.
        UserManager.USER.dragons.Add(dragonInfo);

        // 맵드래곤 생성
        MapDragon addMapDragon = CreateDragon();
        addMapDragon.SetDragon(dragonInfo);
        AddDragon(addMapDragon);

        // 드래곤 알림
        var cfgDragonNo = dragonInfo.dNo;
        Notification.AddNewDragon(cfgDragonNo);

        // 새 에피소드 체크
        CfgEpisode cfgEpisode = null;
        // Each episode that needs this dragon, is not yet rewarded and has its condition met gets
        // flagged. AddNewEpisode does not check for duplicates, so an episode already queued is
        // added again.
        var ltCfgEpisode = CfgEpisode.GetNeedDragonEpisodes(new int[] { dragonInfo.dNo });
        for (int i = 0; i < ltCfgEpisode.Count; i++)
        {
            cfgEpisode = ltCfgEpisode[i];
            if (dragonManagementInfo.IsEpisodeRewarded(cfgEpisode.no)) {
                continue;
            }

            // 선행조건 성립이 안됬으면...
            if (cfgEpisode.ConditionSatisfied) {
                Notification.AddNewEpisode(cfgEpisode);
            }
        }

        // 드래곤 스킨 체크
        AddDragonSkin(dNo, skinNo, false);

        // 이미 유저가 드래곤 액션을 사용한 정보가 있다.
        if (_action != null) {
            // GetDragonInfo finds the info AddDragon just put into AllDragonInfoList, so the
            // action data lands on the same instance that the map dragon holds.
            var dragon = SingletoneObject<DragonController>.Instance.GetDragonInfo(dIdx);
            dragon.action = _action;
        }
    }

    /// <summary>
    /// 스킨선물/구입 등으로 새스킨 획득시 호출.
    /// </summary>
    /// <param name="dNo"></param>
    /// <param name="skinNo"></param>
    public void AddDragonSkin(int dNo, int skinNo, bool newNoti)
    {
        // The notification is optional, but the skin is always stored in the management info.
        if (newNoti) {
            Notification.AddNewSkin(dNo, skinNo);
        }

        dragonManagementInfo.AddDragonSkin(dNo, skinNo);
    }

    /// <summary>
    /// 이 스킨이 있는 지 확인.
    /// </summary>
    /// <param name="dNo"></param>
    /// <param name="skinNo"></param>
    public bool IsVaildSkin(int dNo, int skinNo)
    {
        return dragonManagementInfo.IsVaildSkin(dNo, skinNo);
    }

    /// <summary>
    /// 드래곤 꾸미기 구매 후 호출.
    /// </summary>
    /// <param name="decoNo"></param>
    public void AddDecoSkin(int decoNo)
    {
        Notification.AddNewDeco(decoNo);
        dragonManagementInfo.AddDecoSkin(decoNo);
    }
	
    /// <summary>
    /// 이 데코가 있는 지 확인.
    /// </summary>
    /// <param name="decoNo"></param>
    public bool IsVaildDecoSkin(int decoNo)
    {
        return dragonManagementInfo.IsVaildDecoSkin(decoNo);
    }

    /// <summary>
    /// 에피소드 리워드 획득 후 호출.
    /// </summary>
    public void AddEpsiodeReward(int episodeNo)
    {
        // After storing the reward, scans every CfgEpisode for those whose need_pre_episode is
        // this episode. Each one whose condition is met and that is not already flagged under any
        // dragon gets flagged. Example: finishing episode 7 flags each satisfied episode with
        // need_pre_episode 7 that is not yet queued.
        dragonManagementInfo.AddEpsiodeReward(episodeNo);

        // 새 에피소드가 존재하는지 확인하고 추가
        var ltCommonCfgEpisode = DataManager.GetCfgList<CfgEpisode>();
        CfgEpisode cfgEpisode = null;
        for (int i = 0; i < ltCommonCfgEpisode.Count; i++) {
            cfgEpisode = ltCommonCfgEpisode[i];
            if (cfgEpisode.need_pre_episode != episodeNo) {
                continue;
            }

            if (!cfgEpisode.ConditionSatisfied) {
                continue;
            }

            if (Notification.IsNewEpisode(null, cfgEpisode.no)) {
                continue;
            }

            Notification.AddNewEpisode(cfgEpisode);
        }
    }

    /// <summary>
    /// 에피소드 리워드를 받았는지 확인.
    /// </summary>
    public bool IsEpisodeRewarded(int episodeNo)
    {
        // Reports false before SetDragonManagementInfo and after Init; IsRedEpisode then treats
        // every satisfied episode as unrewarded.
        if (dragonManagementInfo == null) {
            return false;
        }

        return dragonManagementInfo.IsEpisodeRewarded(episodeNo);
    }

    #endregion Init, Add

    #region Get, Is

    /// <summary>
    /// 그리지 않은 드래곤에 대한 정보는 null을 리턴.
    /// </summary>
    public MapDragon GetMapDragon(long dIdx)
    {
        // Keys 0 and negative config keys can be reached here as well. An int argument binds to
        // the dNo overload below, so a dIdx lookup needs a long value.
        if (!dtMapDragon.ContainsKey(dIdx)) {
            return null;
        }

        return dtMapDragon[dIdx];
    }

    public MapDragon GetMapDragon(int dNo)
    {
        // Returns the first match in dictionary enumeration order. The predicate reads DragonInfo
        // on each entry it visits, so every mapped dragon is expected to carry one.
        var ltMapDragon = new List<MapDragon>(dtMapDragon.Values);
        return ltMapDragon.Find(d => d.DragonInfo.dNo == dNo);
    }

    /// <summary>
    /// 보유중인 드래곤 정보 리스트(HaveDragonInfoList)에서 뽑아온 하나의 MapDragon.
    /// 정보에 따라 드래곤은 달라진다.
    /// </summary>
    public MapDragon GetHaveRandomMapDragon()
    {
        if (HaveDragonInfoList == null || HaveDragonCount == 0) {
            return null;
        }

        // The int overload of Random.Range excludes its upper bound, so with 3 owned dragons the
        // index is 0, 1 or 2. The result is null when the chosen dragon has no map object.
        DragonInfo dragonInfo = HaveDragonInfoList[UnityEngine.Random.Range(0, HaveDragonCount)];
        return GetMapDragon(dragonInfo.dIdx);
    }

    /// <summary>
    /// AllDragonInfoList에서 찾기.
    /// </summary>
    /// <returns>없으면 null.</returns>
    public DragonInfo GetDragonInfo(long dIdx)
    {
        if (AllDragonInfoList == null) {
            return null;
        }

        // Returns the first entry with this dIdx, or null when there is none.
        return AllDragonInfoList.Find(item => item.dIdx == dIdx);
    }

    public DragonInfo GetAllDragonInfo(int dNo)
    {
        if (AllDragonInfoList == null) {
            return null;
        }

        return AllDragonInfoList.Find(item => item.dNo == dNo);
    }

    /// <summary>
    /// HaveDragonInfoList에서 찾기.
    /// </summary>
    /// <returns>항상 데이터가 리턴되지는 않음.</returns>
    public DragonInfo GetRegistDragon(long bIdx, int bSlot)
    {
        if (HaveDragonInfoList == null)
        {
            return null;
        }

        // UnregistDragon resets bIdx to 0 and bSlot to -1, so an unregistered dragon only matches
        // queries for building 0, slot -1.
        return HaveDragonInfoList.Find(item => item.bIdx == bIdx && item.bSlot == bSlot);
    }

    public MapDragon GetRegistMapDragon(BuildingInfo info, int bSlot)
    {
        // Null when no owned dragon sits in that slot, or when it has no map object.
        DragonInfo dragonInfo = GetRegistDragon(info.bIdx, bSlot);
        MapDragon mapDragon = null;
        if (dragonInfo != null) {
            mapDragon = GetMapDragon(dragonInfo.dIdx);
        }

        return mapDragon;
    }

    public List<DragonInfo> GetRegistDragons(BuildingInfo info)
    {
        if (HaveDragonInfoList == null) {
            return null;
        }

        // A null building is logged and yields null. Otherwise the result is a new list, which can
        // be empty.
        if (info == null) {
            HDebug.SLogError("info 가 null이다.");
            return null;
        }

        return HaveDragonInfoList.FindAll(item => item != null && item.bIdx == info.bIdx);
    }

    public List<MapDragon> GetRegistMapDragon(BuildingInfo info)
    {
        // Always returns a list, never null; registered dragons that have no map object are left
        // out.
        List<DragonInfo> infos = GetRegistDragons(info);
        List<MapDragon> mapDragon = new List<MapDragon>();
        if (infos != null && infos.Count > 0) {
            for (int i = 0; i < infos.Count; i++) {
                var _mapDragon = GetMapDragon(infos[i].dIdx);
                if (null != _mapDragon) {
                    mapDragon.Add(_mapDragon);
                }
            }
        }

        return mapDragon;
    }

    /// <summary>
    /// 가지고 있는 드래곤 중 건물에 등록된 드래곤 수
    /// </summary>
    public int RegistDragonCount(BuildingInfo info)
    {
        // Counts registered infos, including those whose map dragon is not drawn.
        List<DragonInfo> dragonInfos = GetRegistDragons(info);
        if (dragonInfos == null) {
            return 0;
        }

        return dragonInfos.Count;
    }

    /// <summary>
    /// Snapshot of map dragons free for basic commands. It is null until
    /// InitNoneActionWithBattleDragon runs, and while it is null the Check, Add and Remove methods
    /// do nothing.
    /// </summary>
    private List<MapDragon> m_ltNoneActionWithBattleDragon;

    public void InitNoneActionWithBattleDragon()
    {
        // The old list is cleared before it is replaced, so anyone still holding the list from
        // GetNoneActionWithBattleDragon sees it emptied. The new snapshot only excludes dragons in
        // use; battle states are applied later through the update methods.
        if (m_ltNoneActionWithBattleDragon != null) {
            m_ltNoneActionWithBattleDragon.Clear();
            m_ltNoneActionWithBattleDragon = null;
        }

        m_ltNoneActionWithBattleDragon = GetNoneActionDragon();
    }

    public void CheckNoneActionWithBattleDragon(MapDragon mapDragon)
    {
        if (m_ltNoneActionWithBattleDragon == null) {
            return;
        }

        if (mapDragon.DragonInfo == null) {
            return;
        }

        // Rules: a dragon in use is removed. A battling dragon is removed while its battle
        // sub-state is between NONE and POINT_ITEM_RIDE, and kept for any other sub-state. A
        // dragon in the idle action state is removed. Every other state keeps or adds the dragon.
        bool result = true;
        if (mapDragon.DragonInfo.IsUse) {
            result = false;
        } else if (mapDragon.DRAGONSTATE == MapDragon.DRAGON_STATE.DRAGON_BATTLE) {
            // The range test compares the enum's numeric values, so adding members between these
            // two changes which battle sub-states count as busy.
            if (mapDragon.DRAGONBATTLESTATE >= MapDragon.DRAGON_BATTLE_STATE.DRAGON_BATTLE_NONE &&
                mapDragon.DRAGONBATTLESTATE <= MapDragon.DRAGON_BATTLE_STATE.DRAGON_BATTLE_POINT_ITEM_RIDE) {
                result = false;
            } else {
                result = true;
            }
        } else if (mapDragon.DRAGONSTATE == MapDragon.DRAGON_STATE.DRAGON_ACTION &&
            mapDragon.DRAGONACTIONSTATE == MapDragon.DRAGON_ACTION_STATE.DRAGON_ACTION_IDLE) {
            result = false;
        } else {
            result = true;
        }


        if (result) {
            if (!m_ltNoneActionWithBattleDragon.Contains(mapDragon)) {
                m_ltNoneActionWithBattleDragon.Add(mapDragon);
            }
        } else {
            if (m_ltNoneActionWithBattleDragon.Contains(mapDragon)) {
                m_ltNoneActionWithBattleDragon.Remove(mapDragon);
            }
        }
    }

    public void AddNoneActionWithBattleDragon(MapDragon mapDragon)
    {
        // null 체크는 Init 에서 해야하지만, 강제 조치.
        if (m_ltNoneActionWithBattleDragon != null) {
            if (mapDragon.DragonInfo == null) {
                return;
            }

            // Unlike CheckNoneActionWithBattleDragon, this ignores battle and action sub-states:
            // any dragon not in use and not battling is added once.
            if (!mapDragon.DragonInfo.IsUse && mapDragon.DRAGONSTATE != MapDragon.DRAGON_STATE.DRAGON_BATTLE && !m_ltNoneActionWithBattleDragon.Contains(mapDragon)) {
                m_ltNoneActionWithBattleDragon.Add(mapDragon);
            }
        }
    }

    public void RemoveNoneActionWithBattleDragon(MapDragon mapDragon)
    {
        // null 체크는 Init 에서 해야하지만, 강제 조치.
        if (m_ltNoneActionWithBattleDragon != null) {
            if (mapDragon.DragonInfo == null) {
                return;
            }

            // Removes the dragon only when it is in use or battling; otherwise the list is left
            // unchanged.
            if (mapDragon.DragonInfo.IsUse || mapDragon.DRAGONSTATE == MapDragon.DRAGON_STATE.DRAGON_BATTLE) {
                if (m_ltNoneActionWithBattleDragon.Contains(mapDragon)) {
                    m_ltNoneActionWithBattleDragon.Remove(mapDragon);
                }
            }
        }
    }

    /// <summary>
    /// 기본 명령을 취할 수 있는 모든 드래곤 리스트 반환
    /// </summary>
    /// <returns></returns>
    public List<MapDragon> GetNoneActionWithBattleDragon()
    {
        return m_ltNoneActionWithBattleDragon;
    }

    /// <summary>
    /// 사용 중이 아닌 드래곤 리스트 반환
    /// </summary>
    /// <returns></returns>
    public List<MapDragon> GetNoneActionDragon()
    {
        // Builds a new list on each call, so callers may change it freely. The predicate reads
        // DragonInfo, so every mapped dragon is expected to carry one.
        var ltMapDragon = new List<MapDragon>(dtMapDragon.Values);
        if (ltMapDragon != null)
        {
            ltMapDragon.RemoveAll(item => item.DragonInfo.IsUse);
        }

        return ltMapDragon;
    }

    /// <summary>
    /// 전투 가능 영역의 드래곤 리스트 반환
    /// </summary>
    /// <returns></returns>
    public List<MapDragon> GetBattleAreaDragon()
    {
        // Null until InitBattleAreaDragon has run.
        return m_ltBattleAreaDragon;
    }

    #endregion Get

    /// <summary>
    /// 전투 가능한 영역 내부에 드래곤을 기준으로 초기화
    /// </summary>
    /// <returns></returns>
    public void InitBattleAreaDragon()
    {
        // Clears the old list for anyone still holding it, then takes mapped dragons standing on a
        // tile that reports IsMovalbeBattleTile. Dragons without a tile are left out.
        if (m_ltBattleAreaDragon != null) {
            m_ltBattleAreaDragon.Clear();
            m_ltBattleAreaDragon = null;
        }


        var ltMapDragon = new List<MapDragon>(dtMapDragon.Values);
        if (ltMapDragon != null)
        {
            ltMapDragon.RemoveAll(item => item.StandardTile == null || !item.StandardTile.IsMovalbeBattleTile);
        }

        m_ltBattleAreaDragon = ltMapDragon;
    }


    /// <summary>
    /// 전투 가능한 타일 내부의 드래곤이면 추가가 되고, 전투 가능한 타일 밖의 드래곤이라면 제거가 된다.
    /// </summary>
    /// <param name="mapDragon"></param>
    public void CheckBattleAreaDragon(MapDragon mapDragon)
    {
        if (m_ltBattleAreaDragon != null) {
            // A dragon without a standard tile is left as it is in the list; it is neither added
            // nor removed.
            if (mapDragon.StandardTile == null) {
                return;
            }
            if (mapDragon.StandardTile.IsMovalbeBattleTile) {
                if (!m_ltBattleAreaDragon.Contains(mapDragon)) {
                    m_ltBattleAreaDragon.Add(mapDragon);
                }
            } else {
                if (m_ltBattleAreaDragon.Contains(mapDragon)) {
                    m_ltBattleAreaDragon.Remove(mapDragon);
                }
            }
        }
    }

    /// <summary>
    /// 전투 가능한 영역 내부에 드래곤
    /// </summary>
    private List<MapDragon> m_ltBattleAreaDragon;

    /// <summary>
    /// 유저가 해당 드래곤을 가지고 있는 지 확인.
    /// </summary>
    public bool IsHaveDragron(int dNo)
    {
        if (HaveDragonInfoList == null) {
            return false;
        }

        // Only the first owned entry with this dNo is checked, and it counts only when its dIdx is
        // nonzero.
        DragonInfo dragonInfo = HaveDragonInfoList.Find(item => item.dNo == dNo);
        return dragonInfo != null && dragonInfo.dIdx != 0;
    }

    #region Action, Position, EditMode

    public bool RegistDragon(MapDragon mapDragon, MapBuilding mapBuilding, int bSlot, bool bServerOnly = false)
    {
        return RegistDragon(mapDragon.DragonInfo, mapBuilding, bSlot, bServerOnly);
    }

    public bool RegistDragon(DragonInfo dragon, MapBuilding mapBuilding, int bSlot, bool bServerOnly = false)
    {
        // Only an info that is in HaveDragonInfoList (by reference) can be registered. A true
        // result means the request was sent, not that the server accepted it.
        if (HaveDragonInfoList == null || !HaveDragonInfoList.Contains(dragon)) {
            return false;
        }

        // With bServerOnly the local building and slot stay as they are, and the slot sent is the
        // info's current bSlot, not the bSlot argument.
        if (!bServerOnly) {
            dragon.bIdx = mapBuilding.BuildingInfo.bIdx;
            dragon.bSlot = bSlot;
        }
        Operation.DragonRegist(dragon.dIdx, mapBuilding.BuildingInfo.bIdx, dragon.bSlot);

        return true;
    }

    public bool UnregistDragon(MapDragon mapDragon, bool bServerOnly = false)
    {
        return UnregistDragon(mapDragon.DragonInfo, bServerOnly);
    }

    public bool UnregistDragon(DragonInfo dragon, bool bServerOnly = false)
    {
        // Same ownership check as RegistDragon; with bServerOnly only the request is sent and the
        // local fields keep their values.
        if (HaveDragonInfoList == null || !HaveDragonInfoList.Contains(dragon)) {
            return false;
        }

        if (!bServerOnly) {
            dragon.bIdx = 0;
            dragon.bSlot = -1;
        }
        Operation.DragonUnregist(dragon.dIdx);

        return true;
    }

    public bool CheckRegistDragon(MapBuilding mapBuilding, int slot = 0)
    {
        // Returns true for any non-null building.
        if (null == mapBuilding) {
            return false;
        }

        return true;
    }

    #endregion Action

    #region EditMode

    public void ActivateEditMode()
    {
        // Hides every mapped dragon, including key 0 and negative keys. Leaving edit mode only
        // brings back dragons with positive keys.
        DisableAllDragons();
    }

    public void DeactivateEditMode()
    {
        WorkedEnableAllDragons();
    }

    #endregion EditMode

    public void EnableAllDragons()
    {
        foreach (var item in dtMapDragon) {
            // Only keys above zero, meaning user dragons with a dIdx, are shown; dragons in a
            // behaviour state stay hidden.
            if (item.Key <= 0) continue;
            if (item.Value.DragonInfo.IsBehaviorState) continue;
            UIHelper.SetActive(item.Value, true);
        }
    }

    public void WorkedEnableAllDragons()
    {
        foreach (var item in dtMapDragon)
        {
            if (item.Key <= 0) continue;
            // Dragons using an action while entering a building, and dragons in flight, stay
            // hidden because they are meant to be off the map.
            if (item.Value.DragonInfo.IsUseAction && item.Value.DRAGONSTATE == MapDragon.DRAGON_STATE.DRAGON_ACTION && item.Value.DRAGONACTIONSTATE == MapDragon.DRAGON_ACTION_STATE.DRAGON_ACTION_ENTRANCE_BUILDING) {
                continue;
            }

            if (item.Value.DragonInfo.IsUseFlight) {
                continue;
            }

            UIHelper.SetActive(item.Value, true);
        }
    }

    public void DisableAllDragons()
    {
        foreach (var item in dtMapDragon) {
            UIHelper.SetActive(item.Value, false);
        }
    }

    public void ViewAllMapDragonInBuilding(long bIdx)
    {
        foreach (var item in dtMapDragon)
        {
            // Dragons registered in this building are shown unless in use; mapped dragons without
            // info are hidden; all others are left untouched.
            if (item.Value.DragonInfo != null) {
                if (item.Value.DragonInfo.bIdx == bIdx) {
                    UIHelper.SetActive(item.Value, !item.Value.DragonInfo.IsUse);
                }
            } else {
                UIHelper.SetActive(item.Value, false);
            }
        }
    }

    public void ViewAllMapDragonInBuilding(long bIdx, int dNo)
    {
        var ltMapDragon = new List<MapDragon>(dtMapDragon.Values);
        // Callers must be sure such a dragon exists, because when nothing matches, reading
        // DragonInfo on the null result throws NullReferenceException.
        var mapDragon = ltMapDragon.Find(d => d.DragonInfo != null && d.DragonInfo.dNo == dNo && d.DragonInfo.bIdx == bIdx);
        UIHelper.SetActive(mapDragon, !mapDragon.DragonInfo.IsUse);
    }

    /// <summary>
    /// 이웃이라는 표현보단 radius 안에 있는 드래곤이라는 표현이 좋겠다.
    /// </summary>
    public List<MapObject> GetNeighbors(MapObject mapObject, float radius)
    {
        // Compares world positions with an inclusive limit, so with radius 2 a dragon exactly 2
        // units away counts. The object itself is excluded by reference, and inactive dragons are
        // not filtered out.
        List<MapObject> neighbors = new List<MapObject>();

        foreach (var item in dtMapDragon)
        {
            if (item.Value == mapObject) continue;

            if (Vector3.Distance(mapObject.transform.position, item.Value.transform.position) <= radius) {
                neighbors.Add(item.Value);
            }
        }

        return neighbors;
    }


    public void ReqDragonActionEnd(long dIdx, int? cash = null)
    {
        // A null cash omits the value. The reply comes back through OnWebResponse to
        // ResDragonActionEnd.
        Operation.DragonActionEnd(dIdx, cash);
    }

    public void ResDragonActionEnd(Dictionary<string, object> data)
    {
        // The "dIdx" and "action" keys must be present, or the indexer throws
        // KeyNotFoundException. The dragon must be drawn, since the lookup goes through the map
        // dragon and a missing one gives null.
        long dIdx = Convert.ToInt64(data["dIdx"]);
        var dragonInfo = SingletoneObject<DragonController>.Instance.GetMapDragon(dIdx).DragonInfo;
        dragonInfo.action = CommonHelper.ObjectToGenericType<Dictionary<int, DragonActionInfo>>(data["action"]);
    }

    #region Skin

    public void ReqDragonSkin(int dNo, int skinNo)
    {
        Operation.DragonSkin(dNo, skinNo);
    }

    public void ResDragonSkin(Dictionary<string, object> data)
    {
        long dIdx = Convert.ToInt64(data["dIdx"]);
        var action = CommonHelper.ObjectToGenericType<Dictionary<int, DragonActionInfo>>(data["action"]);
        // An empty or missing action dictionary leaves the stored actions alone. The lookup goes
        // through AllDragonInfoList, so it does not need a drawn map dragon.
        if (action != null && action.Count > 0) {
            var dragonInfo = SingletoneObject<DragonController>.Instance.GetDragonInfo(dIdx);
            dragonInfo.action = action;
        }
    }

    #endregion Skin

    #region IWebResponseHandler
    public void OnWebResponse(long _apiKey, WebResponseAPI api)
    {
        // Every response reaches this method while the listener is registered; only the dragon
        // opcode with ActionEnd or Skin is handled, and everything else is ignored.
        var hashedData = api.Data;
        switch (api.OpCode) {
            case EOpCode.Dragon:
                switch (api.SubKey) {
                    case EOpSubKeyUnitDragon.ActionEnd:
                        ResDragonActionEnd(hashedData);
                        break;
                    case EOpSubKeyUnitDragon.Skin:
                        ResDragonSkin(hashedData);
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Serialized to JSON for UserPrefs. Each collection stays null until its first Add, and the
    /// dictionaries are keyed by dNo as a decimal string, so dragon 12 is stored under "12".
    /// </summary>
    [Serializable]
    public class NotificationInfo
    {
        // 드래곤
        public List<int> ltNewDragon;

        // 스킨
        public Dictionary<string, List<int>> dtNewDragonSkin;

        // 꾸미기
        public List<int> ltNewDragonDeco;

        // 에피소드
        public Dictionary<string, List<int>> dtNewEpisode;

        public NotificationInfo()
        {
        }

        public bool IsRed {
            get {
                // An owned dragon with first_reward 0 is enough to report red; otherwise the
                // result falls back to an episode check across all owned dragons.
                for (int i = 0; i < SingletoneObject<DragonController>.Instance.HaveDragonCount; i++) {
                    if (SingletoneObject<DragonController>.Instance.HaveDragonInfoList[i].first_reward == 0) {
                        return true;
                    }
                }

                return IsRedEpisode();
            }
        }

        public bool IsNew {
            get {
                // OnDestroyObject uses this to decide whether the markers are saved or the stored
                // string is emptied.
                return IsNewDragon() || IsNewSkin() || IsNewDeco() || IsNewEpisode();
            }
        }

        #region Dragon [dNo, skinNo]

        public void AddNewDragon(int dNo)
        {
            if (ltNewDragon == null) {
                ltNewDragon = new List<int>();
            }

            // Duplicate dragon numbers are ignored.
            if (!ltNewDragon.Contains(dNo)) {
                ltNewDragon.Add(dNo);
            }
        }

        public void ClearNewDragon()
        {
            // Clears every new-dragon marker at once; there is no way to clear a single dragon.
            if (ltNewDragon == null) {
                return;
            }

            ltNewDragon.Clear();
        }

        public bool IsNewDragon(int? dNo = null)
        {
            if (ltNewDragon == null || ltNewDragon.Count == 0) {
                return false;
            }

            // With no argument, any marker counts; with a dNo, only that dragon's marker counts.
            if (dNo.HasValue) {
                if (ltNewDragon.Contains(dNo.Value)) {
                    return true;
                }
            } else {
                return true;
            }

            return false;
        }

        #endregion [dNo, skinNo]

        #region Skin

        /// <summary>
        /// dNo에 대한 skinNo 추가
        /// </summary>
        public void AddNewSkin(int dNo, int skinNo)
        {
            if (dtNewDragonSkin == null) {
                dtNewDragonSkin = new Dictionary<string, List<int>>();
            }

            // Skin numbers are not deduplicated, so adding the same skin twice stores it twice;
            // ClearNewSkin removes both together.
            var dNoKey = dNo.ToString();
            if (!dtNewDragonSkin.ContainsKey(dNoKey)) {
                dtNewDragonSkin.Add(dNoKey, new List<int>());
            }

            dtNewDragonSkin[dNoKey].Add(skinNo);
        }

        public void ClearNewSkin(int dNo)
        {
            // Empties the list but keeps its key, so dtNewDragonSkin.Count stays above zero; this
            // is why IsNewSkin checks list lengths.
            var dNoKey = dNo.ToString();
            if (dtNewDragonSkin == null || !dtNewDragonSkin.ContainsKey(dNoKey))
            {
                return;
            }

            dtNewDragonSkin[dNoKey].Clear();
        }

        public bool IsNewSkin(int? dNo = null, int? skinNo = null)
        {
            if (dtNewDragonSkin == null || dtNewDragonSkin.Count == 0) {
                return false;
            }

            // With a dNo, that dragon's list must be non-empty, and when skinNo is also given it
            // must contain that skin. A skinNo without a dNo is ignored and falls through to the
            // any-list check.
            if (dNo.HasValue)
            {
                var dNoKey = dNo.Value.ToString();
                if (dtNewDragonSkin.ContainsKey(dNoKey) && dtNewDragonSkin[dNoKey].Count > 0) {
                    if (skinNo.HasValue) {
                        if (dtNewDragonSkin[dNoKey].Contains(skinNo.Value)) {
                            return true;
                        }
                    } else {
                        return true;
                    }
                }
            } else {
                // Without arguments only non-empty lists count, so keys emptied by ClearNewSkin
                // do not.
                foreach (var item in dtNewDragonSkin) {
                    if (item.Value.Count > 0) {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion Skin

        #region Deco

        /// <summary>
        /// DB 상에서 데코번호 넣어주기
        /// 이거 안해주면 없는 것을 의미.
        /// </summary>
        public void AddNewDeco(int decoNo)
        {
            if (ltNewDragonDeco == null) {
                ltNewDragonDeco = new List<int>();
            }

            // Unlike skins and episodes, decoration numbers are deduplicated.
            if (!ltNewDragonDeco.Contains(decoNo)) {
                ltNewDragonDeco.Add(decoNo);
            }
        }

        public void ClearNewDeco(int decoNo)
        {
            // Removes just this decoration, whereas skin and episode markers are cleared per
            // dragon.
            if (ltNewDragonDeco == null || !ltNewDragonDeco.Contains(decoNo))
            {
                return;
            }

            ltNewDragonDeco.Remove(decoNo);
        }

        public bool IsNewDeco(int? decoNo = null)
        {
            if (ltNewDragonDeco == null || ltNewDragonDeco.Count == 0) {
                return false;
            }

            // With no argument, any stored decoration counts; otherwise only the given number
            // does.
            if (decoNo.HasValue) {
                return ltNewDragonDeco.Contains(decoNo.Value);
            }

            return true;
        }

        #endregion Deco

        #region Episodes

        /// <summary>
        /// DB 상 key : dNo, value : list<episode no>
        /// 새 에피소드 내용은 DB로 가지고 있자.
        /// 가지고 있다고는 하지만, 새롭지 않은 경우는 추가하지 않는다.
        /// </summary>
        public void AddNewEpisode(CfgEpisode cfgEpisode)
        {
            if (dtNewEpisode == null) {
                dtNewEpisode = new Dictionary<string, List<int>>();
            }

            // Filed under the episode's own dragon_no, not the dragon that triggered it. There is
            // no duplicate check, so callers that must avoid repeats test IsNewEpisode first.
            var dNoKey = cfgEpisode.dragon_no.ToString();
            if (!dtNewEpisode.ContainsKey(dNoKey)) {
                dtNewEpisode.Add(dNoKey, new List<int>());
            }

            dtNewEpisode[dNoKey].Add(cfgEpisode.no);
        }

        public void ClearNewEpisode(int dNo)
        {
            // Keeps the emptied list under its key, as ClearNewSkin does.
            var dNoKey = dNo.ToString();
            if (dtNewEpisode == null || !dtNewEpisode.ContainsKey(dNoKey))
            {
                return;
            }

            dtNewEpisode[dNoKey].Clear();
        }

        public bool IsNewEpisode(int? dNo = null, int? episodeNo = null)
        {
            if (dtNewEpisode == null || dtNewEpisode.Count == 0) {
                return false;
            }

            // With a dNo, the search covers only that dragon's list. With only an episodeNo, it
            // searches every dragon's list, as AddEpsiodeReward does. With neither, any non-empty
            // list counts.
            if (dNo.HasValue) {
                var dNoKey = dNo.Value.ToString();
                if (dtNewEpisode.ContainsKey(dNoKey) && dtNewEpisode[dNoKey].Count > 0) {
                    if (episodeNo.HasValue) {
                        if (dtNewEpisode[dNoKey].Contains(episodeNo.Value)) {
                            return true;
                        }
                    } else {
                        return true;
                    }
                }
            } else if (episodeNo.HasValue) {
                foreach (var item in dtNewEpisode) {
                    if (item.Value.Contains(episodeNo.Value)) {
                        return true;
                    }
                }
            } else {
                foreach (var item in dtNewEpisode) {
                    if (item.Value.Count > 0) {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion Episodes

        #region Red

        /// <summary>
        /// red의 사실은 리워드를 처리하지 않은 에피소드가 있고, 처리 가능해 졌을 경우이다.
        /// </summary>
        public bool IsRedEpisode(int? dNo = null, int? episodeNo = null)
        {
            CfgEpisode cfgEpisode = null;
            List<CfgEpisode> ltCfgEpisode = null;

            // With a dNo, any episode of that dragon that is unrewarded with its condition met is
            // red, without checking ownership, and episodeNo is ignored. With only an episodeNo,
            // just that episode is tested. With neither, all episodes are scanned but only those
            // of owned dragons count.
            if (dNo.HasValue)
            {
                ltCfgEpisode = CfgEpisode.GetEpisodes(dNo.Value);
                for (int i = 0; i < ltCfgEpisode.Count; i++)
                {
                    cfgEpisode = ltCfgEpisode[i];
                    if (!SingletoneObject<DragonController>.Instance.IsEpisodeRewarded(cfgEpisode.no) && cfgEpisode.ConditionSatisfied)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (episodeNo.HasValue)
                {
                    cfgEpisode = CfgEpisode.Get(episodeNo.Value);
                    return !SingletoneObject<DragonController>.Instance.IsEpisodeRewarded(cfgEpisode.no) && cfgEpisode.ConditionSatisfied;
                }
                else
                {
                    ltCfgEpisode = DataManager.GetCfgList<CfgEpisode>();
                    if (ltCfgEpisode != null) {
                        for (int i = 0; i < ltCfgEpisode.Count; i++) {
                            cfgEpisode = ltCfgEpisode[i];
                            if (!SingletoneObject<DragonController>.Instance.IsHaveDragron(cfgEpisode.dragon_no)) {
                                continue;
                            }
                            if (!SingletoneObject<DragonController>.Instance.IsEpisodeRewarded(cfgEpisode.no) && cfgEpisode.ConditionSatisfied)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        #endregion Red
    }
}
