/*
 * Places merchant NPCs on the map from a server MerchantInfo list and keeps them pooled and looked
 * up by merchant number. DrawNpcs replaces the whole set: it resets and hides every instance, then
 * takes a free MapNpc from the pool for each info entry and registers it in dtMapMerchant.
 * AddMerchant adds single merchants and ResetMerchantInfo swaps in updated info. ltMerchantInfo is
 * shared by the egg helpers, which compare each entry's et with WebManager.ServerTime; it stays
 * null until DrawNpcs runs, so those helpers need that call first.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcController : SingletoneObject<NpcController>
{

    #region NpcController
    private const string PATH_OBJECT_PREFAB = "Base/Map/Prefabs/Object";

    /// <summary>
    /// Every MapNpc created here; one counts as free when its GameObject is inactive and it is not
    /// registered in dtMapMerchant.
    /// </summary>
    private List<MapNpc> ltMapMerchantPool = new List<MapNpc>();
    /// <summary>
    /// Holds the caller's list by reference from DrawNpcs; EggMerchantTimeCheck sorts it in place
    /// and ResetMerchantInfo replaces its entries.
    /// </summary>
    private List<MerchantInfo> ltMerchantInfo;
    private Dictionary<int, MapNpc> dtMapMerchant = new Dictionary<int, MapNpc>();  // 판매상인 리스트

    /// <summary>
    /// GetMapNpc uses its first entry as the default key into dtMapMerchant.
    /// </summary>
    public List<int> PosStayNpc = new List<int>();  // 맵에 있는 npc 타일 index 번호 배열(맵 초기화 시 새로 만듬)

    /// <summary>
    /// 전체 판매상인들을 검사하여 알을 가지고 있는 판매상인 번호가 가장 작은 번호를 리턴
    /// 모든 판매상인이 알을 가지고 있지 않다면 0을 리턴
    /// </summary>
    public int LowFindEggTimeMerchant
    {
        get
        {
            int index = 0;

            // Returns the no of the first entry, in current list order, whose et is still later
            // than server time, or 0 if none is. Example: with et values [past, T+60, T+30] in
            // that order, the second entry's no is returned, so the result depends on sorting by
            // EggMerchantTimeCheck.
            for (int i = 0; i < ltMerchantInfo.Count; i++)
            {
                if (ltMerchantInfo[i].et <= WebManager.ServerTime)
                    continue;

                index = ltMerchantInfo[i].no;
                break;
            }

            return index;
        }
    }
    #endregion

    #region MonoBehaviour
    private void Update()
    {
        // Only active merchants get OnUpdate each frame.
        foreach (KeyValuePair<int, MapNpc> mapMerchant in dtMapMerchant)
        {
            if (!mapMerchant.Value.isActiveAndEnabled)
                continue;

            mapMerchant.Value.OnUpdate();
        }
    }
    #endregion


    #region MapMerchant
    private MapNpc PeekMapMerchantInPool
    {
        get
        {
            MapNpc mapMerchant = null;

            if (ltMapMerchantPool.Count == 0)
            {
                mapMerchant = CreateMerchant();
                return mapMerchant;
            }

            // Registered merchants are excluded even when hidden, so a merchant hidden by
            // ActivateEditMode is not handed out twice.
            mapMerchant = ltMapMerchantPool.Find(item => UIHelper.IsActiveSelf(item) == false && dtMapMerchant.ContainsValue(item) == false);
            if (null == mapMerchant)
            {
                mapMerchant = CreateMerchant();
            }
            return mapMerchant;
        }
    }

    private MapNpc CreateMerchant()
    {
        // Same shared object prefab as the monsters, parented under MapManager's NpcParent with a
        // MapNpc component added.
        GameObject prefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(PATH_OBJECT_PREFAB);
        GameObject goMerchant = Instantiate(prefab);
        UIHelper.SetParent(goMerchant, SingletoneObject<MapManager>.Instance.NpcParent);
        MapNpc mapMerchant = goMerchant.AddComponent<MapNpc>();
        if (ltMapMerchantPool.Contains(mapMerchant) == false)
        {
            ltMapMerchantPool.Add(mapMerchant);
        }
        return mapMerchant;
    }

    #endregion

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init()
    {
        // Resets, hides and unregisters the merchants; the instances stay in the pool for reuse.
        foreach (KeyValuePair<int,MapNpc> mapMerchant in dtMapMerchant)
        {
            mapMerchant.Value.Init();
            UIHelper.SetActive(mapMerchant.Value, false);
        }

        dtMapMerchant.Clear();
    }

    /// <summary>
    /// 판매상인 맵에 배치
    /// </summary>
    public void DrawNpcs(List<MerchantInfo> info)
    {
        ltMerchantInfo = info;

        // The dictionary must be emptied and the whole pool deactivated before placement;
        // otherwise PeekMapMerchantInPool would find no free instance and create new ones.
        foreach (KeyValuePair<int, MapNpc> item in dtMapMerchant)
        {
            item.Value.Init();
        }
        dtMapMerchant.Clear();

        for (int i = 0; i < ltMapMerchantPool.Count; i++)
        {
            UIHelper.SetActive(ltMapMerchantPool[i], false);
        }

        MapNpc mapMerchant = null;
        // Each info gets one merchant; since AddMerchant registers it right away, the next Peek
        // skips it even if it is still inactive.
        for (int i = 0; i < ltMerchantInfo.Count; i++)
        {
            mapMerchant = PeekMapMerchantInPool;

            mapMerchant.SetMerchant(ltMerchantInfo[i]);

            AddMerchant(mapMerchant);
        }
        // Observers are notified only after every merchant is placed.
        MessageManager.NotifyObservers("MAP_DRAW_NPC_COMPLETE");
    }

    /// <summary>
    /// 맵 에디터 모드일 때 에디터에 보이는 NPC 숨기기
    /// </summary>
    public void ActivateEditMode()
    {
        // Hides the registered merchants without unregistering them, so the pool still treats them
        // as taken.
        foreach (var mapMerchant in this.dtMapMerchant)
        {
            UIHelper.SetActive(mapMerchant.Value, false);
        }
    }

    public void DeactivateEditMode()
    {
        foreach (var mapMerchant in this.dtMapMerchant)
        {
            UIHelper.SetActive(mapMerchant.Value, true);
        }
        // After the merchants are shown again, the dragon summon object is repositioned through
        // Repos.
        SingletoneObject<BuildingController>.Instance.mapDragonSummon.Repos();
    }

    /// <summary>
    /// dtMapMerchant, ltMapMercantPool에 mapMerchant 추가
    /// </summary>
    /// <param name="mapMerchant"></param>
    void AddMerchant(MapNpc mapMerchant)
    {
        // Dictionary.Add throws if a merchant with the same no is already registered; the public
        // overload checks first, while DrawNpcs needs distinct numbers in its list.
        dtMapMerchant.Add(mapMerchant.merchantInfo.no, mapMerchant);
        if (ltMapMerchantPool.Contains(mapMerchant) == false)
        {
            ltMapMerchantPool.Add(mapMerchant);
        }
    }

    /// <summary>
    /// NPC 추가
    /// </summary>
    /// <param name="merchantInfo"></param>
    public void AddMerchant(MerchantInfo merchantInfo)
    {
        // 기존에 없으면 추가
        if (dtMapMerchant.ContainsKey(merchantInfo.no) == false)
        {
            // Always creates a new instance instead of taking a free one from the pool.
            MapNpc mapMerchant = CreateMerchant();

            mapMerchant.SetMerchant(merchantInfo);

            AddMerchant(mapMerchant);
        }
    }

    /// <summary>
    /// [UI_0210] 판매상인 순서 체크해서 변경시키는 목적
    /// Sample Link : https://stackoverflow.com/questions/3309188/how-to-sort-a-listt-by-a-property-in-the-object
    /// </summary>
    public void EggMerchantTimeCheck()
    {
        // Each side scores 0 if its et has passed; otherwise it scores -1 when its et is earlier
        // than the other's, else 0, and the result is xNum - yNum. At ServerTime 100, x.et 150
        // with y.et 200 gives -1, so x sorts first, while x.et 50 with y.et 200 gives 0. List.Sort
        // is unstable, so entries that compare equal may swap.
        ltMerchantInfo.Sort((x, y) =>
        {
            int xNum = 0;
            int yNum = 0;

            //현재시간보다 작으면 0
            if (x.et <= WebManager.ServerTime)
            {
                xNum = 0;
            }
            else
            {
                xNum += x.et < y.et ? -1 : 0;
            }

            if (y.et <= WebManager.ServerTime)
            {
                yNum = 0;
            }
            else
            {
                yNum += y.et < x.et ? -1 : 0;
            }
            return xNum - yNum;
        });

    }

    /// <summary>
    /// Without an argument, the key is PosStayNpc[0]; a key that is not registered, or whose
    /// merchant is in FlyMoveState, yields null.
    /// </summary>
    public MapNpc GetMapNpc(int _nNo = -1)
    {
        // The early null return applies only when no key can be formed, meaning the default
        // argument with an empty or null PosStayNpc.
        if (PosStayNpc == null || PosStayNpc.Count <= 0)
        {
            if (_nNo == -1)
                return null;
        }

        int nMapIndex = _nNo == -1 ? PosStayNpc[0] : _nNo;
        
        if (!dtMapMerchant.ContainsKey(nMapIndex))
            return null;

        if (dtMapMerchant[nMapIndex].FlyMoveState)
            return null;

        return dtMapMerchant[nMapIndex];
    }

    /// <summary>
    /// no를 이용해서 MerchantInfo 얻기
    /// </summary>
    /// <param name="no"></param>
    /// <returns></returns>
    public MerchantInfo GetMerchantInfo(int no)
    {
        // Null when no entry has that no.
        return ltMerchantInfo.Find(item => item.no == no);
    }

    /// <summary>
    /// 서버에서 데이터 받아왔을 때 판매상인 정보 갱신
    /// </summary>
    /// <param name="merchantInfo"></param>
    public void ResetMerchantInfo(MerchantInfo merchantInfo)
    {
        // Updates both the shared info list and the live merchant; each side is skipped when the
        // no is absent there, and no merchant is added.
        int infoIndex = merchantInfo.no;

        int ltMerchatInfoIndex = ltMerchantInfo.FindIndex(d => d.no == merchantInfo.no);
        if (ltMerchatInfoIndex != -1)
        {
            ltMerchantInfo[ltMerchatInfoIndex] = merchantInfo;
        }

        if (dtMapMerchant.ContainsKey(infoIndex))
        {
            dtMapMerchant[infoIndex].merchantInfo = merchantInfo;
        }
    }

    /// <summary>
    /// 알 보유 여부 체크 후 있으면 찾아가기
    /// </summary>
    /// <param name="nNo"></param>
    public void GoFindEgg(int nNo)
    {
        // The result is used without a null check, so the merchant must be registered and not in
        // FlyMoveState.
        MapNpc mapMerchant = GetMapNpc(nNo);
        mapMerchant.SetLocalScale(Vector3.one);
        mapMerchant.FindEgg();
    }

    public MerchantInfo GetFirstMerchant()
    {
        if (ltMerchantInfo == null || ltMerchantInfo.Count <= 0)
            return null;

        // First entry in the current order, which EggMerchantTimeCheck can change.
        var merchantFirst = ltMerchantInfo[0];

        return merchantFirst;
    }

    public MerchantInfo GetReadyEggMerchantInfo()
    {
        // Uses GetMapNpc's default key, PosStayNpc[0].
        MapNpc mappMerchant = GetMapNpc();
        if (mappMerchant == null)
            return null;

        return mappMerchant.merchantInfo;
    }
}
