/*
 * Client-side records for map buildings, edit snapshots, login accounts, post-visit user stats,
 * land expansion plots, storage and production queues, each keeping its values in obscured fields
 * behind plain properties. An EditBuildingInfo can be built from a MapBuilding and can then seed a
 * BuildingInfo, so a building's config number, position and rtt pass through both. Product works
 * out whether it is finished from WebManager.ServerTime, while ExtendMapInfo works out its state
 * from eIdx and et alone. BuildingInfo loads its config and animation data by bNo on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Snapshot of a building's config number, grid position and rtt; isDest is not set by either
/// constructor and stays 0 unless assigned.
/// </summary>
public class EditBuildingInfo {
    private ObscuredInt _no;
    private ObscuredInt _isDest;
    private ObscuredInt _px;
    private ObscuredInt _py;
    private ObscuredInt _rtt;
    
    public EditBuildingInfo(){}

    /// <summary>
    /// Reads CfgBuild, X, Y and BuildingInfo from the given MapBuilding, so each of them must be
    /// available when this runs.
    /// </summary>
    public EditBuildingInfo(MapBuilding mapBuilding)
    {
        no            = mapBuilding.CfgBuild.no;
        px            = mapBuilding.X;
        py            = mapBuilding.Y;
        rtt           = mapBuilding.BuildingInfo.rtt; 
    }

    public int no
    {
        get { return _no; }
        set { _no = value; }
    }
 
    public int isDest
    {
        get { return _isDest; }
        set { _isDest = value; }
    }

    public int px
    {
        get { return _px; }
        set { _px = value; }
    }

    public int py
    {
        get { return _py; }
        set { _py = value; }
    }

    public int rtt
    {
        get { return _rtt; }
        set { _rtt = value; }
    }

    /// <summary>
    /// Equality looks only at no, so two buildings of the same type at different positions compare
    /// equal; the argument is cast straight to EditBuildingInfo.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        EditBuildingInfo a = (EditBuildingInfo)obj;
        return no == a.no;
    }

    /// <summary>
    /// Returns 1 for every instance, which keeps hash-based collections consistent with the no-only
    /// Equals while placing all entries in one bucket.
    /// </summary>
    public override int GetHashCode()
    {
        return 1;
    }
}



/// <summary>
/// 로그인 계정 정보
/// </summary>
public class LoginPlatform
{
    /// <summary>
    /// 계정 타입
    /// </summary>
    private ObscuredInt _at;
    /// <summary>
    /// 계정 id
    /// </summary>
    private ObscuredString _aId;
    /// <summary>
    /// 계정 연동 상태
    /// </summary>
    private ObscuredInt _act;

    public LoginPlatform()
    {

    }
    /// <summary>
    /// The parameter names hide the fields, so _at and _aid here are the arguments, stored through
    /// the properties; act keeps its default.
    /// </summary>
    public LoginPlatform(int _at, string _aid)
    {
        this.at = _at;
        this.aId = _aid;
    }


    public int at
    {
        get { return _at;}
        set { _at = value; }
    }

    public string aId
    {
        get { return _aId;}
        set { _aId = value; }
    }

    public int act
    {
        get { return _act;}
        set { _act = value; }
    }
}





public class ConnectPlatform
{
    private ObscuredInt _request_code;

    public int request_code
    {
        get { return _request_code;}
        set { _request_code = value; }
    }
}





/// <summary>
/// 건물/상점 출입 후 유저 정보
/// </summary>
public class AfterUserInfo
{
    private ObscuredInt _uNo;
    private ObscuredString _nick;
    private ObscuredLong _lt;
    private ObscuredInt _rt;
    private ObscuredInt _lv;
    private ObscuredInt _exp;
    private ObscuredInt _coin;
    private ObscuredInt _cash;

    public int uNo
    {
        get { return _uNo;}
        set { _uNo = value; }
    }

    public string nick
    {
        get { return _nick;}
        set { _nick = value; }
    }

    public long lt
    {
        get { return _lt;}
        set { _lt = value; }
    }

    public int rt
    {
        get { return _rt;}
        set { _rt = value; }
    }


    public int lv
    {
        get { return _lv;}
        set { _lv = value; }
    }
    
    public int exp
    {
        get { return _exp;}
        set { _exp = value; }
    }

    public int coin
    {
        get { return _coin;}
        set { _coin = value; }
    }

    public int cash
    {
        get { return _cash;}
        set { _cash = value; }
    }
} 





/// <summary>
/// 확장 토지 정보
/// </summary>
public class ExtendMapInfo
{
    private ObscuredInt _posX;
    private ObscuredInt _posY;
    /// <summary>
    /// 확장 소지 idx
    /// </summary>
    private ObscuredInt _eIdx;
    /// <summary>
    /// 확장 시작 시간
    /// </summary>
    private ObscuredInt _rt;
    /// <summary>
    /// 확장 만료 시간
    /// </summary>
    private ObscuredInt _et;
    /// <summary>
    /// 확장 비용
    /// </summary>
    private ObscuredInt _exp;
    /// <summary>
    /// spriteName and rotate are plain fields, kept outside the obscured storage used for the other
    /// values.
    /// </summary>
    public string spriteName;
    public int rotate;

    public ExtendMapInfo(){}

    public ExtendMapInfo(int x, int y)
    {
        this.posX = x;
        this.posY = y;
    }

    public int posX
    {
        get { return _posX; }
        set { _posX = value; }
    }

    public int posY
    {
        get{ return _posY; }
        set { _posY = value; }
    }
    public int eIdx
    {
        get { return _eIdx;}
        set { _eIdx = value; }
    }

    public int rt
    {
        get { return _rt;}
        set { _rt = value; }
    }

    public int et
    {
        get { return _et;}
        set { _et = value; }
    }

    public int exp
    {
        get { return _exp;}
        set { _exp = value; }
    }

    /// <summary>
    /// Builds the plot's lookup key from its grid position; int coordinates convert to float
    /// exactly up to 16,777,216.
    /// </summary>
    public Vector2 Key { get { return new Vector2(posX, posY); } }

    /// <summary>
    /// The three flags follow from eIdx and et: eIdx 3 with et 500 is started and progressing, eIdx
    /// 3 with et 0 is started and complete, and eIdx 0 is none of these; a negative et leaves only
    /// StartExtend true.
    /// </summary>
    public bool StartExtend { get { return this.eIdx > 0; } }
    public bool Progressing { get { return this.eIdx > 0 && this.et > 0; } }
    public bool Complete { get { return this.eIdx > 0 && this.et == 0; } }
}

/// <summary>
/// Compares plots by position only, ignoring eIdx, times and sprite data. Its constant hash code
/// keeps it consistent with that equality, so every lookup through it falls back to Equals.
/// </summary>
public class ExtendMapInfoCompare : IEqualityComparer<ExtendMapInfo>
{
    public bool Equals(ExtendMapInfo x, ExtendMapInfo y)
    {
        return x.Key == y.Key;
    }

    public int GetHashCode(ExtendMapInfo obj)
    {
        return 1;
    }
}





public class StorageInfo
{
    /// <summary>
    /// 창고 확장
    /// </summary>
    private ObscuredInt _strg_up;
    /// <summary>
    /// Plain dictionary keyed by int and not obscured; strg_up sits beside it as a separate
    /// obscured value.
    /// </summary>
    public Dictionary<int, ItemInfo> strg = new Dictionary<int, ItemInfo>();

    public int strg_up
    {
        get { return _strg_up;}
        set { _strg_up = value; }
    }
}


/// <summary>
/// 대기열 상주 형태를 위해 cls 변경
/// </summary>
public class Product
{
    private ObscuredLong _qNo;
    private ObscuredInt _slot;
    private ObscuredInt _pNo;
    private ObscuredInt _rt;
    private ObscuredInt _et;

    public long qNo
    {
        get { return _qNo;}
        set { _qNo = value; }
    }

    public int slot
    {
        get { return _slot;}
        set { _slot = value; }
    }

    public int pNo
    {
        get { return _pNo;}
        set { _pNo = value; }
    }

    public int rt
    {
        get { return _rt;}
        set { _rt = value; }
    }

    public int et
    {
        get { return _et;}
        set { _et = value; }
    }



    /// <summary>
    /// A slot counts as empty only when qNo is 0 or below and pNo is 0; Clear produces exactly that
    /// state.
    /// </summary>
    public bool IsEmpty { get { return this.qNo <= 0 && this.pNo == 0; } }

    /// <summary>
    /// A non-empty product is finished once it has a positive et at or before server time: et 1000
    /// at server time 1000 gives true, at 999 gives false.
    /// </summary>
    public bool IsComplete { get { return !IsEmpty && et > 0 && et <= WebManager.ServerTime; } }

    /// <summary>
    /// Resets all five values, after which IsEmpty is true and IsComplete is false.
    /// </summary>
    public void Clear()
    {
        qNo = 0;
        slot = 0;
        pNo = 0;
        rt = 0;
        et = 0;
    }
}


/// <summary>
/// A building's obscured state, together with config and animation lookups cached by bNo.
/// </summary>
public class BuildingInfo
{
    /// <summary>
    /// 건물자체 인덱스
    /// </summary>
    private ObscuredLong _bIdx;
    /// <summary>
    /// 건물 타입 넘버
    /// </summary>
    private ObscuredInt _bNo;
    /// <summary>
    /// X좌표
    /// </summary>
    private ObscuredInt _px;
    /// <summary>
    /// Y좌표
    /// </summary>
    private ObscuredInt _py;
    /// <summary>
    /// 최고 레벨 달성 시각
    /// see long time : for reset max level
    /// </summary>
    private ObscuredInt _rtt;
    private CfgBuild cfgBuild;
    private CfgBuildAnimation cfgBuildAnimation;
    /// <summary>
    /// 건물 레벨
    /// </summary>
    private ObscuredInt _lv;
    /// <summary>
    /// 경험치
    /// </summary>
    private ObscuredInt _exp;
    /// <summary>
    /// 가속 비용
    /// </summary>
    private ObscuredInt _ex_c;
    /// <summary>
    /// 재료의 갱신 시간
    /// </summary>
    private ObscuredInt _rt;
    /// <summary>
    /// 건물의 업그레이드 완료 시간
    /// </summary>
    private ObscuredInt _et;
    /// <summary>
    /// 공장에서 사용(출고 가능 여부)
    /// 창고에서 사용(보유량)
    /// </summary>
    private ObscuredInt _store;
    /// <summary>
    /// 완성된 상품 다음 시간 부터는 대기열 상주
    /// 완성대기중인 상품
    /// </summary>
    public List<Product> qu = new List<Product>();
    /// <summary>
    /// 생산/가공 대기열 상품 hash
    /// </summary>
    private ObscuredLong _facQNo;
    /// <summary>
    /// 생산/가공 완료 시간
    /// </summary>
    private ObscuredInt _facET;

    public BuildingInfo()
    {

    }

    /// <summary>
    /// Copies the type, position and rtt from the edit snapshot and sets et to 0; lv, bIdx and the
    /// remaining values keep their defaults, and the config loads on first access.
    /// </summary>
    public BuildingInfo(EditBuildingInfo info)
    {
	    this.bNo       = info.no;
        this.px        = info.px;
        this.py        = info.py;
        this.rtt       = info.rtt;
        this.et        = 0;//update building position

    }
    /// <summary>
    /// Caches the supplied config, so CfgBuild returns it without a lookup, and starts the building
    /// at level 1.
    /// </summary>
    public BuildingInfo(CfgBuild cfgBuild, int x = 0, int y = 0)
    {
        this.cfgBuild = cfgBuild;
        this.bNo = cfgBuild.no;
        this.px = x;
        this.py = y;
        this.lv = 1;
    }

   

    public long bIdx
    {
        get {return _bIdx; }
        set {_bIdx = value; }
    }

    public int bNo
    {
        get {return _bNo; }
        set {_bNo = value; }
    }

    public int px
    {
        get { return _px; }
        set { _px = value; }
    }

    public int py
    {
        get { return _py; }
        set { _py = value; }
    }

    public int rtt
    {
        get { return _rtt;}
        set { _rtt = value; }
    }

    public int lv
    {
        get { return _lv; }
        set { _lv = value; }
    }

    public int exp
    {
        get { return _exp;}
        set { _exp = value; }
    }

    public int ex_c
    {
        get { return _ex_c;}
        set { _ex_c = value; }
    }

    public int rt
    {
        get { return _rt;}
        set { _rt = value; }
    }

    public int et
    {
        get { return _et;}
        set { _et = value; }
    }

    public int store
    {
        get { return _store;}
        set { _store = value; }
    }

    public long facQNo
    {
        get { return _facQNo;}
        set { _facQNo = value; }
    }

    public int facET
    {
        get { return _facET;}
        set { _facET = value; }
    }

    public CfgBuild CfgBuild
    {
        get
        {
            // Loads the config by bNo on first access and keeps it after that. A later change to
            // bNo does not refresh it, and a null result is looked up again on the next read.
            if (cfgBuild == null)
            {
                cfgBuild = CfgBuild.Get(this.bNo);
            }
            return cfgBuild;
        }
    }

    public CfgBuildAnimation CfgBuildAnimation
    {
        get
        {
            // Same on-demand load as CfgBuild, keyed by bNo and kept once a non-null value comes
            // back.
            if (cfgBuildAnimation == null)
            {
                cfgBuildAnimation = CfgBuildAnimation.Get(this.bNo);
            }
            return cfgBuildAnimation;
        }
    }
}
