/*
 * Holds one ship entry: five integer values kept in ObscuredInt fields and read or written as
 * plain ints through matching properties, plus one treasure entry and lists of requirement and
 * reward entries.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

public class AirfieldShipInfo
{
	#region 필드
	private ObscuredInt _sNo;
	private ObscuredInt _stat;
	private ObscuredInt _des;
	private ObscuredInt _et;
	private ObscuredInt _sCnt;

	public DockTreasureInfo tItem;										// 포상
	public List<DockRequireInfo> nItem = new List<DockRequireInfo>();			// 요구 조건
	public List<DockRewardInfo> rItem = new List<DockRewardInfo>();				// 실수령
	#endregion

	#region 생성자
	public AirfieldShipInfo()
	{
		// Both constructors set stat to -1, so a new entry never starts with 0 there; tItem is not
		// set by either constructor and stays null until assigned.
		stat = -1;
	}

	public AirfieldShipInfo( int sNo )
	{
        this.sNo = sNo;
		stat = -1;
	}
	#endregion
	
	#region 프로퍼티
	public int sNo {
		get { return _sNo; }
		set { _sNo = value; }
	}
	
	public int stat {
		get { return _stat; }
		set { _stat = value; }
	}
	
	public int des {
		get { return _des; }
		set { _des = value; }
	}
	
	public int et {
		get { return _et; }
		set { _et = value; }
	}
	
	public int sCnt {
		get { return _sCnt; }
		set { _sCnt = value; }
	}
	#endregion

}
