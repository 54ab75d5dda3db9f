using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityCustomDebug;

public class BuildingController : SingletoneObject<BuildingController>
{
    private readonly List<int> SPECAIL_BUILDING_NUMBER = new List<int>() { 1003, 1004, 1012, 1500 };

    private const string PATH_BUILDING_PREFAB = "Base/Map/Prefabs/Building";
    private const string PATH_LOCK_AREA_PREFAB = "Base/Map/Prefabs/LockArea";

    public bool SetBuildingClover;

    public string BuildingDefaultSkin { get; private set; }

    private List<MapLockArea> ltMapLockAreaPool = new List<MapLockArea>();

    public Dictionary<Vector2, MapLockArea> dtMapLockAreas = new Dictionary<Vector2, MapLockArea>();

    /// <summary>
    /// Returns the first inactive lock area, or makes a new one when none is free.
    /// </summary>
    private MapLockArea PeekMapLockAreaInPool
    {
        get
        {
            MapLockArea tmpMapLockArea = null;
            if (ltMapLockAreaPool.Count == 0)
            {
                tmpMapLockArea = CreateLockArea();
            }
            else
            {
                tmpMapLockArea = ltMapLockAreaPool.Find(item => UIHelper.IsActiveSelf(item) == false);

                if (null == tmpMapLockArea)
                {
                    tmpMapLockArea = CreateLockArea();
                }
            }

            return tmpMapLockArea;
        }
    }

    private Dictionary<string, MapLockAreaInfo> dtDefaultMapLockAreaInfo = null;

    public MapLockArea CreateLockArea()
    {
        var pfMapLockArea = ResourceManager.Instance.Load<GameObject>(PATH_LOCK_AREA_PREFAB);

        GameObject tmpMapLockArea = GameObject.Instantiate(pfMapLockArea);
        UIHelper.SetParent(tmpMapLockArea, MapManager.Instance.LockParent);

        MapLockArea tmpLockArea = tmpMapLockArea.GetComponent<MapLockArea>();
        if (null == tmpLockArea)
        {
            tmpLockArea = tmpMapLockArea.AddComponent<MapLockArea>();
        }

        if (false == ltMapLockAreaPool.Contains(tmpLockArea))
        {
            ltMapLockAreaPool.Add(tmpLockArea);
        }

        return tmpLockArea;
    }

    /// <summary>
    /// Rebuilds the locked expansion areas. The lock data is parsed once and cached, so later calls
    /// reuse the first result.
    /// </summary>
    public void DrawLockAreas(Dictionary<Vector2, ExtendMapInfo> dtLock)
    {
        const bool isBundleRead = true;

        if (null == dtDefaultMapLockAreaInfo)
        {
            string json = null;
            if (true == isBundleRead)
            {
                AssetBundle readAsset = ResourceManager.Instance.GetBundle("base/map");
                if (null != readAsset)
                {
                    TextAsset textAsset = readAsset.LoadAsset("Assets/_bundle/Base/Map/LockData.txt") as TextAsset;
                    if (null != textAsset)
                    {
                        json = textAsset.text;
                    }
                }
            }
            else
            {
                json = File.ReadAllText(string.Format(@"{0}/_Bundle/Base/Map/LockData.txt", Application.dataPath));
            }

            dtDefaultMapLockAreaInfo = JsonHelper.Deserialize<Dictionary<string, MapLockAreaInfo>>(json);
        }

        //해금되었던 위치 재활용.
        foreach (KeyValuePair<Vector2, MapLockArea> item in dtMapLockAreas)
        {
            item.Value.Init();
        }

        dtMapLockAreas.Clear();

        // Deactivating the whole pool makes every area available again to PeekMapLockAreaInPool.
        for (int i = 0; i < ltMapLockAreaPool.Count; i++)
        {
            UIHelper.SetActive(ltMapLockAreaPool[i], false);
        }//최신화 하기전 비활성화한다.

        //해금 위치
        string key = null;
        MapLockArea tmpMapLockArea = null;
        MapLockAreaInfo tmpMapLockAreaInfo = null;
        foreach (KeyValuePair<Vector2, ExtendMapInfo> item in dtLock)
        {
            // Areas already unlocked get no object.
            if (item.Value.Complete == true)
            {
                continue;
            }

            // A position such as (3, 5) becomes the key "3_5".
            key = string.Format("{0}_{1}", item.Key.x, item.Key.y);
            
            // TryGetValue sets the out value to null on a miss, so a previous iteration's info is
            // never reused. A hit writes sprite and rotation into the caller's ExtendMapInfo.
            dtDefaultMapLockAreaInfo.TryGetValue(key, out tmpMapLockAreaInfo);
            if (tmpMapLockAreaInfo != null)
            {
                item.Value.spriteName = tmpMapLockAreaInfo.spriteName;
                item.Value.rotate     = tmpMapLockAreaInfo.rotate;
            }

            tmpMapLockArea = PeekMapLockAreaInPool;

            tmpMapLockArea.SetData(item.Value);

            dtMapLockAreas[item.Key] = tmpMapLockArea;
        }

        // InitData runs only after every area has been placed and recorded.
        foreach (KeyValuePair<Vector2, MapLockArea> item in dtMapLockAreas)
        {
            item.Value.InitData();
        }
    }

