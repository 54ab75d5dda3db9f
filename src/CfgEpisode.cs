/*
 * Holds one row of the episode table, keyed by episode number, with each value kept in an obscured
 * field behind a plain public property. The static lookups read the dictionary that DataManager
 * holds for this table. Get finds a row by key, GetEpisodes filters on dragon_no, and
 * GetNeedDragonEpisodes filters on any of the three required dragon slots. ConditionSatisfied asks
 * the DragonController singleton about ownership and rewards and stops at the first failed check.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

//-----------------------------------------
//// [버전 2] 에피소드 테이블
//	- key: 
//		- no: 에피소드 번호
//-----------------------------------------

[DataAttribute(Table = ECfgType.t_cfg_episode)]
public class CfgEpisode : DataBase
{
    private ObscuredInt _no;								//- 에피소드 번호
    public int no
    {
        get { return _no; }
        set { _no = value; }
    }

    /// <summary>
    /// Declared as an auto-property instead of a plain field; the public text_id_title wrapper
    /// below converts between it and string implicitly.
    /// </summary>
    private ObscuredString _text_id_title
    {
        get;
        set;
    }
    public string text_id_title
    {
        get { return _text_id_title; }
        set { _text_id_title = value; }
    }

    private ObscuredInt _dragon_no;							// - 해상되는 용 번호
    public int dragon_no
    {
        get { return _dragon_no; }
        set { _dragon_no = value; }
    }

    private ObscuredInt _need_pre_episode;					// - 필요한 이전 에피소드 번호
    public int need_pre_episode
    {
        get { return _need_pre_episode; }
        set { _need_pre_episode = value; }
    }

    private ObscuredInt _need_dragon_1;						// - 획득시 필요한 용의 밸런스 번호
    public int need_dragon_1
    {
        get { return _need_dragon_1; }
        set { _need_dragon_1 = value; }
    }

    private ObscuredInt _need_dragon_2;						// - 획득시 필요한 용의 밸런스 번호
    public int need_dragon_2
    {
        get { return _need_dragon_2; }
        set { _need_dragon_2 = value; }
    }

    private ObscuredInt _need_dragon_3;						// - 획득시 필요한 용의 밸런스 번호
    public int need_dragon_3
    {
        get { return _need_dragon_3; }
        set { _need_dragon_3 = value; }
    }

    private ObscuredInt _reward;							// - 보상할 젬 갯수
    public int reward
    {
        get { return _reward; }
        set { _reward = value; }
    }

    /// <summary>
    /// The key is built from no on first read and then cached, so no must be set before Key is
    /// first read or the key keeps the earlier value.
    /// </summary>
    public override CKey Key 
    { 
        get 
        {
            if (key == null) 
			{
                key = new CKey(no);
            }
            return key; 
        }
    }

    //-----------------------------------------
	// 대상검색
	//-----------------------------------------

    public static CfgEpisode Get(int episode_no)
	{
		CKey key = new CKey(episode_no);
        Dictionary<CKey, CfgEpisode> dic = DataManager.GetCfgDictionary<CfgEpisode>(false);
        // Returns null both when the table is not available and when no row has this episode
        // number.
        if (dic == null || dic.ContainsKey(key) == false)								// 키확인
			return null;
        return dic[key];
	}

    /// <summary>
    /// Scans every row and collects those whose dragon_no equals dNo, in dictionary enumeration
    /// order. Returns null when the table is missing or empty, but an empty list when rows exist
    /// and none match.
    /// </summary>
    public static List<CfgEpisode> GetEpisodes(int dNo)
    {
        Dictionary<CKey, CfgEpisode> dic = DataManager.GetCfgDictionary<CfgEpisode>(false);
        if (dic == null || dic.Count == 0)			// 자료 확인
            return null;
        List<CfgEpisode> ltDragon = new List<CfgEpisode>();
        foreach (KeyValuePair<CKey, CfgEpisode> item in dic)
        {
            if (dNo == item.Value.dragon_no)
            {
                ltDragon.Add(item.Value);
            }
        }
        return ltDragon;
    }

    /// <summary>
    /// Collects rows where any of the three need_dragon slots equals one of the given numbers. A
    /// row is added once per matching argument, so passing 3 and 5 for a row that needs both puts
    /// that row in the list twice. Returns null when the table is missing or empty.
    /// </summary>
    public static List<CfgEpisode> GetNeedDragonEpisodes(params int[] needDragonNo)
    {
        Dictionary<CKey, CfgEpisode> dic = DataManager.GetCfgDictionary<CfgEpisode>(false);
        if (dic == null || dic.Count == 0)			// 자료 확인
            return null;
        List<CfgEpisode> ltDragon = new List<CfgEpisode>();
        foreach (KeyValuePair<CKey, CfgEpisode> item in dic)
        {
            for (int i = 0; i < needDragonNo.Length; ++i)
            {
                if (item.Value.need_dragon_1 == needDragonNo[i]
                    || item.Value.need_dragon_2 == needDragonNo[i]
                    || item.Value.need_dragon_3 == needDragonNo[i])
                {
                    ltDragon.Add(item.Value);
                }
            }
        }
        return ltDragon;
    }

    //-----------------------------------------

    public bool ConditionSatisfied
    {
        // Checks run in a fixed order and return false at the first miss: the episode's own
        // dragon, then the prerequisite episode only when need_pre_episode is positive, then the
        // required dragons.
        get {
            // 용이 존재하는지 확인
            if (!SingletoneObject<DragonController>.Instance.IsHaveDragron(dragon_no))
            {
                return false;
            }
            // 이전 에피소드 확인
            if (need_pre_episode > 0)
            {
                if (!SingletoneObject<DragonController>.Instance.IsEpisodeRewarded(need_pre_episode))
                {
                    return false;
                }
            }

            // 필요 용 획득을 확인한다.
            int dragonCount = (need_dragon_1 > 0 ? 1 : 0) + (need_dragon_2 > 0 ? 1 : 0) + (need_dragon_3 > 0 ? 1 : 0);
            // dragonCount counts the positive slots, and that many slots are checked starting from
            // need_dragon_1. For example, slots 5, 7 and 0 give dragonCount 2, so dragons 5 and 7
            // must both be owned.
            for (int i = 0; i < dragonCount; ++i)
            {
                int checkNo = 0;
                switch (i)
                {
                    case 0: checkNo = need_dragon_1; break;
                    case 1: checkNo = need_dragon_2; break;
                    case 2: checkNo = need_dragon_3; break;
                }
                if (!SingletoneObject<DragonController>.Instance.IsHaveDragron(checkNo))
                {
                    return false;
                }
            }

            // Reached only when every check above passed.
            return true;
        }        
    }
}
