/*
 * Holds one day of an event's reward schedule, linked to CfgEvent through event_no and keyed by
 * its own number. The reward text is JSON, and LitJson turns it into the rewardInfos list each
 * time the reward property is assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

//-----------------------------------------
//// [버전 2] 행운 이벤트
//-----------------------------------------

[DataAttribute(Table = ECfgType.t_cfg_event_cross)]
public class CfgEventCross : DataBase
{
	private ObscuredInt _no;								//- 번호
	public int no 
	{	
		get { return _no; }
		set { _no = value; } 
	}
	
	private ObscuredInt _event_no;								//- 이벤트 번호
	public int event_no 
	{	
		get { return _event_no; }
		set { _event_no = value; } 
	}
	
	private ObscuredInt _day;								//- 날짜
	public int day 
	{	
		get { return _day; }
		set { _day = value; } 
	}

    private ObscuredString _icon_id;
    public string icon_id
    {
        get { return _icon_id; }
        set { _icon_id = value; }
    }

    /// <summary>
    /// Filled only by the reward setter, so it stays null until reward is assigned.
    /// </summary>
    public List<RewardInfo> rewardInfos;
    private ObscuredString _reward;		
    public string reward
	{	
		get { return _reward; }
		set {
            _reward = value;
            // Parses again on every assignment and replaces the whole rewardInfos list.
            rewardInfos = JsonMapper.ToObject<List<RewardInfo>>(_reward);
        } 
	}	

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

    public static CfgEventCross Get(int _no)
	{
		CKey key = new CKey(_no);
        Dictionary<CKey, CfgEventCross> dic = DataManager.GetCfgDictionary<CfgEventCross>(false);
        if (dic == null || dic.ContainsKey(key) == false)								// 키확인
			return null;
        return dic[key];
	}

    public static CfgEventCross Get(int _event_no, int _day)
    {
        List<CfgEventCross> list = DataManager.GetCfgList<CfgEventCross>(false);
        // Returns the first row matching both the event number and the day, or null when none
        // matches. Unlike Get, it scans the list instead of using the key.
        return list.Find(item => item.event_no == _event_no && item.day == _day);
    }
	
}