    /// <summary>
    /// Only drops the entry. The object stays active and is not offered again until DrawLockAreas
    /// deactivates the pool.
    /// </summary>
    public void RemoveLockArea(Vector2 vecKey)
    {
        if (dtMapLockAreas.ContainsKey(vecKey) == true)
        {
            dtMapLockAreas.Remove(vecKey);
        }
    }

    private List<BuildingInfo> ltBuildingInfo = new List<BuildingInfo>();

    private List<MapBuilding> ltMapBuildingPool = new List<MapBuilding>();
    private Dictionary<Int64, MapBuilding> dtMapBuilding = new Dictionary<Int64, MapBuilding>();

    private List<MapBuilding> ltBuildingsNotBlockedAround = new List<MapBuilding>();

    /// <summary>
    /// Built lazily and rebuilt only when empty. Buildings added or removed later are not reflected
    /// until Init or DrawBuildings clears it. When no building qualifies, it is rescanned on every
    /// access.
    /// </summary>
    public List<MapBuilding> BuildingsNotBlockedAround
    {
        get
        {
            if (ltBuildingsNotBlockedAround.Count == 0)
            {
                foreach (KeyValuePair<Int64, MapBuilding> item in dtMapBuilding)
                {
                    if (null == item.Value.BuildingInfo || 0 == item.Value.CfgBuild.door || false == item.Value.IsNotBlockedAround)
                    {
                        continue;
                    }

                    ltBuildingsNotBlockedAround.Add(item.Value);
                }
            }

            return ltBuildingsNotBlockedAround;
        }
    }

    public MapDragonHall mapDragonHall { get; private set; }
    public MapDelivery mapDelivery { get; private set; }
    public MapBuilding mapStorage { get; private set; }
    public MapDock mapAirport { get; private set; }
    public MapDragonSummon mapDragonSummon { get; private set; }
    public MapBank mapBank { get; private set; }
    public MapBuilding mapMarket { get; private set; }
    public MapAnimalCenter mapAnimalCenter { get; private set; }

    /// <summary>
    /// 공공건물 카운팅.
    /// </summary>
    public int PublicBuildingCount
    {
        // Recomputed on every access from the placed buildings.
        get
        {
            int count = 0;
            foreach (KeyValuePair<Int64, MapBuilding> item in dtMapBuilding)
            {
                if (item.Value.CfgBuild != null && item.Value.CfgBuild.IsPublic)
                {
                    count += 1;
                }
            }

            return count;
        }
    }

    private List<MapBuilding> ltOnUpdateBuilding = new List<MapBuilding>();
    private List<MapBuilding> ltRefreshItemBuilding = new List<MapBuilding>();

    /// <summary>
    /// New-building marks per shop tab, keyed by shop type as a string and holding no_re values.
    /// </summary>
    [Serializable]
    public class NotificationInfo
    {
        public Dictionary<string, List<int>> dtBuilding;

