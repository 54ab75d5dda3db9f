/*
 * Holds one event definition keyed by its number: title, explanation and label text ids, icon, UI
 * type, and start and end values stored as obscured longs. ListEventCross links an event to its
 * CfgEventCross rows by filtering that table on event_no. Get looks up one event in the dictionary
 * DataManager provides.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[DataAttribute(Table = ECfgType.t_cfg_event)]
public class CfgEvent : DataBase
{
    private ObscuredInt _no;                            //- 번호
    public int no
    {
        get { return _no; }
        set { _no = value; }
    }

    private ObscuredString _text_id_title;
    public string text_id_title
    {
        get { return _text_id_title; }
        set { _text_id_title = value; }
    }

    private ObscuredString _text_id_explain;
    public string text_id_explain
    {
        get { return _text_id_explain; }
        set { _text_id_explain = value; }
    }

    private ObscuredString _text_id_label;
    public string text_id_label
    {
        get { return _text_id_label; }
        set { _text_id_label = value; }
    }
    
    private ObscuredString _icon_id;
    public string icon_id
    {
        get { return _icon_id; }
        set { _icon_id = value; }
    }

    private ObscuredString _ui_type;
    public string ui_type
    {
        get { return _ui_type; }
        set { _ui_type = value; }
    }

    private ObscuredLong _start_date
    {
        get;
        set;
    }
    public long start_date
    {
        get { return _start_date; }
        set { _start_date = value; }
    }

    private ObscuredLong _end_date
    {
        get;
        set;
    }
    public long end_date
    {
        get { return _end_date; }
        set { _end_date = value; }
    }

    private List<CfgEventCross> _listEventCross;
    public List<CfgEventCross> ListEventCross
    {
        get 
        {
            // The cached list is rebuilt when it has never been built or when its first entry
            // belongs to another event number, as happens after no changes. An empty result stays
            // cached and is not filtered again.
            if (_listEventCross == null 
                || _listEventCross.Count > 0 && _listEventCross[0].event_no != no
                )
            {
                // FindAll returns a new list, so adding or removing items here does not change the
                // table list DataManager holds.
                _listEventCross = DataManager.GetCfgList<CfgEventCross>(false).FindAll(item => item.event_no == no);
            }
            return _listEventCross;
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

    public static CfgEvent Get(int _no)
	{
		CKey key = new CKey(_no);
        Dictionary<CKey, CfgEvent> dic = DataManager.GetCfgDictionary<CfgEvent>(false);
        // Returns null when the table is absent or has no row with this number.
        if (dic == null || dic.ContainsKey(key) == false)								// 키확인
			return null;
        return dic[key];
	}

}
