/*
 * Maps an icon id string to its type, sub type and number, keyed by the id itself rather than by a
 * number. Get looks an icon up by that id in the dictionary DataManager provides and returns null
 * when the table is absent or the id is not in it.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

//-----------------------------------------
//// t_cfg_icon
//-----------------------------------------

[DataAttribute(Table = ECfgType.t_cfg_icon)]
public class CfgIcon : DataBase
{
    private ObscuredString _id
    {
        get;
        set;
    }
    public string id
    {
        get { return _id; }
        set { _id = value; }
    }

    private ObscuredString _type

    {
        get;
        set;
    }
    public string type
    {
        get { return _type; }
        set { _type = value; }
    }

    private ObscuredString _sub_type
    {
        get;
        set;
    }
    public string sub_type
    {
        get { return _sub_type; }
        set { _sub_type = value; }
    }
    
    private ObscuredInt _no;
    public int no
    {
        get { return _no; }
        set { _no = value; }
    }
    
    public override CKey Key 
    { 
        get 
        {
            if (key == null) 
			{
                // Built from the id string on first read and then cached, so id must be set before
                // Key is first read.
                key = new CKey(id);
            }
            return key; 
        }
    }

    //-----------------------------------------
	// 대상검색
	//-----------------------------------------

    public static CfgIcon Get(string _id)
	{
		CKey key = new CKey(_id);
        Dictionary<CKey, CfgIcon> dic = DataManager.GetCfgDictionary<CfgIcon>(false);
        if (dic == null || dic.ContainsKey(key) == false)								// 키확인
			return null;
        return dic[key];
	}
}
