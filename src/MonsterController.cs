using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityCustomDebug;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class MonsterController : SingletoneObject<MonsterController>, IWebResponseHandler
{
    #region MonsterController
    private const string PATH_OBJECT_PREFAB = "Base/Map/Prefabs/Object";

    private List<MapMonster> ltMapMonsterPool = new List<MapMonster>();
    private Dictionary<int, List<MapMonster>> m_dtMapMonster = new Dictionary<int, List<MapMonster>>();
    /// <summary>
    /// Entries wait here, in request order, for a CREATE_BATTLE_MONSTER reply. Replies are matched
    /// by arrival order, not by key, so every Push must be followed by exactly one request.
    /// </summary>
    private ListQueue<MonsterInfo> m_lqMonsterInfo = new ListQueue<MonsterInfo>();

    public int CreateMonsterCount { get; private set; }
    public int MaxMonsterCount { get; private set; }

    void OnEnable()
    {
        MessageManager.AddObserver("USER_LEVEL_UP_REFRESH", "UserLevelUpRefresh", this.gameObject);

        WebManager.AddListenerWebResponse(this);
    }

    void OnDisable()
    {
        MessageManager.RemoveObserver(this.gameObject);

        WebManager.RemoveListenerWebResponse(this);
    }

    /// <summary>
    /// Inactive monsters skip OnUpdate, so hiding them pauses their per-frame logic.
    /// </summary>
    private void Update()
    {
        foreach (KeyValuePair<int, List<MapMonster>> monsterGroup in m_dtMapMonster)
        {
            foreach (MapMonster mapMonster in monsterGroup.Value)
            {
                if (mapMonster.isActiveAndEnabled == false)
                    continue;

                mapMonster.OnUpdate();
            }
        }
    }
    #endregion

    #region Init
    /// <summary>
    /// 데이터 초기화
    /// </summary>
    public void Init()
    {
        // MaxMonsterCount and the pending queue are left as they are.
        CreateMonsterCount = 0;

        foreach (KeyValuePair<int, List<MapMonster>> monsterGroup in m_dtMapMonster)
        {
            foreach (MapMonster mapMonster in monsterGroup.Value)
            {
                mapMonster.Init();
                UIHelper.SetActive(mapMonster, false);
            }
            monsterGroup.Value.Clear();
        }
        m_dtMapMonster.Clear();

        StopAllCoroutines();
    }

    /// <summary>
    /// 리소스 초기화 및 drawmap이 끝나고 호출된다.
    /// </summary>
    public void StartInitData()
    {
        // Init stops all coroutines, so regen has to start after it or the new loops would be
        // stopped.
        Init();
        CheckAllMonsterRegenTime();
        ReqBattleInfomationInit();
    }

    #region 신 이벤트 함수
    protected override void SceneLoadedEvent(Scene scene, LoadSceneMode SceneMode)
    {
        base.SceneLoadedEvent(scene, SceneMode);

        // On reentering the game scene, regen restarts and battle info is requested again, but
        // existing monsters are not cleared as StartInitData does.
        if(scene.name == "03.Game")
        {
            CheckAllMonsterRegenTime();
            ReqBattleInfomationInit();
        }
    }
    #endregion
    #endregion

    #region MonsterCreate
    /// <summary>
    /// Reuse depends only on activeSelf, so a monster must be deactivated, as Init and
    /// RemoveBattleMonster do, before it is handed out again.
    /// </summary>
    private MapMonster PeekMapMonsterInPool
    {
        get
        {
            MapMonster mapMonster = null;
            if (ltMapMonsterPool.Count == 0)
            {
                mapMonster = CreateMonster();
                return mapMonster;
            }

            mapMonster = ltMapMonsterPool.Find(item => UIHelper.IsActiveSelf(item) == false);

            if (null == mapMonster)
            {
                mapMonster = CreateMonster();
                return mapMonster;
            }
            return mapMonster;
        }
    }

    private MapMonster CreateMonster()
    {
        GameObject prefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(PATH_OBJECT_PREFAB);
        GameObject goMonster = Object.Instantiate(prefab);
        UIHelper.SetParent(goMonster, SingletoneObject<MapManager>.Instance.MonsterParent);
        // Each monster is the shared map-object prefab with MapMonster added at runtime. The pool
        // grows by one whenever no inactive monster is free.
        MapMonster mapMonster = goMonster.AddComponent<MapMonster>();
        if (ltMapMonsterPool.Contains(mapMonster) == false)
        {
            ltMapMonsterPool.Add(mapMonster);
        }
        return mapMonster;
    }
    #endregion

    #region Event Response
    /// <summary>
    /// 유저 레벨업 시 갱신 되는 함수
    /// </summary>
    private void UserLevelUpRefresh() { 
        // Restarting the regen loops also resets every type's accumulated timer.
        MaxMonsterCount = CfgLv.Get(UserManager.USER.lv).max_monster;
        CheckAllMonsterRegenTime();
    }
    #endregion


    #region Tutorial
    public void StartTutorial()
    {
        MapTile mapTile = MapManager.Instance.GetTile(14, 45);
        var cfgMonster = CfgMonster.Get(9000);
        // The tutorial monster counts toward the cap like a regen spawn.
        var mapMonster = AddMonster(cfgMonster, mapTile);
        CreateMonsterCount++;
        MapManager.Instance.mapCamera.Move(mapMonster.transform.position, null, 1, true, TutorialManager.Instance.EndSequence);
    }
    #endregion
    #region monsterRegen

    /// <summary>
    /// 데이터 읽어와서 몬스터 생성 여부 확인
    /// </summary>
    public void CheckAllMonsterRegenTime()
    {
        // In a friend's village the cap follows the visited user's level.
        if (UserManager.IsVisitingFriendVillage == true)
        {
            MaxMonsterCount = CfgLv.Get(UserManager.OTHER_USER.lv).max_monster;
        }
        else
        {
            MaxMonsterCount = CfgLv.Get(UserManager.USER.lv).max_monster;
        }
        
        // With a zero cap this returns before StopAllCoroutines, so any running regen loops keep
        // going.
        if (MaxMonsterCount == 0)
            return;

        // Every call restarts all loops with their timers at zero.
        StopAllCoroutines();

        List<CfgMonster> cfgMonster = DataManager.GetCfgList<CfgMonster>(false);
        foreach (var item in cfgMonster)
        {
            StartCoroutine(CheckMonsterRegenTime(item));
        }
    }

    /// <summary>
    /// 몬스터 출현 시간마다 몬스터 출현
    /// </summary>
    /// <param name="cfgMonster"></param>
    /// <returns></returns>
    private IEnumerator CheckMonsterRegenTime(CfgMonster cfgMonster)
    {
        // The timer only advances outside edit mode and below the cap, and it keeps its value
        // while paused. Example: with regen_time 30 and the cap reached at 20 s, the spawn comes
        // 10 s after a slot frees.
        float fTime = 0;

        while (true)
        {
            if (SingletoneObject<MapManager>.Instance.IsEditMode == false && CreateMonsterCount < MaxMonsterCount)
            {
                fTime += Time.deltaTime;

                // Once regen_time has passed, spawning still waits for a battle tile. The timer
                // keeps growing meanwhile, so the spawn happens on the first frame a tile exists.
                if (fTime >= cfgMonster.regen_time 
                    && SingletoneObject<MapManager>.Instance.GetBattleTile().Count > 0)
                {
                    AddMonster(cfgMonster);
                    fTime = 0;
                    // Each coroutine checks the cap and increments within one resume, so regen
                    // alone never pushes the count past MaxMonsterCount.
                    CreateMonsterCount++;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// 몬스터 추가
    /// </summary>
    /// <param name="cfgMonster"></param>
    /// <param name="createTile"></param>
    /// <returns></returns>
    private MapMonster AddMonster(CfgMonster cfgMonster, MapTile createTile = null)
    {
        MapMonster mapMonster = PeekMapMonsterInPool;
        mapMonster.SetMonster(cfgMonster.no, createTile);

        if(null == m_dtMapMonster)
        {
            m_dtMapMonster = new Dictionary<int, List<MapMonster>>();
        }

        if (m_dtMapMonster.ContainsKey(cfgMonster.group_no) == false)
        {
            m_dtMapMonster.Add(cfgMonster.group_no, new List<MapMonster>());
        }

        m_dtMapMonster[cfgMonster.group_no].Add(mapMonster);

        // In a friend's village the monster is local only: nothing is queued, no request is sent,
        // and no rKey will arrive.
        if (UserManager.IsVisitingFriendVillage == false)
        {
            if (null == m_lqMonsterInfo)
            {
                m_lqMonsterInfo = new ListQueue<MonsterInfo>();
            }
            // The push must come before the request so the reply finds its entry.
            m_lqMonsterInfo.Push(mapMonster.MonsterInfo);
            ReqCreateBattleMonster(cfgMonster.no);
        }
        return mapMonster;
    }

    /// <summary>
    /// group_no로 몬스터 찾기
    /// </summary>
    /// <param name="_group_no"></param>
    /// <param name="bNearBattleMovableTileState"></param>
    /// <param name="iIndex"></param>
    /// <returns></returns>
    public MapMonster GetMapMonster(int _group_no, bool bNearBattleMovableTileState = true, int iIndex = -1)
    {
        if (!m_dtMapMonster.ContainsKey(_group_no))
        {
            return null;
        }
        
        List<MapMonster> ltMonsters = null;

        if (bNearBattleMovableTileState)
        {
            // iIndex indexes this filtered list, so it must be below its count. A value of -1
            // picks at random.
            ltMonsters = m_dtMapMonster[_group_no].FindAll(item => item.CheckUseNearMovalbeTile() != null);
        }
        else
        {
            ltMonsters = m_dtMapMonster[_group_no];
        }

        if (null == ltMonsters)
        {
            return null;
        }

        if(ltMonsters.Count == 0)
        {
            return null;
        }

        return iIndex > -1 ? ltMonsters[iIndex] : ltMonsters[Random.Range(0, ltMonsters.Count)];
    }

    /// <summary>
    /// 랜덤하게 몬스터 얻기, 전투 버튼이 비활성화되서 + 마우스가 멈춘 상태에서 사라졌을때 문제가 있어서 추가
    /// </summary>
    /// <param name="bNearBattleMovableTileState"></param>
    /// <returns></returns>
    public MapMonster GetRandomMapMonster(bool bNearBattleMovableTileState = true)
    {
        List<int> lfilteredKeys = CommonHelper.RandomShuffle(0, m_dtMapMonster.Count);
        // A monster is eligible only if it has a free movable tile nearby and both of its state
        // values fall in the listed ranges.
        var filteredMapMonsters = m_dtMapMonster.ToDictionary(item => item.Key, item => item.Value.FindAll(
            item1 => item1.CheckUseNearMovalbeTile() != null
            && (item1.MONSTERBATTLESTATE >= MapMonster.MONSTER_BATTLE_STATE.UPPER_GO_INIT 
            && item1.MONSTERBATTLESTATE <= MapMonster.MONSTER_BATTLE_STATE.BATTLE)
            && (item1.MONSTERNORMALSTATE >= MapMonster.MONSTER_NORMAL_STATE.UPPER_GO_INIT
            && item1.MONSTERNORMALSTATE <= MapMonster.MONSTER_NORMAL_STATE.IDLE)));

        for (int i = 0; i < filteredMapMonsters.Count; i++)
        {
            if(filteredMapMonsters.ElementAt(i).Value.Count == 0)
            {
                // Remove takes a value, so this drops the position i from the shuffled list, not
                // the element at index i.
                lfilteredKeys.Remove(i);
            }
        }

        if (lfilteredKeys.Count == 0)
            return null;

        // A group is picked with equal chance whatever its size, then a monster within it.
        // Example: eligible groups of 1 and 4 give the lone monster a 50% chance and each of the
        // others 12.5%.
        var selectMapMonsterKey = filteredMapMonsters.ElementAt(lfilteredKeys[Random.Range(0, lfilteredKeys.Count)]).Value;

        return selectMapMonsterKey[Random.Range(0, selectMapMonsterKey.Count)];
    }

    /// <summary>
    /// 몬스터 다시 보이게 추가
    /// </summary>
    public void EnableAllMonsters()
    {
        foreach (KeyValuePair<int, List<MapMonster>> monsterGroup in m_dtMapMonster)
        {
            foreach (MapMonster mapMonster in monsterGroup.Value)
            {
                UIHelper.SetActive(mapMonster, true);
            }
        }
    }

    /// <summary>
    /// 몬스터 보이지않게 추가
    /// </summary>
    public void DisableAllMonsters()
    {
        foreach (KeyValuePair<int, List<MapMonster>> monsterGroup in m_dtMapMonster)
        {
            foreach (MapMonster mapMonster in monsterGroup.Value)
            {
                UIHelper.SetActive(mapMonster, false);
            }
        }
    }

    public void RemoveBattleMonster(MapMonster mapMonster)
    {
        // The count is not derived from the group lists, so each spawned monster must be removed
        // exactly once.
        CreateMonsterCount--;
        if (null == m_dtMapMonster)
        {
            m_dtMapMonster = new Dictionary<int, List<MapMonster>>();
        }
        // An empty group is created so that Remove still runs when the group is missing.
        if (m_dtMapMonster.ContainsKey(mapMonster.CfgMonster.group_no) == false)
        {
            m_dtMapMonster.Add(mapMonster.CfgMonster.group_no, new List<MapMonster>());
        }

        m_dtMapMonster[mapMonster.CfgMonster.group_no].Remove(mapMonster);

        mapMonster.Init();
        UIHelper.SetActive(mapMonster, false);

        mapMonster.StandardTile.TargetMoveObject.Remove(mapMonster);
        mapMonster.StandardTile.TargetBattleMoveObject = null;

        MapManager.Instance.CheckBattleTile(mapMonster.StandardTile);
    }

    public List<MapObject> GetNeighbors(MapObject mapObject, float radius)
    {
        // 주변 몬스터
        List<MapObject> result = new List<MapObject>();
        foreach (KeyValuePair<int, List<MapMonster>> monsterGroup in m_dtMapMonster)
        {
            foreach (MapMonster mapMonster in monsterGroup.Value)
            {
                if (mapMonster == mapObject)
                    continue;
                // Hidden monsters still in a group are included. The radius is inclusive.
                if (Vector3.Distance(mapObject.transform.position, mapMonster.transform.position) <= radius)
                {
                    result.Add(mapMonster);
                }
            }
        }

        return result;
    }

    #endregion

    #region WebResponse

    #region IWebResponseHandler
    public void OnWebResponse(long _apiKey, WebResponseAPI api)
    {
        // Only the Battle opcode is handled, and other replies are ignored.
        switch (api.OpCode)
        {
            case EOpCode.Battle:
                switch (api.SubKey)
                {
                    case (int)BattleAPI.BATTLE_INFOMATION_INIT:
                        ResBattleInfomationInit();
                        break;
                    case (int)BattleAPI.CREATE_BATTLE_MONSTER:
                        ResCreateBattleMonster(api.Data);
                        break;
                    case (int)BattleAPI.DROP_BATTLE_ITEM:
                        ResDropBattleItem();
                        break;
                    case (int)BattleAPI.GET_BATTLE_REWARD:
                        ResGetBattleReward();
                        break;
                }
                break;
        }
    }

    #endregion

    // 전투 초기화 시 사용
    private void ReqBattleInfomationInit()
    {
        Operation.BattleInfomationInit();
    }

    private void ResBattleInfomationInit()
    {

    }


    // 몬스터 생성 시 rKey 받아와서 list에 저장하기 - queue로 처리
    private void ReqCreateBattleMonster(int _mNo)
    {
        Operation.CreateBattleMonster(_mNo);
    }

    private void ResCreateBattleMonster(Dictionary<string, object> data)
    {
        // A reply that arrives with nothing pending is dropped.
        if (m_lqMonsterInfo == null || m_lqMonsterInfo.Count == 0)
            return;

        MonsterInfo monsterInfo = m_lqMonsterInfo.Pop(0);

        if (monsterInfo.mNo != System.Convert.ToInt32(data["mNo"]))
        {
            HDebug.LogError("여기는 아냐!!");
        }
            
        monsterInfo.rKey = data["rKey"].ToString();
        monsterInfo.reward = CommonHelper.ObjectToGenericType<List<RewardInfo>>(data["reward"]);
    }

    // 몬스터 처치 시 아이템 드랍
    public void ReqDropBattleItem(int _mNo, string _rKey)
    {
        Operation.DropBattleItem(_mNo, _rKey);
    }

    private void ResDropBattleItem()
    {

    }

    // 보상 받기
    public void ReqGetBattleReward(int _mNo, string _rKey, int _is_ad = 0)
    {
        Operation.GetBattleReward(_mNo, _rKey, _is_ad);
    }

    private void ResGetBattleReward()
    {

    }

    #endregion

    #region EditMode
    /// <summary>
    /// 맵 에디터 모드 시작 시 몬스터 숨김
    /// </summary>
    public void ActivateEditMode()
    {
        if (null != MonsterController.Instance)
        {
            MonsterController.Instance.EditDisableMonsters();
        }
    }

    /// <summary>
    /// 맵 에디터 모드 종료 시 몬스터 다시 등장
    /// </summary>
    public void DeactivateEditMode()
    {
        if (null != MonsterController.Instance)
        {
            MonsterController.Instance.EditEnableMonsters();
        }
    }

    /// <summary>
    /// 몬스터 다시 보이게 추가
    /// </summary>
    public void EditEnableMonsters()
    {
        foreach (KeyValuePair<int, List<MapMonster>> monsterGroup in m_dtMapMonster)
        {
            foreach (MapMonster mapMonster in monsterGroup.Value)
            {
                UIHelper.SetActive(mapMonster, true);
            }
        }
    }

    /// <summary>
    /// 몬스터 보이지않게 추가
    /// </summary>
    public void EditDisableMonsters()
    {
        foreach (KeyValuePair<int, List<MapMonster>> monsterGroup in m_dtMapMonster)
        {
            foreach (MapMonster mapMonster in monsterGroup.Value)
            {
                UIHelper.SetActive(mapMonster, false);
            }
        }
    }
    #endregion
}
