/*
 * Describes in-app store products and the rewards each one grants. CfgInapp holds one product row
 * with its name, a product code for each store field, and three reward slots. InAppDataList turns
 * the filled slots into InAppData objects on first use. The static helpers work only with
 * onestore_product_id: GetOneStoreProductID gathers every non-empty code into a cached list, and
 * GetProductIDCfg maps a code back to its row. Get looks a product up by its number.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityCustomDebug;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Plain reward entry made of a type, a number and a count.
/// </summary>
public class InAppData
{
    private ObscuredString _reward_type;			// 보상 아이템 타입
    public string reward_type
    {
        get { return _reward_type; }
        set { _reward_type = value; }
    }

    private ObscuredInt _reward_no;					// 보상 아이템 번호
    public int reward_no
    {
        get { return _reward_no; }
        set { _reward_no = value; }
    }

    private ObscuredInt _reward_cnt;				// 보상 아이템 갯수
    public int reward_cnt
    {
        get { return _reward_cnt; }
        set { _reward_cnt = value; }
    }
    /// <summary>
    /// Assigns through the public properties, so each value is stored in its obscured field.
    /// </summary>
    public InAppData(string type, int no, int cnt)
    {
        reward_type = type;
        reward_no = no;
        reward_cnt = cnt;
    }
    public InAppData()
    {
        
    }

}

[DataAttribute(Table = ECfgType.t_cfg_inapp)]
public class CfgInapp : DataBase
{
	private ObscuredInt _no;								//- 상품 No
	public int no 
	{	
		get { return _no; }
		set { _no = value; } 
	}

	private ObscuredString _product_name;					//- 상품 이름
	public string product_name 
	{	
		get { return _product_name; }
		set { _product_name = value; } 
	}

    private ObscuredString _apple_product_id;				//- 애플 상품 코드
    public string apple_product_id
    {
        get { return _apple_product_id; }
        set { _apple_product_id = value; }
    }

    private ObscuredString _google_product_id;				//- 구글 상품 코드
    public string google_product_id
    {
        get { return _google_product_id; }
        set { _google_product_id = value; }
    }

    private ObscuredString _onestore_product_id;				//- 원스토어 상품 코드
    public string onestore_product_id
    {
        get { return _onestore_product_id; }
        set { _onestore_product_id = value; }
    }

    private ObscuredString _reward1_type;					// 보상 아이템 타입
    public string reward1_type
    {
        get { return _reward1_type; }
        set { _reward1_type = value; }
    }

    private ObscuredInt _reward1_no;						// 보상 아이템 번호
    public int reward1_no
    {
        get { return _reward1_no; }
        set { _reward1_no = value; }
    }

    private ObscuredInt _reward1_cnt;						// 보상 아이템 갯수
    public int reward1_cnt
    {
        get { return _reward1_cnt; }
        set { _reward1_cnt = value; }
    }

    private ObscuredString _reward2_type;					// 보상 아이템 타입
    public string reward2_type
    {
        get { return _reward2_type; }
        set { _reward2_type = value; }
    }

    private ObscuredInt _reward2_no;						// 보상 아이템 번호
    public int reward2_no
    {
        get { return _reward2_no; }
        set { _reward2_no = value; }
    }

    private ObscuredInt _reward2_cnt;						// 보상 아이템 갯수
    public int reward2_cnt
    {
        get { return _reward2_cnt; }
        set { _reward2_cnt = value; }
    }

    private ObscuredString _reward3_type;					// 보상 아이템 타입
    public string reward3_type
    {
        get { return _reward3_type; }
        set { _reward3_type = value; }
    }

    private ObscuredInt _reward3_no;						// 보상 아이템 번호
    public int reward3_no
    {
        get { return _reward3_no; }
        set { _reward3_no = value; }
    }

    private ObscuredInt _reward3_cnt;						// 보상 아이템 갯수
    public int reward3_cnt
    {
        get { return _reward3_cnt; }
        set { _reward3_cnt = value; }
    }

    /// <summary>
    /// Starts empty and is filled by the getter below; once it holds entries it is returned as it
    /// is on later reads.
    /// </summary>
    private List<InAppData> _InAppDataList = new List<InAppData>();
    public List<InAppData> InAppDataList
    {
        get {
            // After any slot has been added the list is cached, so later changes to the reward
            // fields are not reflected. If all three types are null or empty, nothing is added and
            // the slots are checked again on every read.
            if (_InAppDataList.Count > 0)
            {
                return _InAppDataList;
            }
            
            // A slot counts only when its type is non-empty. Its no and cnt are copied as they
            // are, so a slot with a type and a cnt of 0 still yields an entry.
            if (!string.IsNullOrEmpty(reward1_type))
            {
                _InAppDataList.Add(new InAppData(reward1_type, reward1_no, reward1_cnt));
            }
            if (!string.IsNullOrEmpty(reward2_type))
            {
                _InAppDataList.Add(new InAppData(reward2_type, reward2_no, reward2_cnt));
            }
            if (!string.IsNullOrEmpty(reward3_type))
            {
                _InAppDataList.Add(new InAppData(reward3_type, reward3_no, reward3_cnt));
            }

            return _InAppDataList;
        }
    }


    //-----------------------------------------
    // 원스토어 프로덕트 아이디
    private static List<string> OneStoreIDList = new List<string>();

    /// <summary>
    /// Builds the static list from rows with a non-empty onestore_product_id on the first call that
    /// finds it empty, then reuses it. Each call returns a new array, so callers cannot change the
    /// cached list through the result.
    /// </summary>
    public static string[] GetOneStoreProductID()
    {
        if (OneStoreIDList.Count <= 0)
        {
            Dictionary<CKey, CfgInapp> dic = DataManager.GetCfgDictionary<CfgInapp>(false);
            foreach (KeyValuePair<CKey, CfgInapp> pair in dic)
            {
                if (string.IsNullOrEmpty(pair.Value.onestore_product_id))
                    continue;

                OneStoreIDList.Add(pair.Value.onestore_product_id);
            }
        }

        return OneStoreIDList.ToArray();
    }

    /// <summary>
    /// Matches only onestore_product_id, using ordinal comparison, and returns the first matching
    /// row in enumeration order or null when none matches. The apple_product_id and
    /// google_product_id fields are not searched.
    /// </summary>
    public static CfgInapp GetProductIDCfg(string productID)
    {
        Dictionary<CKey, CfgInapp> dic = DataManager.GetCfgDictionary<CfgInapp>(false);
        foreach (KeyValuePair<CKey, CfgInapp> pair in dic)
        {
            if (string.Equals(pair.Value.onestore_product_id, productID))
            {
                return pair.Value;
            }
        }

        return null;
    }

    //-----------------------------------------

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

    public static CfgInapp Get(int no)
	{
		CKey key = new CKey(no);
        Dictionary<CKey, CfgInapp> dic = DataManager.GetCfgDictionary<CfgInapp>(false);
        // Returns null when the table is absent or the product number is not in it.
        if (dic == null || dic.ContainsKey(key) == false)								// 키확인
			return null;
        return dic[key];
	}
}
