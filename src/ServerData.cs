using UnityEngine;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 서버
/// </summary>
public class ServerData
{
    public List<ServerInfo> server;                     // 서버 이름, url
}

/// <summary>
/// One server entry. The values are kept in obscured fields, and the public properties convert them
/// to and from plain string and int on each get or set.
/// </summary>
public class ServerInfo
{
	#region 필드
	private ObscuredString _name;
    private ObscuredString _url;
    private ObscuredInt _today;
	#endregion

	#region 프로퍼티
	/// <summary>
	/// 서버 이름 
	/// </summary>
	public string name {
		get { return _name; }
		set { _name = value; }
	}
	/// <summary>
	/// 서버 url
	/// </summary>
	public string url {
		get { return _url; }
		set { _url = value; }
	}
	/// <summary>
	/// 오늘 날짜
	/// </summary>
	public int today {
		// This is a plain int copy. Changing it does not update the stored value unless it is set
		// back.
		get { return _today; }
		set { _today = value; }
	}
	#endregion
}
