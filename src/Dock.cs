/*
 * Obscured data holders for dock requirements, reward exchanges, treasure contents and friend-help
 * codes. Each property converts between a plain value and its obscured backing field, and the
 * constructors hold the only logic.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;





public class DockRequireInfo
{
    private ObscuredInt _bNo;
    private ObscuredInt _no;
    private ObscuredInt _cnt;
    private ObscuredInt _is_help;
    private ObscuredString _fThumb;
    /// <summary>
    /// Plain reference, not obscured, and no member of this class ever sets it.
    /// </summary>
    public FriendInfo friend;

    public DockRequireInfo()
    {

    }

    /// <summary>
    /// The parameterless constructor leaves no at 0, but this one sets it to -1; cnt, is_help and
    /// fThumb keep their defaults.
    /// </summary>
    public DockRequireInfo(int bNo)
    {
        this.bNo = bNo;
        no = -1;
    }

    public int bNo
    {
        get {return _bNo; }
        set {_bNo = value; }
    }

    public int no
    {
        get { return _no;}
        set { _no = value; }
    }

    public int cnt
    {
        get { return _cnt;}
        set { _cnt = value; }
    }

    public int is_help
    {
        get { return _is_help;}
        set { _is_help = value; }
    }

    public string fThumb
    {
        get { return _fThumb;}
        set { _fThumb = value; }
    }
}





/// <summary>
/// 보급품 교환 정보
/// </summary>
public class DockRewardInfo
{
    private ObscuredInt _bNo;
    private ObscuredInt _no;
    private ObscuredInt _is_ad;

    public DockRewardInfo()
    {
    }

    /// <summary>
    /// Sets only the two identifiers; is_ad keeps its default of 0.
    /// </summary>
    public DockRewardInfo(int bNo, int no)
    {
        this.bNo = bNo;
        this.no = no;
    }

    public int bNo
    {
        get { return _bNo;}
        set { _bNo = value; }
    }

    public int no
    {
        get { return _no;}
        set { _no = value; }
    }

    public int is_ad
    {
        get { return _is_ad;}
        set { _is_ad = value; }
    }
}





/// <summary>
/// 보물 상자 정보
/// </summary>
public class DockTreasureInfo
{
    /// <summary>
    /// Stored as an ObscuredString and handed back as a plain string on each read.
    /// </summary>
    private ObscuredString _type;
    private ObscuredInt _no;
    private ObscuredInt _cnt;

    public string type
    {
        get { return _type;}
        set { _type = value; }
    }

    public int no
    {
        get { return _no;}
        set { _no = value; }
    }

    public int cnt
    {
        get { return _cnt;}
        set { _cnt = value; }
    }
}





/// <summary>
/// 친구 도움 정보
/// </summary>
public class DockFriendHelpInfo
{
    private ObscuredInt _help_code;

    public int help_code
    {
        get { return _help_code;}
        set { _help_code = value; }
    }
}
