using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// What the client holds of a village's owner: the profile (UserBase 1, filled by name) and the
/// village parts that the map draws, each filled by the Set method of its answer. The visited
/// friend (UserManager.OTHER_USER) is one of these; the player's own User adds the rest.
/// Collections start empty, never null; bankInfo stays null until the bank answer.
/// </summary>
public class UserBase
{
	#region Fields
	private ObscuredInt _uNo;
	private ObscuredString _nick;
	private ObscuredInt _lv;
	private ObscuredString _thumbnail;
	private ObscuredInt _lovely;
	private ObscuredString _map;

	/// <summary>
	/// 친구에게 요청중인 도움
	/// </summary>
	public List<help> help = new List<help>();
	/// <summary>
	/// 확장(진행)중인 토지
	/// </summary>
	public List<ExtendMapInfo> extendMapInfo = new List<ExtendMapInfo>();
	/// <summary>
	/// 건물 (보관중인 건물 포함)
	/// </summary>
	public List<BuildingInfo> buildings = new List<BuildingInfo>();
	/// <summary>
	/// 드래곤
	/// </summary>
	public List<DragonInfo> dragons = new List<DragonInfo>();
	/// <summary>
	/// 동물
	/// </summary>
	public AnimalCenterInfo animals = new AnimalCenterInfo();
	/// <summary>
	/// 알
	/// </summary>
	public List<EggInfo> eggs = new List<EggInfo>();
	/// <summary>
	/// 알 상인
	/// </summary>
	public List<MerchantInfo> merchants = new List<MerchantInfo>();
	/// <summary>
	/// 항구의 배
	/// </summary>
	public List<AirfieldShipInfo> airfieldInfo = new List<AirfieldShipInfo>();
	/// <summary>
	/// 은행
	/// </summary>
	public BankInfo bankInfo;
	#endregion

	#region Properties
	/// <summary>
	/// 유저 번호 (0: nobody)
	/// </summary>
	public int uNo
	{
		get { return _uNo; }
		set { _uNo = value; }
	}

	/// <summary>
	/// 닉네임
	/// </summary>
	public string nick
	{
		get { return _nick; }
		set { _nick = value; }
	}

	/// <summary>
	/// 레벨
	/// </summary>
	public int lv
	{
		get { return _lv; }
		set { _lv = value; }
	}

	/// <summary>
	/// 프로필 이미지 (프레임 번호 또는 이미지 URL)
	/// </summary>
	public string thumbnail
	{
		get { return _thumbnail; }
		set { _thumbnail = value; }
	}

	/// <summary>
	/// 받은 좋아요 수
	/// </summary>
	public int lovely
	{
		get { return _lovely; }
		set { _lovely = value; }
	}

	/// <summary>
	/// The village's tile data as the server keeps it (Map 1 "map"; Map 2 saves it back).
	/// </summary>
	public string map
	{
		get { return _map; }
		set { _map = value; }
	}
	#endregion

	#region Init
	/// <summary>
	/// Forgets the owner and empties every village part.
	/// </summary>
	public virtual void Init()
	{
		uNo = 0;
		nick = null;
		lv = 0;
		thumbnail = null;
		lovely = 0;
		map = null;
		help.Clear();
		extendMapInfo.Clear();
		buildings.Clear();
		dragons.Clear();
		animals = new AnimalCenterInfo();
		eggs.Clear();
		merchants.Clear();
		airfieldInfo.Clear();
		bankInfo = null;
	}
	#endregion

	#region Server data
	/// <summary>
	/// Map 1: "map" (the tile data) and "extend" (the extended land).
	/// </summary>
	public void SetMapData(Dictionary<string, object> data)
	{
		map = (string)data["map"];
		extendMapInfo = CommonHelper.ObjectToGenericType<List<ExtendMapInfo>>(data["extend"]);
	}

	/// <summary>
	/// Building 1: "building".
	/// </summary>
	public void SetBuilding(Dictionary<string, object> data)
	{
		buildings = CommonHelper.ObjectToGenericType<List<BuildingInfo>>(data["building"]);
	}

	/// <summary>
	/// Dragon 1: "dragon".
	/// </summary>
	public void SetDragon(Dictionary<string, object> data)
	{
		dragons = CommonHelper.ObjectToGenericType<List<DragonInfo>>(data["dragon"]);
	}

	/// <summary>
	/// Animal 1: "animal", every animal of the center (unowned ones at lv 0 and soul 0).
	/// </summary>
	public void SetAnimal(Dictionary<string, object> data)
	{
		animals = new AnimalCenterInfo();
		animals.SetAnimals(CommonHelper.ObjectToGenericType<List<AnimalInfo>>(data["animal"]));
	}

	/// <summary>
	/// Airfield 1: "dock", the ships in slot order.
	/// </summary>
	public void SetAirfield(Dictionary<string, object> data)
	{
		airfieldInfo = CommonHelper.ObjectToGenericType<List<AirfieldShipInfo>>(data["dock"]);
	}

	/// <summary>
	/// Hatch 1: "egg" (the eggs) and "mc" (the egg merchants). An answer that carries only one of
	/// them leaves the other as it was.
	/// </summary>
	public void SetHatch(Dictionary<string, object> data)
	{
		if (data.ContainsKey("egg"))
			eggs = CommonHelper.ObjectToGenericType<List<EggInfo>>(data["egg"]);
		if (data.ContainsKey("mc"))
			merchants = CommonHelper.ObjectToGenericType<List<MerchantInfo>>(data["mc"]);
	}

	/// <summary>
	/// Bank 1: "bank".
	/// </summary>
	public void SetBank(Dictionary<string, object> data)
	{
		bankInfo = CommonHelper.ObjectToGenericType<BankInfo>(data["bank"]);
	}
	#endregion
}