        public bool IsNew
        {
            get
            {
                // Only shop tabs 1 to 6 are checked.
                for (int i = 1; i <= 6; ++i)
                {
                    if (IsNewTab(i))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool IsNewTab(int shopType)
        {
            if (dtBuilding == null || dtBuilding.Count == 0)
            {
                return false;
            }

            string key = shopType.ToString();
            return dtBuilding.ContainsKey(key) && dtBuilding[key].Count > 0;
        }

        public bool IsNewDecoTab(int decoType)
        {
            // Decorations live in shop type 4.
            int shopType = 4;
            if (IsNewTab(shopType) == false)
            {
                return false;
            }

            string key = shopType.ToString();
            CfgBuild cfgBuild = null;
            for (int i = 0; i < dtBuilding[key].Count; ++i)
            {
                cfgBuild = CfgBuild.Get(dtBuilding[key][i]);
                if ((int)cfgBuild.DecoType == decoType)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsNewBuilding(CfgBuild cfgBuild)
        {
            if (IsNewTab(cfgBuild.shop_type) == false)
            {
                return false;
            }

            string key = cfgBuild.shop_type.ToString();
            for (int i = 0; i < dtBuilding[key].Count; ++i)
            {
                if (dtBuilding[key][i] == cfgBuild.no_re)
                {
                    return true;
                }
            }

            return false;
        }

        public void AddBuilding(CfgBuild cfgBuild)
        {
            if (dtBuilding == null)
            {
                dtBuilding = new Dictionary<string, List<int>>();
            }

            string key = cfgBuild.shop_type.ToString();
            if (dtBuilding.ContainsKey(key) == false)
            {
                dtBuilding.Add(key, new List<int>());
            }

            // The same building is never listed twice in a tab.
            if (dtBuilding[key].Contains(cfgBuild.no_re) == false)
            {
                dtBuilding[key].Add(cfgBuild.no_re);
            }
        }

        /// <summary>
        /// Empties the tab's list but keeps its key.
        /// </summary>
        public void ClearBuilding(int shopType)
        {
            if (IsNewTab(shopType))
            {
                string key = shopType.ToString();
                dtBuilding[key].Clear();
            }
        }
    }

    public NotificationInfo Notification { get; private set; }

    /// <summary>
    /// Falls back to an empty NotificationInfo when nothing is saved or the saved text yields null.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // Used until DrawBuildings reads the configured default skin.
        BuildingDefaultSkin = "skin_basic";

        string jsonData = null;

        jsonData = UserPrefs.GetString(EUserPrefs.NEW_NOTIFICATION_BUIDLING);
        if (!string.IsNullOrEmpty(jsonData))
        {
            Notification = JsonHelper.Deserialize<NotificationInfo>(jsonData);
        }

        if (Notification == null)
        {
            Notification = new NotificationInfo();
        }
    }

    /// <summary>
    /// Only buildings registered through AddUpdateMapBuilding are ticked each frame.
    /// </summary>
    private void Update()
    {
        for (int i = 0; i < ltOnUpdateBuilding.Count; ++i)
        {
            ltOnUpdateBuilding[i].OnUpdate();
        }
    }

    public override void OnDestroyObject()
    {
        string jsonString = null;

        // Saved while at least one mark remains; emptied once all are cleared.
        if (Notification.IsNew)
        {
            jsonString = JsonHelper.Serialize(Notification);
            UserPrefs.SetString(EUserPrefs.NEW_NOTIFICATION_BUIDLING, jsonString);
        }
        else
        {
            UserPrefs.SetString(EUserPrefs.NEW_NOTIFICATION_BUIDLING, string.Empty);
        }

        base.OnDestroyObject();
    }

    protected override void SceneLoadedEvent(Scene scene, LoadSceneMode SceneMode)
    {
        base.SceneLoadedEvent(scene, SceneMode);

        // Items are refreshed on every scene load for buildings registered through
        // AddRefreshItemMapBuilding.
        RefreshItemMapBuilding();
    }

    /// <summary>
    /// Resets buildings and lock areas and empties the caches. Pooled objects stay in their pools.
    /// </summary>
    public void Init()
    {
        ltBuildingsNotBlockedAround.Clear();
        ltOnUpdateBuilding.Clear();
        ltRefreshItemBuilding.Clear();

        foreach (KeyValuePair<Int64, MapBuilding> item in dtMapBuilding)
        {
            item.Value.Init();
        }

        dtMapBuilding.Clear();

        foreach (KeyValuePair<Vector2, MapLockArea> item in dtMapLockAreas)
        {
            item.Value.Init();
        }

        dtMapLockAreas.Clear();
    }

    private MapBuilding PeekMapBuildingInPool(CfgBuild cfgBuild)
    {
        MapBuilding tmpBuilding = null;
        // With an empty pool there is nothing to search, so a new object is made directly.
        if (ltMapBuildingPool.Count == 0)
        {
            tmpBuilding = CreateBuilding(cfgBuild);
        }
        else
        {
            Type type = null;

            if (cfgBuild.BuildingType == EBuildingType.FIELD)
            {
                type = typeof(MapField);
            }
            else if (cfgBuild.BuildingType == EBuildingType.PUBLIC)
            {
                type = typeof(MapPublicBuilding);
            }
            else if (cfgBuild.BuildingType == EBuildingType.FENCE
                || cfgBuild.BuildingType == EBuildingType.FENCE_THICK
                || cfgBuild.BuildingType == EBuildingType.FENCE_LIGHT)
            {
                type = typeof(MapFence);
            }
            else if (cfgBuild.BuildingType == EBuildingType.MINE)
            {
                type = typeof(MapMine);
            }
            else if (cfgBuild.BuildingType == EBuildingType.FARM)
            {
                type = typeof(MapFarm);
            }
            else if (cfgBuild.BuildingType == EBuildingType.FACTORY)
            {
                type = typeof(MapFactory);
            }
            else if (cfgBuild.BuildingType == EBuildingType.DELIVERY)
            {
                type = typeof(MapDelivery);
            }
            else if (cfgBuild.BuildingType == EBuildingType.AIRPORT)
            {
                type = typeof(MapDock);
            }
            else if (cfgBuild.BuildingType == EBuildingType.BANK)
            {
                type = typeof(MapBank);
            }
            else if (cfgBuild.BuildingType == EBuildingType.ANIMAL_CENTER)
            {
                type = typeof(MapAnimalCenter);
            }
            else if (cfgBuild.BuildingType == EBuildingType.SUMMON)
            {
                type = typeof(MapDragonSummon);
            }
            else if (cfgBuild.BuildingType == EBuildingType.DRAGON_HALL)
            {
                type = typeof(MapDragonHall);
            }
            else if (cfgBuild.BuildingType == EBuildingType.LUCKY_SHOP)
            {
                type = typeof(MapLuckyShop);
            }
            else
            {
                type = typeof(MapBuilding);
            }

            // Matching is by exact component type, inactive state and the prefab that CreateBuilding
            // would instantiate, which names the object. The type picked above must agree with the
            // component CreateBuilding adds, or pooled objects are never reused. A reused object is
            // reset with Init; a new one is not.
            GameObject pfMapBuilding = SPECAIL_BUILDING_NUMBER.Contains(cfgBuild.no_re) ? ResourceManager.Instance.Load<GameObject>($"{PATH_BUILDING_PREFAB}_{cfgBuild.no_re}") : null;
            string cloneName = (pfMapBuilding != null ? pfMapBuilding : ResourceManager.Instance.Load<GameObject>(PATH_BUILDING_PREFAB)).name + "(Clone)";
            tmpBuilding = ltMapBuildingPool.Find(item => item.GetType() == type && UIHelper.IsActiveSelf(item) == false && item.name == cloneName);

            if (tmpBuilding == null)
            {
                tmpBuilding = CreateBuilding(cfgBuild);
            }
            else
            {
                tmpBuilding.Init();
            }
        }

        return tmpBuilding;
    }

    private MapBuilding CreateBuilding(CfgBuild cfgBuild)
    {
        GameObject pfMapBuilding = null;

        // These numbers try their own prefab, such as the path ending in "_1003". If that load
        // yields null, the shared building prefab is used.
        if (SPECAIL_BUILDING_NUMBER.Contains(cfgBuild.no_re))
        {
            string path = $"{PATH_BUILDING_PREFAB}_{cfgBuild.no_re}";
            pfMapBuilding = ResourceManager.Instance.Load<GameObject>(path);
        }

        if (pfMapBuilding == null)
        {
            pfMapBuilding = ResourceManager.Instance.Load<GameObject>(PATH_BUILDING_PREFAB);
        }
        
        GameObject tmpMapBuilding = GameObject.Instantiate(pfMapBuilding);
        UIHelper.SetParent(tmpMapBuilding, MapManager.Instance.BuildingParent);

        MapBuilding tmpMapBuildingClass = null;
        if (cfgBuild.BuildingType == EBuildingType.FIELD)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapField>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapField>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.MINE)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapMine>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapMine>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.PUBLIC)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapPublicBuilding>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapPublicBuilding>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.FENCE
            || cfgBuild.BuildingType == EBuildingType.FENCE_THICK
            || cfgBuild.BuildingType == EBuildingType.FENCE_LIGHT)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapFence>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapFence>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.FARM)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapFarm>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapFarm>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.FACTORY)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapFactory>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapFactory>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.DELIVERY)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapDelivery>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapDelivery>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.AIRPORT)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapDock>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapDock>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.BANK)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapBank>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapBank>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.ANIMAL_CENTER)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapAnimalCenter>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapAnimalCenter>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.SUMMON)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapDragonSummon>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapDragonSummon>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.DRAGON_HALL)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapDragonHall>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapDragonHall>();
            }
        }
        else if (cfgBuild.BuildingType == EBuildingType.LUCKY_SHOP)
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapLuckyShop>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapLuckyShop>();
            }
        }
        else
        {
            tmpMapBuildingClass = tmpMapBuilding.GetComponent<MapBuilding>();
            if (null == tmpMapBuildingClass)
            {
                tmpMapBuildingClass = tmpMapBuilding.AddComponent<MapBuilding>();
            }
        }

        // Every object made here joins the pool, so it is reused after being deactivated instead
        // of being instantiated again.
        if (false == ltMapBuildingPool.Contains(tmpMapBuildingClass))
        {
            ltMapBuildingPool.Add(tmpMapBuildingClass);
        }

        return tmpMapBuildingClass;
    }

    public MapBuilding CreateBuilding(BuildingInfo buildingInfo)
    {
        MapBuilding mapBuilding = PeekMapBuildingInPool(buildingInfo.CfgBuild);
        mapBuilding.SetBuilding(buildingInfo, buildingInfo.CfgBuild);

        return mapBuilding;
    }

    public MapBuilding CreateBuildingForEditAdmin(CfgBuild cfgBuiid)
    {
        MapBuilding mapBuilding = PeekMapBuildingInPool(cfgBuiid);

        // The edit tool gets a BuildingInfo built from the config alone, with zeroed fields.
        BuildingInfo buildingInfo = new BuildingInfo(cfgBuiid, 0, 0);
        mapBuilding.SetBuilding(buildingInfo, buildingInfo.CfgBuild);

        return mapBuilding;
    }

    /// <summary>
    /// Redraws every building from the user's list. Key-building references are cleared first
    /// because AddMapBuilding sets them again for each building it sees.
    /// </summary>
    public void DrawBuildings(List<BuildingInfo> ltUserBuildingInfo)
    {
        BuildingDefaultSkin = CfgSettingValue.GetValue("BuildingDefaultSkin");

        mapDragonHall = null;
        mapDelivery = null;
        mapStorage = null;
        mapAirport = null;
        mapDragonSummon = null;
        mapBank = null;
        mapMarket = null;
        mapAnimalCenter = null;

        ltBuildingsNotBlockedAround.Clear();
        ltOnUpdateBuilding.Clear();
        ltRefreshItemBuilding.Clear();

        foreach (KeyValuePair<Int64, MapBuilding> item in dtMapBuilding)
        {
            item.Value.Init();
        }

        dtMapBuilding.Clear();

        // Every pooled object is deactivated before the list is read, because
        // PeekMapBuildingInPool only hands out inactive ones.
        int cntPool = ltMapBuildingPool.Count;
        for (int i = 0; i < cntPool; ++i) {
            UIHelper.SetActive(ltMapBuildingPool[i], false);//최신화 하기전 비활성화한다.
        }//비활성화 
         //맵건물정보에서 로드하여 그리고 사용하지 않는 오브젝트 비활성화.// 최신화 과정.


        ltBuildingInfo = ltUserBuildingInfo;
        BuildingInfo buildingInfo = null;
        MapBuilding mapBuilding = null;
        int reputation = 0;
        for (int i = 0; i < ltBuildingInfo.Count; i++) {//최신화.
            buildingInfo = ltBuildingInfo[i];
            // Stored buildings (store == 1) are neither drawn nor counted toward reputation.
            if (buildingInfo.store == 1) continue;

            mapBuilding = PeekMapBuildingInPool(buildingInfo.CfgBuild);
            mapBuilding.SetBuilding(buildingInfo, buildingInfo.CfgBuild);//맵 건물에 건물 정보를 넣는다.

            // 시장 소개로 명성 보유량을 산출한다.
            if (buildingInfo.et == 0)
            {
                if (buildingInfo.CfgBuild.reputation > 0)
                {
                    reputation += buildingInfo.CfgBuild.reputation;
                }

                if (buildingInfo.CfgBuild.BuildingType == EBuildingType.COLLECTION)
                {
                    for(int k = 1; k <= buildingInfo.lv; ++k)
                    {
                        var cfgObj = CfgCollectBuildLv.Get(buildingInfo.bNo, k);
                        reputation += cfgObj.plus_reputation;
                    }
                }
            }

            AddMapBuilding(buildingInfo.bIdx, mapBuilding);//생성과 갱신
        }

        UserManager.Instance.SetReputation(reputation);

        MessageManager.NotifyObservers("MAP_DRAW_BUILDING_COMPLETE");
    }

    /// <summary>
    /// Daily attendance reward. Only placed buildings of shop type 4 count, each worth sell_price ×
    /// 5. Example: sell prices 100 and 200 give 1500; with daily_evaluation_price 3000 the ratio is
    /// 0.5. The outputs stay 0 if the level or rate table is missing.
    /// </summary>
    public void GetAttendanceRewardCash(out int StarCount, out int RewardCash)
    {
        StarCount = 0;
        RewardCash = 0;

        int dollarSum = 0;
        foreach (KeyValuePair<Int64, MapBuilding> dic in dtMapBuilding)
        {
            if (dic.Value.BuildingInfo == null)
            {
                HDebug.SLogError("dic.Value.BuildingInfo 값이 null이다.");
                continue;
            }

            CfgBuild cb = CfgBuild.Get(dic.Value.BuildingNo);
            if (cb == null)
            {
                HDebug.SLogError("cb 값이 null이다.");
                continue;
            }

            if (dic.Value.BuildingInfo.store == 1)
            {
                continue;
            }

            if (cb.shop_type != 4)
            {
                continue;
            }

            dollarSum += cb.sell_price * 5;
        }

        CfgLv cl = CfgLv.Get(UserManager.USER.lv);
        if (cl == null)
        {
            HDebug.SLogError("cl 값이 null이다.");
            return;
        }

        // A daily_evaluation_price of zero gives infinity or NaN here. Neither value is below any
        // evaluation_ratio, so the loop leaves StarCount at the table size.
        float starPercent = (float)dollarSum / (float)cl.daily_evaluation_price;

        List<CfgDailyRate> cdrList = DataManager.GetCfgList<CfgDailyRate>();
        if (cdrList == null)
        {
            HDebug.SLogError("cdrList 값이 null이다.");
            return;
        }

        // This walk assumes cdrList is ordered by ascending evaluation_ratio. An exact match takes
        // that grade, the first larger ratio takes the grade before it, and a ratio past every row
        // keeps the table size.
        StarCount = cdrList.Count; // 기본 값은 전부 맞춘 값으로
        for (int i = 0; i < cdrList.Count; i++)
        {
            // 만약 값이랑 일치 한다면?
            if (starPercent == cdrList[i].evaluation_ratio)
            {
                // 바로 그 등급이다.
                StarCount = cdrList[i].grade;
                break;
            }

            // 만약 미만이라면? 
            if (starPercent < cdrList[i].evaluation_ratio)
            {
                // 이전 등급.
                StarCount = cdrList[i].grade - 1;
                break;
            }
        }

        float rewardPercent = CfgDailyRate.Get(StarCount).reward_ratio;
        float rewardCash = cl.daily_reward_value;
        float result = rewardPercent * rewardCash;

        // Rounds up, so 0.25 × 150 = 37.5 pays 38.
        RewardCash = Mathf.CeilToInt(result);
    }

    /// <summary>
    /// Schedules alerts only for buildings of the given type whose et is not later than serverTime.
    /// Each queue entry ending after serverTime gets one alert at its et. Mines, farms and
    /// factories use the product push and fields use the harvest push; other types get none. Stored
    /// buildings are included, since the list is the full user list.
    /// </summary>
    public void SetNotificationProduct(EBuildingType type, int serverTime)
    {
        for (int i = 0; i < ltBuildingInfo.Count; ++i)
        {
            if (ltBuildingInfo[i].et > serverTime)
            {
                continue;
            }

            if (ltBuildingInfo[i].qu.Count < 0)
            {
                continue;
            }

            if (ltBuildingInfo[i].CfgBuild.BuildingType != type)
            {
                continue;
            }

            switch (ltBuildingInfo[i].CfgBuild.BuildingType)
            {
                case EBuildingType.MINE:
                case EBuildingType.FARM:
                case EBuildingType.FACTORY:
                    for (int q = 0; q < ltBuildingInfo[i].qu.Count; ++q)
                    {
                        if (ltBuildingInfo[i].qu[q].et > serverTime)
                        {
                            LocalNotificationManager.Instance.SetNotification(EPushType.PUSH_PRODUCT, ltBuildingInfo[i].qu[q].et, ltBuildingInfo[i].qu[q].pNo);
                        }
                    }
                    break;

                case EBuildingType.FIELD:
                    for (int q = 0; q < ltBuildingInfo[i].qu.Count; ++q)
                    {
                        if (ltBuildingInfo[i].qu[q].et > serverTime)
                        {
                            LocalNotificationManager.Instance.SetNotification(EPushType.PUSH_HARVEST, ltBuildingInfo[i].qu[q].et, ltBuildingInfo[i].qu[q].pNo);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Replaces any building already stored under bIdx. The casts rely on CreateBuilding having
    /// added the matching component for each type; storage and market stay plain MapBuilding.
    /// </summary>
    public void AddMapBuilding(Int64 bIdx, MapBuilding mapBuilding)
    {
        dtMapBuilding[bIdx] = mapBuilding;

        if (false == ltMapBuildingPool.Contains(mapBuilding))
        {
            ltMapBuildingPool.Add(mapBuilding);
        }

        CfgBuild cfgBuild = mapBuilding.CfgBuild;

        if (cfgBuild.BuildingType == EBuildingType.DRAGON_HALL)
        {
            mapDragonHall = (MapDragonHall) mapBuilding;
        }
        else if (cfgBuild.BuildingType == EBuildingType.DELIVERY)
        {
            mapDelivery = (MapDelivery) mapBuilding;
        }
        else if (cfgBuild.BuildingType == EBuildingType.STORAGE)
        {
            mapStorage = mapBuilding;
        }
        else if (cfgBuild.BuildingType == EBuildingType.AIRPORT)
        {
            mapAirport = (MapDock) mapBuilding;
        }
        else if (cfgBuild.BuildingType == EBuildingType.SUMMON)
        {
            mapDragonSummon = (MapDragonSummon) mapBuilding;
        }
        else if (cfgBuild.BuildingType == EBuildingType.BANK)
        {
            mapBank = (MapBank) mapBuilding;
        }
        else if (cfgBuild.BuildingType == EBuildingType.MARKET)
        {
            mapMarket = mapBuilding;
        }
        else if (cfgBuild.BuildingType == EBuildingType.ANIMAL_CENTER)
        {
            mapAnimalCenter = (MapAnimalCenter)mapBuilding;
        }

        if ((mapBuilding.BuildingInfo != null && mapBuilding.BuildingInfo.et > 0)
            || (mapBuilding.BuildingInfo.qu.Count > 0))
        {
            AddUpdateMapBuilding(mapBuilding);
        }

        // Airports are always ticked by Update, whatever their state.
        if (mapBuilding.CfgBuild != null)
        {
            switch (mapBuilding.CfgBuild.BuildingType)
            {
                case EBuildingType.AIRPORT:
                    AddUpdateMapBuilding(mapBuilding);
                    break;
            }
        }
    }

    /// <summary>
    /// Deactivating returns the object to the pool for reuse. It also stops its updates and item
    /// refreshes.
    /// </summary>
    public void RemoveMapBuilding(Int64 bIdx)
    {
        MapBuilding mapBuilding = null;

        if (dtMapBuilding.ContainsKey(bIdx) == true)
        {
            mapBuilding = dtMapBuilding[bIdx];
            dtMapBuilding.Remove(bIdx);
        }

        if (null != mapBuilding)
        {
            UIHelper.SetActive(mapBuilding, false);
            RemoveUpdateMapBuilding(mapBuilding);
            RemoveRefreshItemMapBuilding(mapBuilding);
        }
    }

    /// <summary>
    /// Dictionary.Add throws if newbIdx is already present. Nothing happens when oldbIdx is
    /// unknown.
    /// </summary>
    public void ChangeBuildingIndex(Int64 oldbIdx, Int64 newbIdx)
    {
        if (dtMapBuilding.ContainsKey(oldbIdx) == true)
        {
            MapBuilding mapBuilding = dtMapBuilding[oldbIdx];
            dtMapBuilding.Remove(oldbIdx);
            dtMapBuilding.Add(newbIdx, mapBuilding);
        }
    }

    /// <summary>
    /// Goes through the singleton instance and does nothing when there is none. Duplicates are
    /// ignored.
    /// </summary>
    public void AddUpdateMapBuilding(MapBuilding value)
    {
        if (SingletoneObject<BuildingController>.Instance == null)
        {
            return;
        }

        if (SingletoneObject<BuildingController>.Instance.ltOnUpdateBuilding.Contains(value))
        {
            return;
        }

        SingletoneObject<BuildingController>.Instance.ltOnUpdateBuilding.Add(value);
    }

    public void RemoveUpdateMapBuilding(MapBuilding value)
    {
        if (ltOnUpdateBuilding.Contains(value))
        {
            ltOnUpdateBuilding.Remove(value);
        }
    }

    public void AddRefreshItemMapBuilding(MapBuilding value)
    {
        if (ltRefreshItemBuilding.Contains(value))
        {
            return;
        }

        ltRefreshItemBuilding.Add(value);
    }

    public void RemoveRefreshItemMapBuilding(MapBuilding value)
    {
        if (ltRefreshItemBuilding.Contains(value))
        {
            ltRefreshItemBuilding.Remove(value);
        }
    }

    public void RefreshItemMapBuilding()
    {
        for (int i = 0; i < ltRefreshItemBuilding.Count; ++i)
        {
            ltRefreshItemBuilding[i].RefreshItem();
        }
    }

    public void ActivateEditMode()
    {
        foreach (KeyValuePair<Int64, MapBuilding> item in dtMapBuilding)
        {
            item.Value.ActivateEditModeEvent();
        }

        foreach (KeyValuePair<Vector2, MapLockArea> item in dtMapLockAreas)
        {
            item.Value.ActivateEditModeEvent();
        }
    }

    public void DeactivateEditMode()
    {
        foreach (KeyValuePair<Int64, MapBuilding> item in dtMapBuilding)
        {
            item.Value.DeactivateEditModeEvent();
        }

        foreach (KeyValuePair<Vector2, MapLockArea> item in dtMapLockAreas)
        {
            item.Value.DeactivateEditModeEvent();
        }
    }

    public T GetMapBuilding<T>(Int64 bIdx) where T : MapBuilding
    {
        MapBuilding mapBuilding = GetMapBuilding(bIdx);
        if (null == mapBuilding)
        {
            return null;
        }

        // Convert.ChangeType returns a non-convertible object only when its runtime type is
        // exactly T, so T must be the building's own component type. Asking for MapBuilding on a
        // MapFarm, for example, throws InvalidCastException.
        return (T)Convert.ChangeType(mapBuilding, typeof(T));
    }

    public T GetMapBuilding<T>(int no) where T : MapBuilding
    {
        MapBuilding mapBuilding = GetMapBuilding(no);
        if (null == mapBuilding)
        {
            return null;
        }

        return (T)Convert.ChangeType(mapBuilding, typeof(T));
    }

    public MapBuilding GetMapBuilding(Int64 bIdx)
    {
        if (dtMapBuilding.ContainsKey(bIdx) == false)
        {
            return null;
        }

        return dtMapBuilding[bIdx];
    }

    /// <summary>
    /// Returns the first placed building with this number. When several share it, which one comes
    /// back depends on dictionary order.
    /// </summary>
    public MapBuilding GetMapBuilding(int no)
    {
        return dtMapBuilding.Values.FirstOrDefault(mapBuilding => (null != mapBuilding.BuildingInfo) && (mapBuilding.BuildingNo == no));
    }

    /// <summary>
    /// Resolves a building by config number. For non-multi buildings it uses the plain number
    /// lookup. For multi buildings it filters by no_re and sorts by bIdx; with lastBuild true the
    /// lowest bIdx comes first, otherwise the highest.
    /// </summary>
    public MapBuilding GetMapBuilding(int no_re, bool lastBuild = true) {
        CfgBuild build = CfgBuild.Get(no_re);

        if (build.is_multi == 0) {
            return GetMapBuilding(no_re);
        }

        var mapBuildings = dtMapBuilding.Values.ToList();

        mapBuildings.RemoveAll(building => building.CfgBuild.no_re != no_re);
        if (lastBuild) {
            mapBuildings.Sort((x, y) => x.BuildingInfo.bIdx < y.BuildingInfo.bIdx ? -1 : 1);
        } else {
            mapBuildings.Sort((x, y) => x.BuildingInfo.bIdx > y.BuildingInfo.bIdx ? -1 : 1);
        }

        if (mapBuildings.Count > 0) {
            return mapBuildings[0];
        }

        return null;
    }

    public BuildingInfo GetBuildingInfo(Int64 bIdx)
    {
        MapBuilding mapBuilding = GetMapBuilding(bIdx);
        if (null == mapBuilding)
        {
            return null;
        }

        return mapBuilding.BuildingInfo;
    }

    public BuildingInfo GetStoreBuildingInfo(int bNo)
    {
        return UserManager.USER.buildings.Find(d => (d.bNo == bNo && d.store == 1));
    }

    public bool IsAlreadyBuiltBuilding(int buildNo)
    {
        foreach (KeyValuePair<Int64, MapBuilding> item in dtMapBuilding)
        {
            if ((item.Value.BuildingInfo != null) && (buildNo == item.Value.BuildingNo))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts placed buildings whose is_multi equals the argument. Non-positive is_multi never
    /// counts, so passing 0 returns 0.
    /// </summary>
    public int SameBuildingCount(int isMulti)
    {
        int result = 0;
        foreach (KeyValuePair<Int64, MapBuilding> item in dtMapBuilding)
        {
            if (item.Value.BuildingInfo == null)
            {
                continue;
            }

            CfgBuild cfgBuild = CfgBuild.Get(item.Value.BuildingNo);
            if ((cfgBuild == null) || (cfgBuild.is_multi <= 0))
            {
                continue;
            }

            if (isMulti != cfgBuild.is_multi)
            {
                continue;
            }

            result++;
        }

        return result;
    }

    /// <summary>
    /// Picks the tile next to the building's standard tile for an assisting field or deco. Tile
    /// states below UNAVAILABLE count as free, so this depends on the order of ETileState.
    /// </summary>
    public MapTile AssistTileFieldAndDeco(MapBuilding mapBuilding)
    {
        MapTile targetTile = null;
        int maxCount = 0;

        EBuildingType type = mapBuilding.CfgBuild.BuildingType;
        MapTile tmpTile = null;

        List<MapTile> ltNearTiles = mapBuilding.StandardTile.NearTiles;
        for(int i = 0; i < ltNearTiles.Count; ++i) {
            tmpTile = ltNearTiles[i];
            if((int)tmpTile.EState >= (int)ETileState.UNAVAILABLE) {
                continue;
            }

            int count = 0;
            for(int q = 0; q < tmpTile.NearTiles.Count; ++q) {
                if(mapBuilding.StandardTile == tmpTile.NearTiles[q]) {
                    continue;
                }

                if(null != tmpTile.NearTiles[q].TargetBuilding
                    && tmpTile.NearTiles[q].TargetBuilding.CfgBuild != null
                    && type == tmpTile.NearTiles[q].TargetBuilding.CfgBuild.BuildingType) {
                    ++count;
                }
            }

            // A tile whose neighbours hold three buildings of the same type is taken at once.
            // Counts of 1 or 2 keep the highest, with the first tile winning ties, and counts
            // above 3 are never chosen. Example: counts 1, 2, 4 pick the tile with 2.
            if(count > 0) {
                if(count < 3 && count > maxCount) {
                    maxCount = count;
                    targetTile = tmpTile;
                } else if(count == 3) {
                    targetTile = tmpTile;
                    break;
                }
            }
        }
        
        if(null == targetTile) {
            //건물과 거리를 둔다.
            for(int i = 0; i < ltNearTiles.Count; ++i) {
                tmpTile = ltNearTiles[i];
                if((int)tmpTile.EState < (int)ETileState.TARGETED) {
                    continue;
                }

                if(null != tmpTile.TargetBuilding
                    && tmpTile.TargetBuilding.CfgBuild != null
                    && type == tmpTile.TargetBuilding.CfgBuild.BuildingType) {
                    // Near tiles are paired by index, 0 with 1 and 2 with 3. A taken tile holding
                    // the same type hands the choice to its partner.
                    int otherIndex = i + ((i % 2 == 0) ? 1 : -1);
                    if((int)ltNearTiles[otherIndex].EState < (int)ETileState.UNAVAILABLE || tmpTile.EState == ETileState.PAVEMENT) {
                        targetTile = ltNearTiles[otherIndex];
                        break;
                    }
                }
            }
        }

        // Last resort is the first free or pavement neighbour. If none is found, the standard tile
        // itself is returned.
        if(null == targetTile) {
            //근처에 건물이 없으면 찾는다.
            for(int i = 0; i < ltNearTiles.Count; ++i) {
                tmpTile = ltNearTiles[i];
                if((int)tmpTile.EState >= (int)ETileState.UNAVAILABLE && tmpTile.EState != ETileState.PAVEMENT) {
                    continue;
                }

                targetTile = tmpTile;
                break;
            }
        }

        if(null == targetTile) {
            return mapBuilding.StandardTile;
        }

        return targetTile;
    }

    public MapBuilding PeekRandomBuildingNotBlockedAround(List<MapBuilding> ignoreBuildings = null)
    {
        if ((BuildingsNotBlockedAround == null) || (BuildingsNotBlockedAround.Count == 0))
        {
            return null;
        }

        MapBuilding mapBuilding = null;
        // Without an ignore list the pick includes buildings with et above zero. With one, those
        // buildings and the ignored ones are removed first. Returns null when nothing is left.
        if (ignoreBuildings == null)
        {
            mapBuilding = BuildingsNotBlockedAround[UnityEngine.Random.Range(0, BuildingsNotBlockedAround.Count)];
        }
        else
        {
            List<MapBuilding> peekBuildings = new List<MapBuilding>(BuildingsNotBlockedAround);
            peekBuildings.RemoveAll(item => item.BuildingInfo.et > 0);

            if (ignoreBuildings != null)
            {
                for (int i = 0; i < ignoreBuildings.Count; ++i)
                {
                    peekBuildings.Remove(ignoreBuildings[i]);
                }
            }

            mapBuilding = null;
            if (0 < peekBuildings.Count)
            {
                mapBuilding = peekBuildings[UnityEngine.Random.Range(0, peekBuildings.Count)];
            }
        }

        return mapBuilding;
    }
}
