/*
 * Carries one client log record: a user number, device and OS details, a type code, and title,
 * call stack and file text. Each value sits in an ObscuredLong, ObscuredInt or ObscuredString
 * field and is read or written as a plain long, int or string through its property. There is no
 * constructor, so every field keeps its type default until set.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ClientLogInfo
{
    #region 필드
    /// <summary>
    /// The user number is a long, while the type code is an int.
    /// </summary>
    private ObscuredLong _uNo;
    private ObscuredString _device;
    private ObscuredString _os;
    private ObscuredString _osVer;
    private ObscuredInt _type;
    private ObscuredString _title;
    private ObscuredString _callstack;
    private ObscuredString _file;
    #endregion

    #region 프로퍼티
    public long uNo {
        get { return _uNo; }
        set { _uNo = value; }
    }

    public string device {
        get { return _device; }
        set { _device = value; }
    }

    public string os {
        get { return _os; }
        set { _os = value; }
    }

    public string osVer {
        get { return _osVer; }
        set { _osVer = value; }
    }

    public int type {
        get { return _type; }
        set { _type = value; }
    }

    public string title {
        get { return _title; }
        set { _title = value; }
    }

    public string callstack {
        get { return _callstack; }
        set { _callstack = value; }
    }

    public string file {
        get { return _file; }
        set { _file = value; }
    }
    #endregion
}
